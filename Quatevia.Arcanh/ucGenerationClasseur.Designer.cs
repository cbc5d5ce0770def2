namespace Quatevia.Arcanh
{
    partial class ucGenerationClasseur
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btGenerer = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnImporterModele = new System.Windows.Forms.Button();
            this.gbTestQuatevia = new System.Windows.Forms.GroupBox();
            this.btnSelectModel = new System.Windows.Forms.Button();
            this.txtSelectModele = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.gbTestQuatevia.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btGenerer);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(21, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(304, 168);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Génération du classeur ";
            // 
            // btGenerer
            // 
            this.btGenerer.Location = new System.Drawing.Point(14, 120);
            this.btGenerer.Name = "btGenerer";
            this.btGenerer.Size = new System.Drawing.Size(75, 23);
            this.btGenerer.TabIndex = 1;
            this.btGenerer.Text = "&Générer";
            this.btGenerer.UseVisualStyleBackColor = true;
            this.btGenerer.Click += new System.EventHandler(this.btGenerer_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.White;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.label1.Location = new System.Drawing.Point(14, 26);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(8);
            this.label1.Size = new System.Drawing.Size(278, 72);
            this.label1.TabIndex = 0;
            this.label1.Text = "Cliquez sur ce bouton pour générer et éditer\r\nle classeur des données comptables à partir \r\ndes informations saisies dans Arcanh";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnImporterModele
            // 
            this.btnImporterModele.Location = new System.Drawing.Point(176, 20);
            this.btnImporterModele.Name = "btnImporterModele";
            this.btnImporterModele.Size = new System.Drawing.Size(146, 23);
            this.btnImporterModele.TabIndex = 5;
            this.btnImporterModele.Text = "Importer Modèle pour test";
            this.btnImporterModele.UseVisualStyleBackColor = true;
            this.btnImporterModele.Click += new System.EventHandler(this.btnImporterModele_Click);
            // 
            // gbTestQuatevia
            // 
            this.gbTestQuatevia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbTestQuatevia.Controls.Add(this.btnSelectModel);
            this.gbTestQuatevia.Controls.Add(this.txtSelectModele);
            this.gbTestQuatevia.Controls.Add(this.btnImporterModele);
            this.gbTestQuatevia.Location = new System.Drawing.Point(3, 232);
            this.gbTestQuatevia.Name = "gbTestQuatevia";
            this.gbTestQuatevia.Size = new System.Drawing.Size(543, 103);
            this.gbTestQuatevia.TabIndex = 6;
            this.gbTestQuatevia.TabStop = false;
            this.gbTestQuatevia.Text = " -- VISIBLE SI QUATEVIA";
            this.gbTestQuatevia.Visible = false;
            // 
            // btnSelectModel
            // 
            this.btnSelectModel.Location = new System.Drawing.Point(176, 74);
            this.btnSelectModel.Name = "btnSelectModel";
            this.btnSelectModel.Size = new System.Drawing.Size(146, 23);
            this.btnSelectModel.TabIndex = 8;
            this.btnSelectModel.Text = "Ne plus utiliser le fichier";
            this.btnSelectModel.UseVisualStyleBackColor = true;
            this.btnSelectModel.Click += new System.EventHandler(this.btnSelectModel_Click);
            // 
            // txtSelectModele
            // 
            this.txtSelectModele.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSelectModele.Enabled = false;
            this.txtSelectModele.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtSelectModele.Location = new System.Drawing.Point(6, 49);
            this.txtSelectModele.Name = "txtSelectModele";
            this.txtSelectModele.Size = new System.Drawing.Size(531, 21);
            this.txtSelectModele.TabIndex = 7;
            // 
            // ucGenerationClasseur
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.gbTestQuatevia);
            this.Controls.Add(this.groupBox1);
            this.Name = "ucGenerationClasseur";
            this.Size = new System.Drawing.Size(557, 403);
            this.Load += new System.EventHandler(this.ucGenerationClasseur_Load);
            this.groupBox1.ResumeLayout(false);
            this.gbTestQuatevia.ResumeLayout(false);
            this.gbTestQuatevia.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btGenerer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnImporterModele;
        private System.Windows.Forms.GroupBox gbTestQuatevia;
        private System.Windows.Forms.TextBox txtSelectModele;
        private System.Windows.Forms.Button btnSelectModel;
    }
}
