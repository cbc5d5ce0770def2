namespace Quatevia.Arcanh
{
    partial class ucSAMT
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucSAMT));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label4 = new System.Windows.Forms.Label();
            this.gbSA = new System.Windows.Forms.GroupBox();
            this.pnSaisie = new System.Windows.Forms.Panel();
            this.lblInfoBulle = new System.Windows.Forms.Label();
            this.edCodeSA = new Quatevia.Outils.Forms.LookupEdit();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbNonConcerne = new System.Windows.Forms.RadioButton();
            this.rbNonAmbulatoire = new System.Windows.Forms.RadioButton();
            this.rbAmbulatoire = new System.Windows.Forms.RadioButton();
            this.btValider = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbSousTraitance = new System.Windows.Forms.RadioButton();
            this.rbInterne = new System.Windows.Forms.RadioButton();
            this.btAnnuler = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.tbNatureUO = new System.Windows.Forms.TextBox();
            this.edSuffixe = new Quatevia.Outils.Forms.LookupEdit();
            this.tbRacine = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.edLibelleSaisi = new Quatevia.Outils.Forms.LookupEdit();
            this.edLibelleOfficiel = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnImprimer = new System.Windows.Forms.Button();
            this.gbListe = new System.Windows.Forms.GroupBox();
            this.btImporter = new System.Windows.Forms.Button();
            this.btAjouter = new System.Windows.Forms.Button();
            this.btSupprimer = new System.Windows.Forms.Button();
            this.grSAMT = new System.Windows.Forms.DataGridView();
            this.lblTitre = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.rbGroupement = new System.Windows.Forms.RadioButton();
            this.gbSA.SuspendLayout();
            this.pnSaisie.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbListe.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grSAMT)).BeginInit();
            this.SuspendLayout();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label4.Location = new System.Drawing.Point(13, 68);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 13);
            this.label4.TabIndex = 99;
            this.label4.Text = "Nature de l'UO";
            // 
            // gbSA
            // 
            this.gbSA.Controls.Add(this.pnSaisie);
            this.gbSA.Location = new System.Drawing.Point(3, 335);
            this.gbSA.Name = "gbSA";
            this.gbSA.Size = new System.Drawing.Size(761, 275);
            this.gbSA.TabIndex = 11;
            this.gbSA.TabStop = false;
            this.gbSA.Text = "Saisie des sections";
            // 
            // pnSaisie
            // 
            this.pnSaisie.BackColor = System.Drawing.Color.Transparent;
            this.pnSaisie.Controls.Add(this.lblInfoBulle);
            this.pnSaisie.Controls.Add(this.edCodeSA);
            this.pnSaisie.Controls.Add(this.label5);
            this.pnSaisie.Controls.Add(this.groupBox2);
            this.pnSaisie.Controls.Add(this.btValider);
            this.pnSaisie.Controls.Add(this.groupBox1);
            this.pnSaisie.Controls.Add(this.btAnnuler);
            this.pnSaisie.Controls.Add(this.label4);
            this.pnSaisie.Controls.Add(this.label2);
            this.pnSaisie.Controls.Add(this.tbNatureUO);
            this.pnSaisie.Controls.Add(this.edSuffixe);
            this.pnSaisie.Controls.Add(this.tbRacine);
            this.pnSaisie.Controls.Add(this.label3);
            this.pnSaisie.Controls.Add(this.edLibelleSaisi);
            this.pnSaisie.Controls.Add(this.edLibelleOfficiel);
            this.pnSaisie.Controls.Add(this.label1);
            this.pnSaisie.Location = new System.Drawing.Point(0, 15);
            this.pnSaisie.Name = "pnSaisie";
            this.pnSaisie.Size = new System.Drawing.Size(761, 254);
            this.pnSaisie.TabIndex = 1;
            // 
            // lblInfoBulle
            // 
            this.lblInfoBulle.AutoSize = true;
            this.lblInfoBulle.Location = new System.Drawing.Point(329, 221);
            this.lblInfoBulle.Name = "lblInfoBulle";
            this.lblInfoBulle.Size = new System.Drawing.Size(13, 13);
            this.lblInfoBulle.TabIndex = 130;
            this.lblInfoBulle.Text = "*";
            this.lblInfoBulle.Visible = false;
            // 
            // edCodeSA
            // 
            this.edCodeSA.BalloonColumns = new System.Windows.Forms.DataGridViewColumn[0];
            this.edCodeSA.BalloonSize = new System.Drawing.Size(400, 200);
            this.edCodeSA.BalloonTitle = "";
            this.edCodeSA.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edCodeSA.Location = new System.Drawing.Point(111, 15);
            this.edCodeSA.MaxLength = 10;
            this.edCodeSA.Name = "edCodeSA";
            this.edCodeSA.Size = new System.Drawing.Size(93, 21);
            this.edCodeSA.TabIndex = 10;
            this.edCodeSA.Text = "99";
            this.edCodeSA.ValueColumnIndex = 0;
            this.edCodeSA.RequireData += new Quatevia.Outils.Forms.LookupEditRequireDataEventHandler(this.edCodeSA_RequireData);
            this.edCodeSA.RequireSelection += new Quatevia.Outils.Forms.LookupEditRequireSelectionEventHandler(this.edCodeSA_RequireSelection);
            this.edCodeSA.DoubleClick += new System.EventHandler(this.edCodeSA_DoubleClick);
            this.edCodeSA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edCodeSA_KeyPress);
            this.edCodeSA.Validating += new System.ComponentModel.CancelEventHandler(this.edCodeSA_Validating);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label5.Location = new System.Drawing.Point(11, 43);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(78, 13);
            this.label5.TabIndex = 117;
            this.label5.Text = "Suffixe interne";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbNonConcerne);
            this.groupBox2.Controls.Add(this.rbNonAmbulatoire);
            this.groupBox2.Controls.Add(this.rbAmbulatoire);
            this.groupBox2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.groupBox2.Location = new System.Drawing.Point(14, 101);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(433, 93);
            this.groupBox2.TabIndex = 116;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Type de la SAMT";
            // 
            // rbNonConcerne
            // 
            this.rbNonConcerne.AutoSize = true;
            this.rbNonConcerne.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rbNonConcerne.Location = new System.Drawing.Point(17, 66);
            this.rbNonConcerne.Name = "rbNonConcerne";
            this.rbNonConcerne.Size = new System.Drawing.Size(91, 17);
            this.rbNonConcerne.TabIndex = 112;
            this.rbNonConcerne.TabStop = true;
            this.rbNonConcerne.Text = "Non concerné";
            this.rbNonConcerne.UseVisualStyleBackColor = true;
            // 
            // rbNonAmbulatoire
            // 
            this.rbNonAmbulatoire.AutoSize = true;
            this.rbNonAmbulatoire.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rbNonAmbulatoire.Location = new System.Drawing.Point(17, 43);
            this.rbNonAmbulatoire.Name = "rbNonAmbulatoire";
            this.rbNonAmbulatoire.Size = new System.Drawing.Size(145, 17);
            this.rbNonAmbulatoire.TabIndex = 111;
            this.rbNonAmbulatoire.TabStop = true;
            this.rbNonAmbulatoire.Text = "Non dédié à l’ambulatoire";
            this.rbNonAmbulatoire.UseVisualStyleBackColor = true;
            // 
            // rbAmbulatoire
            // 
            this.rbAmbulatoire.AutoSize = true;
            this.rbAmbulatoire.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rbAmbulatoire.Location = new System.Drawing.Point(17, 20);
            this.rbAmbulatoire.Name = "rbAmbulatoire";
            this.rbAmbulatoire.Size = new System.Drawing.Size(387, 17);
            this.rbAmbulatoire.TabIndex = 110;
            this.rbAmbulatoire.TabStop = true;
            this.rbAmbulatoire.Text = "Dédié à la prise en charge des patients hospitalisés en chirurgie ambulatoire";
            this.rbAmbulatoire.UseVisualStyleBackColor = true;
            // 
            // btValider
            // 
            this.btValider.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btValider.Location = new System.Drawing.Point(252, 216);
            this.btValider.Name = "btValider";
            this.btValider.Size = new System.Drawing.Size(75, 23);
            this.btValider.TabIndex = 30;
            this.btValider.Text = "&Valider";
            this.btValider.UseVisualStyleBackColor = true;
            this.btValider.Click += new System.EventHandler(this.btValider_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbGroupement);
            this.groupBox1.Controls.Add(this.rbSousTraitance);
            this.groupBox1.Controls.Add(this.rbInterne);
            this.groupBox1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.groupBox1.Location = new System.Drawing.Point(465, 101);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(281, 93);
            this.groupBox1.TabIndex = 115;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Mode de fonctionnement de la SAMT";
            // 
            // rbSousTraitance
            // 
            this.rbSousTraitance.AutoSize = true;
            this.rbSousTraitance.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rbSousTraitance.Location = new System.Drawing.Point(28, 43);
            this.rbSousTraitance.Name = "rbSousTraitance";
            this.rbSousTraitance.Size = new System.Drawing.Size(94, 17);
            this.rbSousTraitance.TabIndex = 114;
            this.rbSousTraitance.TabStop = true;
            this.rbSousTraitance.Text = "Sous-traitance";
            this.rbSousTraitance.UseVisualStyleBackColor = true;
            // 
            // rbInterne
            // 
            this.rbInterne.AutoSize = true;
            this.rbInterne.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rbInterne.Location = new System.Drawing.Point(28, 20);
            this.rbInterne.Name = "rbInterne";
            this.rbInterne.Size = new System.Drawing.Size(61, 17);
            this.rbInterne.TabIndex = 113;
            this.rbInterne.TabStop = true;
            this.rbInterne.Text = "Interne";
            this.rbInterne.UseVisualStyleBackColor = true;
            // 
            // btAnnuler
            // 
            this.btAnnuler.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btAnnuler.Location = new System.Drawing.Point(425, 216);
            this.btAnnuler.Name = "btAnnuler";
            this.btAnnuler.Size = new System.Drawing.Size(75, 23);
            this.btAnnuler.TabIndex = 31;
            this.btAnnuler.Text = "&Annuler";
            this.btAnnuler.UseVisualStyleBackColor = true;
            this.btAnnuler.Click += new System.EventHandler(this.btAnnuler_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label2.Location = new System.Drawing.Point(11, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 70;
            this.label2.Text = "Racine SA";
            // 
            // tbNatureUO
            // 
            this.tbNatureUO.BackColor = System.Drawing.SystemColors.Control;
            this.tbNatureUO.Enabled = false;
            this.tbNatureUO.ForeColor = System.Drawing.Color.MidnightBlue;
            this.tbNatureUO.Location = new System.Drawing.Point(96, 65);
            this.tbNatureUO.MaxLength = 10;
            this.tbNatureUO.Name = "tbNatureUO";
            this.tbNatureUO.Size = new System.Drawing.Size(139, 21);
            this.tbNatureUO.TabIndex = 98;
            this.tbNatureUO.TextChanged += new System.EventHandler(this.edNatureUO_TextChanged);
            // 
            // edSuffixe
            // 
            this.edSuffixe.BalloonColumns = new System.Windows.Forms.DataGridViewColumn[0];
            this.edSuffixe.BalloonSize = new System.Drawing.Size(400, 200);
            this.edSuffixe.BalloonTitle = "Suffixe éventuel";
            this.edSuffixe.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edSuffixe.Location = new System.Drawing.Point(96, 38);
            this.edSuffixe.MaxLength = 6;
            this.edSuffixe.Name = "edSuffixe";
            this.edSuffixe.Size = new System.Drawing.Size(48, 21);
            this.edSuffixe.TabIndex = 11;
            this.edSuffixe.ValueColumnIndex = 0;
            // 
            // tbRacine
            // 
            this.tbRacine.Enabled = false;
            this.tbRacine.Location = new System.Drawing.Point(96, 15);
            this.tbRacine.Name = "tbRacine";
            this.tbRacine.ReadOnly = true;
            this.tbRacine.Size = new System.Drawing.Size(19, 21);
            this.tbRacine.TabIndex = 78;
            this.tbRacine.Text = "93";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label3.Location = new System.Drawing.Point(227, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 74;
            this.label3.Text = "Libellé officiel";
            // 
            // edLibelleSaisi
            // 
            this.edLibelleSaisi.BalloonColumns = new System.Windows.Forms.DataGridViewColumn[0];
            this.edLibelleSaisi.BalloonSize = new System.Drawing.Size(0, 0);
            this.edLibelleSaisi.BalloonTitle = "";
            this.edLibelleSaisi.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edLibelleSaisi.Location = new System.Drawing.Point(297, 39);
            this.edLibelleSaisi.MaxLength = 150;
            this.edLibelleSaisi.Name = "edLibelleSaisi";
            this.edLibelleSaisi.Size = new System.Drawing.Size(449, 21);
            this.edLibelleSaisi.TabIndex = 12;
            this.edLibelleSaisi.ValueColumnIndex = 0;
            // 
            // edLibelleOfficiel
            // 
            this.edLibelleOfficiel.BackColor = System.Drawing.Color.Lavender;
            this.edLibelleOfficiel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.edLibelleOfficiel.Location = new System.Drawing.Point(297, 16);
            this.edLibelleOfficiel.MaxLength = 0;
            this.edLibelleOfficiel.Name = "edLibelleOfficiel";
            this.edLibelleOfficiel.ReadOnly = true;
            this.edLibelleOfficiel.Size = new System.Drawing.Size(449, 21);
            this.edLibelleOfficiel.TabIndex = 0;
            this.edLibelleOfficiel.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label1.Location = new System.Drawing.Point(227, 44);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 72;
            this.label1.Text = "Libellé saisi";
            // 
            // btnImprimer
            // 
            this.btnImprimer.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnImprimer.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnImprimer.Image = ((System.Drawing.Image)(resources.GetObject("btnImprimer.Image")));
            this.btnImprimer.Location = new System.Drawing.Point(701, 225);
            this.btnImprimer.Name = "btnImprimer";
            this.btnImprimer.Size = new System.Drawing.Size(45, 36);
            this.btnImprimer.TabIndex = 107;
            this.btnImprimer.UseVisualStyleBackColor = true;
            this.btnImprimer.Click += new System.EventHandler(this.btnImprimer_Click);
            // 
            // gbListe
            // 
            this.gbListe.BackColor = System.Drawing.Color.Transparent;
            this.gbListe.Controls.Add(this.btnImprimer);
            this.gbListe.Controls.Add(this.btImporter);
            this.gbListe.Controls.Add(this.btAjouter);
            this.gbListe.Controls.Add(this.btSupprimer);
            this.gbListe.Controls.Add(this.grSAMT);
            this.gbListe.Location = new System.Drawing.Point(3, 58);
            this.gbListe.Name = "gbListe";
            this.gbListe.Size = new System.Drawing.Size(761, 268);
            this.gbListe.TabIndex = 9;
            this.gbListe.TabStop = false;
            this.gbListe.Text = " Liste des sections paramétrées";
            // 
            // btImporter
            // 
            this.btImporter.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btImporter.Location = new System.Drawing.Point(439, 232);
            this.btImporter.Name = "btImporter";
            this.btImporter.Size = new System.Drawing.Size(75, 23);
            this.btImporter.TabIndex = 106;
            this.btImporter.Text = "&Importer";
            this.btImporter.UseVisualStyleBackColor = true;
            this.btImporter.Click += new System.EventHandler(this.btImporter_Click);
            // 
            // btAjouter
            // 
            this.btAjouter.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btAjouter.Location = new System.Drawing.Point(177, 232);
            this.btAjouter.Name = "btAjouter";
            this.btAjouter.Size = new System.Drawing.Size(75, 23);
            this.btAjouter.TabIndex = 104;
            this.btAjouter.Text = "&Ajouter";
            this.btAjouter.UseVisualStyleBackColor = true;
            this.btAjouter.Click += new System.EventHandler(this.btAjouter_Click);
            // 
            // btSupprimer
            // 
            this.btSupprimer.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btSupprimer.Location = new System.Drawing.Point(301, 232);
            this.btSupprimer.Name = "btSupprimer";
            this.btSupprimer.Size = new System.Drawing.Size(75, 23);
            this.btSupprimer.TabIndex = 105;
            this.btSupprimer.Text = "&Supprimer";
            this.btSupprimer.UseVisualStyleBackColor = true;
            this.btSupprimer.Click += new System.EventHandler(this.btSupprimer_Click);
            // 
            // grSAMT
            // 
            this.grSAMT.AllowUserToAddRows = false;
            this.grSAMT.AllowUserToDeleteRows = false;
            this.grSAMT.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.PowderBlue;
            this.grSAMT.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.grSAMT.BackgroundColor = System.Drawing.Color.Lavender;
            this.grSAMT.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.grSAMT.CausesValidation = false;
            this.grSAMT.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.PowderBlue;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grSAMT.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grSAMT.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.Lavender;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grSAMT.DefaultCellStyle = dataGridViewCellStyle3;
            this.grSAMT.GridColor = System.Drawing.Color.Gainsboro;
            this.grSAMT.Location = new System.Drawing.Point(8, 20);
            this.grSAMT.MultiSelect = false;
            this.grSAMT.Name = "grSAMT";
            this.grSAMT.ReadOnly = true;
            this.grSAMT.RowHeadersVisible = false;
            this.grSAMT.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.DodgerBlue;
            this.grSAMT.RowTemplate.Height = 18;
            this.grSAMT.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grSAMT.Size = new System.Drawing.Size(738, 200);
            this.grSAMT.StandardTab = true;
            this.grSAMT.TabIndex = 1;
            this.grSAMT.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grSAMT_RowValidating);
            this.grSAMT.SelectionChanged += new System.EventHandler(this.grSAMT_SelectionChanged);
            // 
            // lblTitre
            // 
            this.lblTitre.BackColor = System.Drawing.Color.Transparent;
            this.lblTitre.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitre.Font = new System.Drawing.Font("Tahoma", 11F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(801, 34);
            this.lblTitre.TabIndex = 10;
            this.lblTitre.Text = "lblTitre";
            this.lblTitre.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(6, 34);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(77, 13);
            this.lblInfo.TabIndex = 12;
            this.lblInfo.Text = "InfoEventuelle";
            this.lblInfo.Visible = false;
            // 
            // rbGroupement
            // 
            this.rbGroupement.AutoSize = true;
            this.rbGroupement.ForeColor = System.Drawing.Color.MidnightBlue;
            this.rbGroupement.Location = new System.Drawing.Point(28, 66);
            this.rbGroupement.Name = "rbGroupement";
            this.rbGroupement.Size = new System.Drawing.Size(89, 17);
            this.rbGroupement.TabIndex = 115;
            this.rbGroupement.TabStop = true;
            this.rbGroupement.Text = "Groupement";
            this.rbGroupement.UseVisualStyleBackColor = true;
            // 
            // ucSAMT
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.gbSA);
            this.Controls.Add(this.gbListe);
            this.Controls.Add(this.lblTitre);
            this.Name = "ucSAMT";
            this.Size = new System.Drawing.Size(801, 610);
            this.gbSA.ResumeLayout(false);
            this.pnSaisie.ResumeLayout(false);
            this.pnSaisie.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gbListe.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grSAMT)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox gbSA;
        private System.Windows.Forms.Panel pnSaisie;
        private System.Windows.Forms.TextBox tbNatureUO;
        private Quatevia.Outils.Forms.LookupEdit edSuffixe;
        private System.Windows.Forms.TextBox tbRacine;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox edLibelleOfficiel;
        private System.Windows.Forms.Label label1;
        private Quatevia.Outils.Forms.LookupEdit edLibelleSaisi;
        private System.Windows.Forms.Label label2;
        private Quatevia.Outils.Forms.LookupEdit edCodeSA;
        private System.Windows.Forms.Button btValider;
        private System.Windows.Forms.Button btAnnuler;
        private System.Windows.Forms.Button btnImprimer;
        private System.Windows.Forms.GroupBox gbListe;
        private System.Windows.Forms.Button btImporter;
        private System.Windows.Forms.Button btAjouter;
        private System.Windows.Forms.Button btSupprimer;
        private System.Windows.Forms.DataGridView grSAMT;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.RadioButton rbNonAmbulatoire;
        private System.Windows.Forms.RadioButton rbAmbulatoire;
        private System.Windows.Forms.RadioButton rbSousTraitance;
        private System.Windows.Forms.RadioButton rbInterne;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label lblInfoBulle;
        private System.Windows.Forms.RadioButton rbNonConcerne;
        private System.Windows.Forms.RadioButton rbGroupement;
    }
}
