namespace Quatevia.Arcanh
{
    partial class ucIdentification
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucIdentification));
            this.grEtablissements = new System.Windows.Forms.DataGridView();
            this.btAnnuler = new System.Windows.Forms.Button();
            this.btnImprimer = new System.Windows.Forms.Button();
            this.gbListeEtab = new System.Windows.Forms.GroupBox();
            this.picAide = new System.Windows.Forms.PictureBox();
            this.btAjouter = new System.Windows.Forms.Button();
            this.lnkRapportIdent = new System.Windows.Forms.LinkLabel();
            this.lnkERTC = new System.Windows.Forms.LinkLabel();
            this.btImporter = new System.Windows.Forms.Button();
            this.lblInfoFicIdent = new System.Windows.Forms.Label();
            this.btSupprimer = new System.Windows.Forms.Button();
            this.pnSaisie = new System.Windows.Forms.Panel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbPSY = new System.Windows.Forms.CheckBox();
            this.cbHAD = new System.Windows.Forms.CheckBox();
            this.cbSSR = new System.Windows.Forms.CheckBox();
            this.cbMCO = new System.Windows.Forms.CheckBox();
            this.gbEnc = new System.Windows.Forms.GroupBox();
            this.cbEnquetePsy = new System.Windows.Forms.CheckBox();
            this.cbEncHAD = new System.Windows.Forms.CheckBox();
            this.cbEncSSR = new System.Windows.Forms.CheckBox();
            this.cbEncMCO = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lnkDuplicAnnee = new System.Windows.Forms.LinkLabel();
            this.cbStatut = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cbAnnee2 = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.edRaisonSociale = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.edFiness = new System.Windows.Forms.TextBox();
            this.btSelectionner = new System.Windows.Forms.Button();
            this.gbEtab = new System.Windows.Forms.GroupBox();
            this.btValider = new System.Windows.Forms.Button();
            this.lblTitre = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label9 = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.lblInfoBulle = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rdbMontantParCpteNon = new System.Windows.Forms.RadioButton();
            this.rdbMontantParCpteOui = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.gbComptaAnalRTC = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.grEtablissements)).BeginInit();
            this.gbListeEtab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAide)).BeginInit();
            this.pnSaisie.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbEnc.SuspendLayout();
            this.gbEtab.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbComptaAnalRTC.SuspendLayout();
            this.SuspendLayout();
            // 
            // grEtablissements
            // 
            this.grEtablissements.AllowUserToAddRows = false;
            this.grEtablissements.AllowUserToDeleteRows = false;
            this.grEtablissements.AllowUserToOrderColumns = true;
            this.grEtablissements.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.PowderBlue;
            this.grEtablissements.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.grEtablissements.BackgroundColor = System.Drawing.Color.Lavender;
            this.grEtablissements.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grEtablissements.CausesValidation = false;
            this.grEtablissements.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.PowderBlue;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grEtablissements.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grEtablissements.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Lavender;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grEtablissements.DefaultCellStyle = dataGridViewCellStyle3;
            this.grEtablissements.GridColor = System.Drawing.Color.Gainsboro;
            this.grEtablissements.Location = new System.Drawing.Point(8, 18);
            this.grEtablissements.MultiSelect = false;
            this.grEtablissements.Name = "grEtablissements";
            this.grEtablissements.ReadOnly = true;
            this.grEtablissements.RowHeadersVisible = false;
            this.grEtablissements.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.DodgerBlue;
            this.grEtablissements.RowTemplate.Height = 21;
            this.grEtablissements.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grEtablissements.Size = new System.Drawing.Size(680, 104);
            this.grEtablissements.StandardTab = true;
            this.grEtablissements.TabIndex = 0;
            this.grEtablissements.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.grEtablissements_ColumnHeaderMouseClick);
            this.grEtablissements.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grEtablissements_RowValidating);
            this.grEtablissements.SelectionChanged += new System.EventHandler(this.grEtablissements_SelectionChanged);
            this.grEtablissements.DoubleClick += new System.EventHandler(this.grEtablissements_DoubleClick);
            // 
            // btAnnuler
            // 
            this.btAnnuler.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btAnnuler.Location = new System.Drawing.Point(306, 627);
            this.btAnnuler.Name = "btAnnuler";
            this.btAnnuler.Size = new System.Drawing.Size(75, 26);
            this.btAnnuler.TabIndex = 107;
            this.btAnnuler.Text = "&Annuler";
            this.btAnnuler.UseVisualStyleBackColor = true;
            this.btAnnuler.Click += new System.EventHandler(this.btAnnuler_Click);
            // 
            // btnImprimer
            // 
            this.btnImprimer.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnImprimer.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnImprimer.Image = ((System.Drawing.Image)(resources.GetObject("btnImprimer.Image")));
            this.btnImprimer.Location = new System.Drawing.Point(649, 194);
            this.btnImprimer.Name = "btnImprimer";
            this.btnImprimer.Size = new System.Drawing.Size(45, 36);
            this.btnImprimer.TabIndex = 108;
            this.btnImprimer.UseVisualStyleBackColor = true;
            this.btnImprimer.Visible = false;
            // 
            // gbListeEtab
            // 
            this.gbListeEtab.BackColor = System.Drawing.Color.Transparent;
            this.gbListeEtab.Controls.Add(this.picAide);
            this.gbListeEtab.Controls.Add(this.btAjouter);
            this.gbListeEtab.Controls.Add(this.lnkRapportIdent);
            this.gbListeEtab.Controls.Add(this.lnkERTC);
            this.gbListeEtab.Controls.Add(this.btImporter);
            this.gbListeEtab.Controls.Add(this.lblInfoFicIdent);
            this.gbListeEtab.Controls.Add(this.btnImprimer);
            this.gbListeEtab.Controls.Add(this.btSupprimer);
            this.gbListeEtab.Controls.Add(this.grEtablissements);
            this.gbListeEtab.Location = new System.Drawing.Point(0, 32);
            this.gbListeEtab.Name = "gbListeEtab";
            this.gbListeEtab.Size = new System.Drawing.Size(694, 230);
            this.gbListeEtab.TabIndex = 106;
            this.gbListeEtab.TabStop = false;
            this.gbListeEtab.Text = "Liste des établissements :";
            // 
            // picAide
            // 
            this.picAide.BackColor = System.Drawing.Color.White;
            this.picAide.Image = ((System.Drawing.Image)(resources.GetObject("picAide.Image")));
            this.picAide.Location = new System.Drawing.Point(69, 135);
            this.picAide.Name = "picAide";
            this.picAide.Size = new System.Drawing.Size(29, 28);
            this.picAide.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picAide.TabIndex = 121;
            this.picAide.TabStop = false;
            // 
            // btAjouter
            // 
            this.btAjouter.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btAjouter.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btAjouter.Location = new System.Drawing.Point(235, 173);
            this.btAjouter.Name = "btAjouter";
            this.btAjouter.Size = new System.Drawing.Size(244, 34);
            this.btAjouter.TabIndex = 102;
            this.btAjouter.Text = "Importer le fichier Identification";
            this.btAjouter.UseVisualStyleBackColor = true;
            this.btAjouter.Click += new System.EventHandler(this.btAjouter_Click);
            // 
            // lnkRapportIdent
            // 
            this.lnkRapportIdent.AutoSize = true;
            this.lnkRapportIdent.BackColor = System.Drawing.Color.Transparent;
            this.lnkRapportIdent.Location = new System.Drawing.Point(292, 207);
            this.lnkRapportIdent.Name = "lnkRapportIdent";
            this.lnkRapportIdent.Size = new System.Drawing.Size(131, 13);
            this.lnkRapportIdent.TabIndex = 122;
            this.lnkRapportIdent.TabStop = true;
            this.lnkRapportIdent.Text = "Rapport du dernier import";
            this.lnkRapportIdent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkRapportIdent.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRapportIdent_LinkClicked);
            // 
            // lnkERTC
            // 
            this.lnkERTC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkERTC.AutoSize = true;
            this.lnkERTC.BackColor = System.Drawing.Color.White;
            this.lnkERTC.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lnkERTC.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.lnkERTC.LinkColor = System.Drawing.Color.Purple;
            this.lnkERTC.Location = new System.Drawing.Point(240, 149);
            this.lnkERTC.Name = "lnkERTC";
            this.lnkERTC.Size = new System.Drawing.Size(103, 14);
            this.lnkERTC.TabIndex = 123;
            this.lnkERTC.TabStop = true;
            this.lnkERTC.Text = "plateforme e-RTC";
            this.lnkERTC.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkERTC_LinkClicked);
            // 
            // btImporter
            // 
            this.btImporter.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btImporter.Location = new System.Drawing.Point(658, 179);
            this.btImporter.Name = "btImporter";
            this.btImporter.Size = new System.Drawing.Size(37, 23);
            this.btImporter.TabIndex = 107;
            this.btImporter.Text = "&Importer";
            this.btImporter.UseVisualStyleBackColor = true;
            this.btImporter.Visible = false;
            // 
            // lblInfoFicIdent
            // 
            this.lblInfoFicIdent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfoFicIdent.BackColor = System.Drawing.Color.White;
            this.lblInfoFicIdent.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblInfoFicIdent.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblInfoFicIdent.Location = new System.Drawing.Point(69, 133);
            this.lblInfoFicIdent.Margin = new System.Windows.Forms.Padding(3, 2, 3, 0);
            this.lblInfoFicIdent.Name = "lblInfoFicIdent";
            this.lblInfoFicIdent.Size = new System.Drawing.Size(520, 33);
            this.lblInfoFicIdent.TabIndex = 89;
            this.lblInfoFicIdent.Text = "         Ajouter votre établissement en important le fichier Identification RTC_2015_Finess.rtc\r\n         téléchargeable depuis la                              ";
            this.lblInfoFicIdent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btSupprimer
            // 
            this.btSupprimer.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btSupprimer.Location = new System.Drawing.Point(605, 133);
            this.btSupprimer.Name = "btSupprimer";
            this.btSupprimer.Size = new System.Drawing.Size(83, 25);
            this.btSupprimer.TabIndex = 103;
            this.btSupprimer.Text = "&Supprimer";
            this.btSupprimer.UseVisualStyleBackColor = true;
            this.btSupprimer.Click += new System.EventHandler(this.btSupprimer_Click);
            // 
            // pnSaisie
            // 
            this.pnSaisie.BackColor = System.Drawing.Color.Transparent;
            this.pnSaisie.Controls.Add(this.groupBox2);
            this.pnSaisie.Controls.Add(this.gbEnc);
            this.pnSaisie.Controls.Add(this.label3);
            this.pnSaisie.Controls.Add(this.lnkDuplicAnnee);
            this.pnSaisie.Controls.Add(this.cbStatut);
            this.pnSaisie.Controls.Add(this.label8);
            this.pnSaisie.Controls.Add(this.cbAnnee2);
            this.pnSaisie.Controls.Add(this.label4);
            this.pnSaisie.Controls.Add(this.label1);
            this.pnSaisie.Controls.Add(this.edRaisonSociale);
            this.pnSaisie.Controls.Add(this.label2);
            this.pnSaisie.Controls.Add(this.edFiness);
            this.pnSaisie.Location = new System.Drawing.Point(0, 15);
            this.pnSaisie.Name = "pnSaisie";
            this.pnSaisie.Size = new System.Drawing.Size(688, 139);
            this.pnSaisie.TabIndex = 105;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbPSY);
            this.groupBox2.Controls.Add(this.cbHAD);
            this.groupBox2.Controls.Add(this.cbSSR);
            this.groupBox2.Controls.Add(this.cbMCO);
            this.groupBox2.ForeColor = System.Drawing.Color.Black;
            this.groupBox2.Location = new System.Drawing.Point(16, 96);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(407, 40);
            this.groupBox2.TabIndex = 76;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Quelles sont les activités sanitaires exercées au sein de votre établissement?";
            // 
            // cbPSY
            // 
            this.cbPSY.AutoSize = true;
            this.cbPSY.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbPSY.Location = new System.Drawing.Point(328, 19);
            this.cbPSY.Name = "cbPSY";
            this.cbPSY.Size = new System.Drawing.Size(44, 17);
            this.cbPSY.TabIndex = 10;
            this.cbPSY.Text = "PSY";
            this.cbPSY.UseVisualStyleBackColor = true;
            // 
            // cbHAD
            // 
            this.cbHAD.AutoSize = true;
            this.cbHAD.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbHAD.Location = new System.Drawing.Point(233, 19);
            this.cbHAD.Name = "cbHAD";
            this.cbHAD.Size = new System.Drawing.Size(47, 17);
            this.cbHAD.TabIndex = 9;
            this.cbHAD.Text = "HAD";
            this.cbHAD.UseVisualStyleBackColor = true;
            // 
            // cbSSR
            // 
            this.cbSSR.AutoSize = true;
            this.cbSSR.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbSSR.Location = new System.Drawing.Point(140, 19);
            this.cbSSR.Name = "cbSSR";
            this.cbSSR.Size = new System.Drawing.Size(45, 17);
            this.cbSSR.TabIndex = 8;
            this.cbSSR.Text = "SSR";
            this.cbSSR.UseVisualStyleBackColor = true;
            // 
            // cbMCO
            // 
            this.cbMCO.AutoSize = true;
            this.cbMCO.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbMCO.Location = new System.Drawing.Point(43, 19);
            this.cbMCO.Name = "cbMCO";
            this.cbMCO.Size = new System.Drawing.Size(49, 17);
            this.cbMCO.TabIndex = 7;
            this.cbMCO.Text = "MCO";
            this.cbMCO.UseVisualStyleBackColor = true;
            // 
            // gbEnc
            // 
            this.gbEnc.Controls.Add(this.cbEnquetePsy);
            this.gbEnc.Controls.Add(this.cbEncHAD);
            this.gbEnc.Controls.Add(this.cbEncSSR);
            this.gbEnc.Controls.Add(this.cbEncMCO);
            this.gbEnc.ForeColor = System.Drawing.Color.Black;
            this.gbEnc.Location = new System.Drawing.Point(429, 96);
            this.gbEnc.Name = "gbEnc";
            this.gbEnc.Size = new System.Drawing.Size(255, 40);
            this.gbEnc.TabIndex = 77;
            this.gbEnc.TabStop = false;
            this.gbEnc.Text = "Participation à l'ENC";
            // 
            // cbEncMCO
            // 
            this.cbEncMCO.AutoSize = true;
            this.cbEncMCO.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbEncMCO.Location = new System.Drawing.Point(8, 19);
            this.cbEncMCO.Name = "cbEncMCO";
            this.cbEncMCO.Size = new System.Drawing.Size(49, 17);
            this.cbEncMCO.TabIndex = 11;
            this.cbEncMCO.Text = "MCO";
            this.cbEncMCO.UseVisualStyleBackColor = true;
            // 
            // cbEncSSR
            // 
            this.cbEncSSR.AutoSize = true;
            this.cbEncSSR.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbEncSSR.Location = new System.Drawing.Point(62, 19);
            this.cbEncSSR.Name = "cbEncSSR";
            this.cbEncSSR.Size = new System.Drawing.Size(45, 17);
            this.cbEncSSR.TabIndex = 12;
            this.cbEncSSR.Text = "SSR";
            this.cbEncSSR.UseVisualStyleBackColor = true;
            // 
            // cbEncHAD
            // 
            this.cbEncHAD.AutoSize = true;
            this.cbEncHAD.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbEncHAD.Location = new System.Drawing.Point(112, 19);
            this.cbEncHAD.Name = "cbEncHAD";
            this.cbEncHAD.Size = new System.Drawing.Size(47, 17);
            this.cbEncHAD.TabIndex = 13;
            this.cbEncHAD.Text = "HAD";
            this.cbEncHAD.UseVisualStyleBackColor = true;
            // 
            // cbEnquetePsy
            // 
            this.cbEnquetePsy.AutoSize = true;
            this.cbEnquetePsy.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cbEnquetePsy.Location = new System.Drawing.Point(164, 19);
            this.cbEnquetePsy.Name = "cbEnquetePsy";
            this.cbEnquetePsy.Size = new System.Drawing.Size(85, 17);
            this.cbEnquetePsy.TabIndex = 14;
            this.cbEnquetePsy.Text = "Enquête PSY";
            this.cbEnquetePsy.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 132);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 13);
            this.label3.TabIndex = 86;
            // 
            // lnkDuplicAnnee
            // 
            this.lnkDuplicAnnee.Location = new System.Drawing.Point(550, 6);
            this.lnkDuplicAnnee.Name = "lnkDuplicAnnee";
            this.lnkDuplicAnnee.Size = new System.Drawing.Size(128, 26);
            this.lnkDuplicAnnee.TabIndex = 82;
            this.lnkDuplicAnnee.TabStop = true;
            this.lnkDuplicAnnee.Text = "Dupliquer l'établissement \r\npour 2014";
            this.lnkDuplicAnnee.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkDuplicAnnee.Visible = false;
            this.lnkDuplicAnnee.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDuplicAnnee_LinkClicked);
            // 
            // cbStatut
            // 
            this.cbStatut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStatut.FormattingEnabled = true;
            this.cbStatut.Location = new System.Drawing.Point(109, 66);
            this.cbStatut.Name = "cbStatut";
            this.cbStatut.Size = new System.Drawing.Size(206, 21);
            this.cbStatut.TabIndex = 81;
            this.cbStatut.SelectedIndexChanged += new System.EventHandler(this.cbStatut_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label8.Location = new System.Drawing.Point(13, 69);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(37, 13);
            this.label8.TabIndex = 80;
            this.label8.Text = "Statut";
            // 
            // cbAnnee2
            // 
            this.cbAnnee2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAnnee2.Enabled = false;
            this.cbAnnee2.FormattingEnabled = true;
            this.cbAnnee2.Location = new System.Drawing.Point(485, 10);
            this.cbAnnee2.Name = "cbAnnee2";
            this.cbAnnee2.Size = new System.Drawing.Size(59, 21);
            this.cbAnnee2.TabIndex = 78;
            this.cbAnnee2.SelectedIndexChanged += new System.EventHandler(this.cbAnnee_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label4.Location = new System.Drawing.Point(441, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 77;
            this.label4.Text = "Année";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label1.Location = new System.Drawing.Point(13, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 54;
            this.label1.Text = "Raison Sociale";
            // 
            // edRaisonSociale
            // 
            this.edRaisonSociale.Enabled = false;
            this.edRaisonSociale.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edRaisonSociale.Location = new System.Drawing.Point(109, 37);
            this.edRaisonSociale.MaxLength = 200;
            this.edRaisonSociale.Name = "edRaisonSociale";
            this.edRaisonSociale.Size = new System.Drawing.Size(579, 21);
            this.edRaisonSociale.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label2.Location = new System.Drawing.Point(13, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 53;
            this.label2.Text = "Finess";
            // 
            // edFiness
            // 
            this.edFiness.Enabled = false;
            this.edFiness.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edFiness.Location = new System.Drawing.Point(109, 8);
            this.edFiness.MaxLength = 9;
            this.edFiness.Name = "edFiness";
            this.edFiness.Size = new System.Drawing.Size(80, 21);
            this.edFiness.TabIndex = 2;
            // 
            // btSelectionner
            // 
            this.btSelectionner.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btSelectionner.Location = new System.Drawing.Point(461, 622);
            this.btSelectionner.Name = "btSelectionner";
            this.btSelectionner.Size = new System.Drawing.Size(219, 36);
            this.btSelectionner.TabIndex = 50;
            this.btSelectionner.Text = "Définir en tant qu'établissement courant";
            this.btSelectionner.UseVisualStyleBackColor = false;
            this.btSelectionner.Click += new System.EventHandler(this.btSelection_Click);
            // 
            // gbEtab
            // 
            this.gbEtab.Controls.Add(this.pnSaisie);
            this.gbEtab.Location = new System.Drawing.Point(0, 279);
            this.gbEtab.Name = "gbEtab";
            this.gbEtab.Size = new System.Drawing.Size(694, 158);
            this.gbEtab.TabIndex = 108;
            this.gbEtab.TabStop = false;
            this.gbEtab.Text = "Données administratives";
            // 
            // btValider
            // 
            this.btValider.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btValider.Location = new System.Drawing.Point(183, 627);
            this.btValider.Name = "btValider";
            this.btValider.Size = new System.Drawing.Size(75, 26);
            this.btValider.TabIndex = 106;
            this.btValider.Text = "&Valider";
            this.btValider.UseVisualStyleBackColor = true;
            this.btValider.Click += new System.EventHandler(this.btValider_Click);
            // 
            // lblTitre
            // 
            this.lblTitre.BackColor = System.Drawing.Color.Transparent;
            this.lblTitre.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitre.Font = new System.Drawing.Font("Tahoma", 11F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(698, 31);
            this.lblTitre.TabIndex = 107;
            this.lblTitre.Text = "lblTitre";
            this.lblTitre.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.lblInfo);
            this.groupBox1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.groupBox1.Location = new System.Drawing.Point(29, 441);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(623, 83);
            this.groupBox1.TabIndex = 110;
            this.groupBox1.TabStop = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.White;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.Red;
            this.label9.Location = new System.Drawing.Point(18, 14);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(103, 14);
            this.label9.TabIndex = 88;
            this.label9.Text = "Avertissement :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInfo
            // 
            this.lblInfo.BackColor = System.Drawing.Color.White;
            this.lblInfo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.Location = new System.Drawing.Point(18, 13);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(590, 58);
            this.lblInfo.TabIndex = 87;
            this.lblInfo.Text = resources.GetString("lblInfo.Text");
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInfoBulle
            // 
            this.lblInfoBulle.AutoSize = true;
            this.lblInfoBulle.Location = new System.Drawing.Point(258, 634);
            this.lblInfoBulle.Name = "lblInfoBulle";
            this.lblInfoBulle.Size = new System.Drawing.Size(13, 13);
            this.lblInfoBulle.TabIndex = 129;
            this.lblInfoBulle.Text = "*";
            this.lblInfoBulle.Visible = false;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.rdbMontantParCpteNon);
            this.panel1.Controls.Add(this.rdbMontantParCpteOui);
            this.panel1.Location = new System.Drawing.Point(504, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(151, 27);
            this.panel1.TabIndex = 87;
            // 
            // rdbMontantParCpteNon
            // 
            this.rdbMontantParCpteNon.AutoSize = true;
            this.rdbMontantParCpteNon.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rdbMontantParCpteNon.Location = new System.Drawing.Point(84, 3);
            this.rdbMontantParCpteNon.Name = "rdbMontantParCpteNon";
            this.rdbMontantParCpteNon.Size = new System.Drawing.Size(47, 17);
            this.rdbMontantParCpteNon.TabIndex = 4;
            this.rdbMontantParCpteNon.TabStop = true;
            this.rdbMontantParCpteNon.Text = "NON";
            this.rdbMontantParCpteNon.UseVisualStyleBackColor = true;
            // 
            // rdbMontantParCpteOui
            // 
            this.rdbMontantParCpteOui.AutoSize = true;
            this.rdbMontantParCpteOui.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rdbMontantParCpteOui.Location = new System.Drawing.Point(13, 3);
            this.rdbMontantParCpteOui.Name = "rdbMontantParCpteOui";
            this.rdbMontantParCpteOui.Size = new System.Drawing.Size(44, 17);
            this.rdbMontantParCpteOui.TabIndex = 3;
            this.rdbMontantParCpteOui.TabStop = true;
            this.rdbMontantParCpteOui.Text = "OUI";
            this.rdbMontantParCpteOui.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label5.Location = new System.Drawing.Point(14, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(382, 26);
            this.label5.TabIndex = 88;
            this.label5.Text = "- Ventilation par SA compte par compte (hors titre 1) ?\r\n  Si non, la ventilation par SA sera réalisée par titre (comme dans le RTC 2013)";
            // 
            // gbComptaAnalRTC
            // 
            this.gbComptaAnalRTC.Controls.Add(this.label5);
            this.gbComptaAnalRTC.Controls.Add(this.panel1);
            this.gbComptaAnalRTC.Location = new System.Drawing.Point(3, 533);
            this.gbComptaAnalRTC.Name = "gbComptaAnalRTC";
            this.gbComptaAnalRTC.Size = new System.Drawing.Size(694, 64);
            this.gbComptaAnalRTC.TabIndex = 109;
            this.gbComptaAnalRTC.TabStop = false;
            this.gbComptaAnalRTC.Text = "Comptabilité analytique";
            // 
            // ucIdentification
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblInfoBulle);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gbComptaAnalRTC);
            this.Controls.Add(this.btAnnuler);
            this.Controls.Add(this.btValider);
            this.Controls.Add(this.gbListeEtab);
            this.Controls.Add(this.gbEtab);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.btSelectionner);
            this.Name = "ucIdentification";
            this.Size = new System.Drawing.Size(698, 673);
            this.Load += new System.EventHandler(this.ucIdentification_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grEtablissements)).EndInit();
            this.gbListeEtab.ResumeLayout(false);
            this.gbListeEtab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAide)).EndInit();
            this.pnSaisie.ResumeLayout(false);
            this.pnSaisie.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbEnc.ResumeLayout(false);
            this.gbEnc.PerformLayout();
            this.gbEtab.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.gbComptaAnalRTC.ResumeLayout(false);
            this.gbComptaAnalRTC.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView grEtablissements;
        private System.Windows.Forms.Button btAnnuler;
        private System.Windows.Forms.Button btnImprimer;
        private System.Windows.Forms.GroupBox gbListeEtab;
        private System.Windows.Forms.Button btImporter;
        private System.Windows.Forms.Button btAjouter;
        private System.Windows.Forms.Button btSupprimer;
        private System.Windows.Forms.Panel pnSaisie;
        private System.Windows.Forms.Button btSelectionner;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox edRaisonSociale;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox edFiness;
        private System.Windows.Forms.GroupBox gbEtab;
        private System.Windows.Forms.Button btValider;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cbAnnee2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cbStatut;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.LinkLabel lnkDuplicAnnee;
        private System.Windows.Forms.CheckBox cbPSY;
        private System.Windows.Forms.CheckBox cbHAD;
        private System.Windows.Forms.CheckBox cbSSR;
        private System.Windows.Forms.CheckBox cbMCO;
        private System.Windows.Forms.GroupBox gbEnc;
        private System.Windows.Forms.CheckBox cbEnquetePsy;
        private System.Windows.Forms.CheckBox cbEncHAD;
        private System.Windows.Forms.CheckBox cbEncSSR;
        private System.Windows.Forms.CheckBox cbEncMCO;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblInfoBulle;
        private System.Windows.Forms.PictureBox picAide;
        private System.Windows.Forms.LinkLabel lnkRapportIdent;
        private System.Windows.Forms.Label lblInfoFicIdent;
        private System.Windows.Forms.LinkLabel lnkERTC;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rdbMontantParCpteNon;
        private System.Windows.Forms.RadioButton rdbMontantParCpteOui;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox gbComptaAnalRTC;
    }
}
