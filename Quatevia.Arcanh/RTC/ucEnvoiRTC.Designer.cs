namespace Quatevia.Arcanh
{
    partial class ucEnvoiRTC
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

        private void InitializeComponent()
        {
            this.gbConfirmation = new System.Windows.Forms.GroupBox();
            this.chkSA_RadioT = new System.Windows.Forms.CheckBox();
            this.chkSA_Dialyse = new System.Windows.Forms.CheckBox();
            this.chkSA_UHCD = new System.Windows.Forms.CheckBox();
            this.chkSA_Reanim = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTitre = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lnkERTC = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.ucEnvoiEPMSI = new Quatevia.ArcanhBase.IHM.ucEnvoiEPMSI();
            this.gbConfirmation.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbConfirmation
            // 
            this.gbConfirmation.Controls.Add(this.chkSA_RadioT);
            this.gbConfirmation.Controls.Add(this.chkSA_Dialyse);
            this.gbConfirmation.Controls.Add(this.chkSA_UHCD);
            this.gbConfirmation.Controls.Add(this.chkSA_Reanim);
            this.gbConfirmation.Controls.Add(this.label1);
            this.gbConfirmation.Location = new System.Drawing.Point(0, 52);
            this.gbConfirmation.Name = "gbConfirmation";
            this.gbConfirmation.Size = new System.Drawing.Size(566, 167);
            this.gbConfirmation.TabIndex = 1;
            this.gbConfirmation.TabStop = false;
            this.gbConfirmation.Text = "Demande de confirmation";
            // 
            // chkSA_RadioT
            // 
            this.chkSA_RadioT.AutoSize = true;
            this.chkSA_RadioT.Enabled = false;
            this.chkSA_RadioT.Location = new System.Drawing.Point(57, 134);
            this.chkSA_RadioT.Name = "chkSA_RadioT";
            this.chkSA_RadioT.Size = new System.Drawing.Size(395, 17);
            this.chkSA_RadioT.TabIndex = 6;
            this.chkSA_RadioT.Text = "Non, nous n'avons pas de SA de radiothérapie (SAMT commençant par 9332)";
            this.chkSA_RadioT.UseVisualStyleBackColor = true;
            this.chkSA_RadioT.CheckedChanged += new System.EventHandler(this.chkSA_RadioT_CheckedChanged);
            // 
            // chkSA_Dialyse
            // 
            this.chkSA_Dialyse.AutoSize = true;
            this.chkSA_Dialyse.Enabled = false;
            this.chkSA_Dialyse.Location = new System.Drawing.Point(57, 110);
            this.chkSA_Dialyse.Name = "chkSA_Dialyse";
            this.chkSA_Dialyse.Size = new System.Drawing.Size(364, 17);
            this.chkSA_Dialyse.TabIndex = 5;
            this.chkSA_Dialyse.Text = "Non, nous n'avons pas de SA de dialyse (SAMT commençant par 9331)";
            this.chkSA_Dialyse.UseVisualStyleBackColor = true;
            this.chkSA_Dialyse.CheckedChanged += new System.EventHandler(this.chkSA_Dialyse_CheckedChanged);
            // 
            // chkSA_UHCD
            // 
            this.chkSA_UHCD.AutoSize = true;
            this.chkSA_UHCD.Enabled = false;
            this.chkSA_UHCD.Location = new System.Drawing.Point(57, 86);
            this.chkSA_UHCD.Name = "chkSA_UHCD";
            this.chkSA_UHCD.Size = new System.Drawing.Size(372, 17);
            this.chkSA_UHCD.TabIndex = 4;
            this.chkSA_UHCD.Text = "Non, nous n'avons pas de SA UHCD  (SAC MCO commençant par 93415)";
            this.chkSA_UHCD.UseVisualStyleBackColor = true;
            this.chkSA_UHCD.CheckedChanged += new System.EventHandler(this.chkSA_UHCD_CheckedChanged);
            // 
            // chkSA_Reanim
            // 
            this.chkSA_Reanim.AutoSize = true;
            this.chkSA_Reanim.Enabled = false;
            this.chkSA_Reanim.Location = new System.Drawing.Point(57, 62);
            this.chkSA_Reanim.Name = "chkSA_Reanim";
            this.chkSA_Reanim.Size = new System.Drawing.Size(409, 17);
            this.chkSA_Reanim.TabIndex = 3;
            this.chkSA_Reanim.Text = "Non, nous n'avons aucune SA de réanimation (SAC MCO commençant par 9333)";
            this.chkSA_Reanim.UseVisualStyleBackColor = true;
            this.chkSA_Reanim.CheckedChanged += new System.EventHandler(this.chkSA_Reanim_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(536, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Pour activer l'export des données, merci de confirmer les remarques relatives à votre paramétrage suivantes :";
            // 
            // lblTitre
            // 
            this.lblTitre.BackColor = System.Drawing.Color.Transparent;
            this.lblTitre.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitre.Font = new System.Drawing.Font("Tahoma", 11F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitre.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitre.Location = new System.Drawing.Point(0, 0);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(576, 31);
            this.lblTitre.TabIndex = 11;
            this.lblTitre.Text = "lblTitre";
            this.lblTitre.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInfo
            // 
            this.lblInfo.BackColor = System.Drawing.Color.White;
            this.lblInfo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInfo.ForeColor = System.Drawing.Color.FromArgb(255, 128, 0);
            this.lblInfo.Location = new System.Drawing.Point(37, 25);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(489, 106);
            this.lblInfo.TabIndex = 88;
            this.lblInfo.Text = "Nouveau !\r\nFiabiliser vos données en consultant les tableaux de contrôle\r\nsur la plateforme e-RTC, avant la transmission à votre ARS.\r\n \r\nTableaux hiérarchisés par degré d'analyse";
            this.lblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lnkERTC);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.ucEnvoiEPMSI);
            this.groupBox1.Controls.Add(this.lblInfo);
            this.groupBox1.Location = new System.Drawing.Point(0, 251);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(569, 303);
            this.groupBox1.TabIndex = 89;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Export des données";
            // 
            // lnkERTC
            // 
            this.lnkERTC.AutoSize = true;
            this.lnkERTC.BackColor = System.Drawing.Color.White;
            this.lnkERTC.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkERTC.ForeColor = System.Drawing.Color.FromArgb(255, 128, 0);
            this.lnkERTC.LinkColor = System.Drawing.Color.Purple;
            this.lnkERTC.Location = new System.Drawing.Point(221, 188);
            this.lnkERTC.Name = "lnkERTC";
            this.lnkERTC.Size = new System.Drawing.Size(120, 13);
            this.lnkERTC.TabIndex = 90;
            this.lnkERTC.TabStop = true;
            this.lnkERTC.Text = "la plateforme e-RTC";
            this.lnkERTC.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkERTC_LinkClicked);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.White;
            this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label2.Location = new System.Drawing.Point(95, 152);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(8);
            this.label2.Size = new System.Drawing.Size(371, 64);
            this.label2.TabIndex = 89;
            this.label2.Text = "Cliquez sur Exporter pour constituer l'archive à déposer sur \r\n";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucEnvoiEPMSI
            // 
            this.ucEnvoiEPMSI.AutoScroll = true;
            this.ucEnvoiEPMSI.BackColor = System.Drawing.Color.Transparent;
            this.ucEnvoiEPMSI.BoutonsActionsVisibles = true;
            this.ucEnvoiEPMSI.CadreInactif = false;
            this.ucEnvoiEPMSI.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucEnvoiEPMSI.Location = new System.Drawing.Point(224, 219);
            this.ucEnvoiEPMSI.Name = "ucEnvoiEPMSI";
            this.ucEnvoiEPMSI.Size = new System.Drawing.Size(401, 52);
            this.ucEnvoiEPMSI.TabIndex = 0;
            // 
            // ucEnvoiRTC
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.gbConfirmation);
            this.Name = "ucEnvoiRTC";
            this.Size = new System.Drawing.Size(576, 565);
            this.Load += new System.EventHandler(this.ucEnvoiRTC_Load);
            this.gbConfirmation.ResumeLayout(false);
            this.gbConfirmation.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbConfirmation;
        private System.Windows.Forms.CheckBox chkSA_RadioT;
        private System.Windows.Forms.CheckBox chkSA_Dialyse;
        private System.Windows.Forms.CheckBox chkSA_UHCD;
        private System.Windows.Forms.CheckBox chkSA_Reanim;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.GroupBox groupBox1;
        private Quatevia.ArcanhBase.IHM.ucEnvoiEPMSI ucEnvoiEPMSI;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.LinkLabel lnkERTC;
    }
}
