/*
 * Screen with one button that exports the Arcanh settings to an archive for the Aramis software.
 * The click asks for a folder, shows a progress balloon fed by the export service's step callback,
 * reports the created file and opens its folder. Any failure closes the balloon and is shown
 * through AfficherErreur.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Service;
using Quatevia.Outils.Forms;

namespace Quatevia.Arcanh
{
    public class ucExportAramis : cadreBase
    {
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private Button btExporter;
        private Label label1;

        #region Constructors

        public ucExportAramis()
        {
            this.InitializeComponent();
        }

        #endregion


        /// <summary>
        /// Exporte le paramétrage dans une archive à destination du logiciel Aramis
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btExporter_Click(object sender, EventArgs e)
        {
            SpeechBalloon bulle = null;
            try
            {
                FolderBrowserDialog dlg = new FolderBrowserDialog();
                // Cancelling the dialog does nothing, and the finally block still resets the
                // cursor.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // affiche le SplashSreen des tâches longues dans une bande défilante en bas de l'appli
                    ucProgression progress = new ucProgression();
                    bulle = SpeechBalloon.StartInfo("Création de l'export pour ARAMIS...", progress, ParentForm);
                    bulle.HorizAlign = HorizAlignment.Center;
                    bulle.VertAlign = VertAlignment.Center;
                    // The user cannot close the balloon; only this method closes it, either after
                    // the export or in the catch.
                    bulle.CanBeClosed = false;
                    if (!Debugger.IsAttached)
                        bulle.Blend(); // effet fondu en entrée !!! surtout ne pas le mettre en debogage, ça empêche la fermeture de la SpeechBalloon

                    // création du fichier d'export pour ARAMIS
                    // Forwards each step (total steps, current step, message) to the progress
                    // control, and returns the created archive.
                    FileInfo fichier = new TransmissionENCSrv().ExporterVersAramis(dlg.SelectedPath, (int nbEtapes, int etapeEnCours, string message) => { progress.Progresser(nbEtapes, etapeEnCours, message); });

                    // on ferme cette bulle
                    bulle.Close();
                    // Cleared so that an exception from the message or later code does not make
                    // the catch block close the balloon a second time.
                    bulle = null;

                    Cursor = Cursors.Default;
                    // fichier is the archive returned by ExporterVersAramis, and its full path is
                    // shown to the user.
                    MessageEnc.MessageInfo(Etat.TitreProduit, "Le fichier " + fichier.FullName + " a été généré avec succès");
                    // Opens the folder containing the archive in Windows Explorer. Where no file browser can
                    // open it (Mono), the export has still succeeded: nothing more is shown.
                    try { Process.Start(fichier.Directory.FullName + "\\"); } catch (System.ComponentModel.Win32Exception) { }
                }
            }
            catch (Exception ex)
            {
                // The balloon is still open only when the failure happened between its creation
                // and its close above.
                if (bulle != null)
                    bulle.Close();
                bulle = null;

                // Only a Win32Exception from opening the folder is ignored; other exceptions,
                // including failures of the export itself, end up here.
                AfficherErreur(ex);
            }
            finally
            {
                // Reset in every case, including when the dialog is cancelled or the export fails.
                Cursor.Current = Cursors.Default;
            }
        }

        private void ucExportAramis_Load(object sender, EventArgs e)
        {

        }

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
            this.groupBox1 = new GroupBox();
            this.btExporter = new Button();
            this.label1 = new Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btExporter);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new Point(21, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(304, 168);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Export vers Aramis ";
            // 
            // btExporter
            // 
            this.btExporter.Location = new Point(14, 120);
            this.btExporter.Name = "btExporter";
            this.btExporter.Size = new Size(75, 23);
            this.btExporter.TabIndex = 1;
            this.btExporter.Text = "&Exporter";
            this.btExporter.UseVisualStyleBackColor = true;
            this.btExporter.Click += new EventHandler(this.btExporter_Click);
            // 
            // label1
            // 
            this.label1.BackColor = Color.White;
            this.label1.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = Color.MidnightBlue;
            this.label1.Location = new Point(14, 26);
            this.label1.Name = "label1";
            this.label1.Padding = new Padding(8);
            this.label1.Size = new Size(278, 72);
            this.label1.TabIndex = 0;
            this.label1.Text = "Cliquez sur ce bouton pour exporter \r\nle paramétrage de Arcanh dans une \r\narchive à destination du logiciel Aramis";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ucExportAramis
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.groupBox1);
            this.Name = "ucExportAramis";
            this.Size = new Size(359, 235);
            this.Load += new EventHandler(this.ucExportAramis_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
