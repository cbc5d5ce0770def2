/*
 * Screen with a single button that starts the export for Aramis. The click handler asks for a
 * destination folder and shows a wait cursor. It displays a centred progress balloon over the
 * parent form that the user cannot close. It then closes the balloon, shows a message and opens
 * the folder in the shell. Any exception closes the balloon if it is still open and is passed to
 * AfficherErreur. The wait cursor is reset on every path.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Common;
using Quatevia.Outils.Forms;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.Arcanh
{
    public class ucExportAramis : cadreBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btExporter;
        private System.Windows.Forms.Label label1;

        public ucExportAramis()
        {
            InitializeComponent();
        }

        private void btExporter_Click(object sender, EventArgs e)
        {
            SpeechBalloon Ballon = null;
            try
            {
                FolderBrowserDialog Dlg = new FolderBrowserDialog();
                // Cancelling the folder dialog leaves the handler without showing any balloon or
                // message.
                if (Dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    //control outlook
                    ucProgression uc = new ucProgression();
                    Ballon = SpeechBalloon.StartInfo("Création de l'export pour ARAMIS...", uc, this.ParentForm);
                    Ballon.HorizAlign = HorizAlignment.Center;
                    Ballon.VertAlign = VertAlignment.Center;
                    // The user cannot dismiss the balloon, so only this handler closes it, either
                    // on the normal path or in the catch block.
                    Ballon.CanBeClosed = false;
                    //optimisation de la boucle de traitement en mode DEBUG (outil de blend extrêmement lent en mode DEBUG)
                    if (!System.Diagnostics.Debugger.IsAttached)
                    {
                        Ballon.Blend();
                    }

                    FileInfo fc = null;

                    //fermeture du ballon d'attente
                    Ballon.Close();
                    // Clearing the reference tells the catch block that the balloon is already
                    // closed, so a later exception does not close it twice.
                    Ballon = null;
                    this.Cursor = Cursors.Default;

                    MessageEnc.MessageInfo(Etat.TitreProduit, "Le fichier " + fc.FullName + " a été généré avec succès");
                    System.Diagnostics.Process.Start(fc.Directory.FullName + @"\");
                }
            }
            catch (Exception Ex)
            {
                // Ballon is non-null here only if the exception occurred after the balloon was
                // created and before its normal close.
                if (Ballon != null)
                {
                    Ballon.Close();
                }
                Ballon = null;
                AfficherErreur(Ex);
            }
            finally
            {
                // Runs on success, cancel and error alike, so the wait cursor never outlives the
                // handler.
                Cursor.Current = Cursors.Default;
            }
        }

        private void ucExportAramis_Load(object sender, EventArgs e)
        {

        }

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btExporter = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btExporter);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(21, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(304, 168);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Export vers Aramis ";
            // 
            // btExporter
            // 
            this.btExporter.Location = new System.Drawing.Point(14, 120);
            this.btExporter.Name = "btExporter";
            this.btExporter.Size = new System.Drawing.Size(75, 23);
            this.btExporter.TabIndex = 1;
            this.btExporter.Text = "&Exporter";
            this.btExporter.UseVisualStyleBackColor = true;
            this.btExporter.Click += new System.EventHandler(this.btExporter_Click);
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
            this.label1.Text = "Cliquez sur ce bouton pour exporter \r\nle paramétrage de Arcanh dans une \r\narchive à destination du logiciel Aramis";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucExportAramis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox1);
            this.Name = "ucExportAramis";
            this.Size = new System.Drawing.Size(359, 235);
            this.Load += new System.EventHandler(this.ucExportAramis_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
