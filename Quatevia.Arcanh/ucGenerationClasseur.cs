/*
 * Lets the user generate the accounting workbook from the data entered in the application and open
 * it in a dialog, and lets certain Windows accounts import or drop a test template workbook. On
 * load, the control checks the selected establishment: its required identification fields, plus at
 * least one hospitalisation section for each enabled activity (MCO, SSR, PSY). Any failed check
 * disables the control and lists what is missing. Generation disables the parent form, shows a
 * progress balloon fed by the service's callback, then opens frmClasseur with the resulting
 * workbook and the same service instance. The template controls share the override template file
 * held in Etat with ClasseurBaseSrv.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using Quatevia.ArcanhBase.IHM;
using Quatevia.Outils.Forms;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Service;

using Quatevia.ArcanhBase.Common;

namespace Quatevia.Arcanh
{
    public partial class ucGenerationClasseur : cadreBase
    {
        public ucGenerationClasseur()
        {
            InitializeComponent();
        }

        #region Evenements

        private void btGenerer_Click(object sender, EventArgs e)
        {
            // Holding Ctrl and Shift while clicking first offers to delete stored workbooks: Yes
            // deletes all of them (null id), No deletes only the current establishment's, and
            // Cancel deletes nothing; generation then proceeds in every case.
            if ((ModifierKeys & Keys.Control) == Keys.Control && (ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                DialogResult resultat = MessageBox.Show("Vous avez maintenu les touches Controles et Shift. Voulez-vous réinitialiser les classeurs existants ? \n - Oui pour supprimer tous les classeurs \n - Non pour supprimer que le classeur de l'établissement en cours", "Reinitialisation du classeur", MessageBoxButtons.YesNoCancel);
                if (resultat == DialogResult.Yes) new ClasseurBaseSrv().SupprimerClasseurs(null);
                if (resultat == DialogResult.No) new ClasseurBaseSrv().SupprimerClasseurs(ArcanhBase.Domaine.Etat.Etablissement.Id);
            }

            // The parent form is disabled here and restored in the finally block, so it comes back
            // enabled with a default cursor even when generation throws.
            this.ParentForm.Enabled = false;
            this.ParentForm.Cursor = Cursors.AppStarting;
            SpeechBalloon waitBallon = null;

            try
            {
                ucProgression ucProgress = new ucProgression();

                waitBallon = SpeechBalloon.StartInfo("Génération du classeur...", ucProgress, this.ParentForm);
                waitBallon.HorizAlign = HorizAlignment.Middle;
                waitBallon.VertAlign = VertAlignment.Middle;
                waitBallon.CanBeClosed = false;
                if (!Debugger.IsAttached)
                {
                    waitBallon.Blend();
                }

                Cursor.Current = Cursors.WaitCursor;

                Stopwatch t = new Stopwatch();
                t.Start();

                ClasseurENCSrv srv = new ClasseurENCSrv();
                // The callback forwards each progress step (total steps, current step, message) to
                // the progress control shown inside the balloon.
                var classeur = srv.GenererClasseur(delegate (int nbEtapes, int etapeEnCours, string message)
                {
                    ucProgress.Progresser(nbEtapes, etapeEnCours, message);
                });
                t.Stop();

                // On instancie un formulaire de WorkSheet que l'on alimente avec le Classeur
                frmClasseur frm = new frmClasseur(classeur, srv);

                // Generation time is reported only under a debugger.
                if (Debugger.IsAttached)
                {
                    MessageEnc.MessageInfo("Durée génération", "Durée génération : " + t.Elapsed.ToString());
                }

                // The balloon is closed and nulled before the modal dialog opens, so the finally
                // block does not close it a second time.
                waitBallon.Close();
                waitBallon = null;

                // Under a debugger the dialog is owned by this control; otherwise it is owned by
                // the control's Parent.
                if (Debugger.IsAttached)
                {
                    frm.ShowDialog(this);
                }
                else
                {
                    frm.ShowDialog(this.Parent);
                }
                frm.Dispose();
            }
            catch (ArcanhException eArcanh)
            {
                MessageEnc.MessageError("Une erreur s'est produite à l'ouverture du classeur.", eArcanh.Message);
            }
            catch (Exception ex)
            {
                MessageEnc.MessageError("Une erreur s'est produite à l'ouverture du classeur.", ex.Message);
            }
            finally
            {
                if (waitBallon != null) waitBallon.Close();
                this.ParentForm.Enabled = true;
                this.ParentForm.Cursor = Cursors.Default;
                this.ParentForm.BringToFront();
                this.ParentForm.Activate();
                Cursor.Current = Cursors.Default;
            }
        }

        private void ucGenerationClasseur_Load(object sender, EventArgs e)
        {
            this.Enabled = true;
            // Each failed check below appends one line to this text; the message is replaced
            // entirely when no establishment is selected.
            string messageErreur = "La génération du classeur est indisponible.\n\nPour l'activer, vous devez renseigner : \n";

            // Vérification que les principales informations sont saisies
            if (ArcanhBase.Domaine.Etat.Etablissement != null)
            {
                // Test des informations d'identification de l'établissement
                if (!ArcanhBase.Domaine.Etat.Etablissement.ChampsObligatoiresSaisis)
                {
                    // Any failed check sets Enabled to false, and the later checks still run so
                    // that every missing item is listed.
                    messageErreur += " - Toute les données de l'étape Identification\n";
                    this.Enabled = false;
                }

                // Test des sections d'activité MCO
                if (ArcanhBase.Domaine.Etat.Etablissement.EncMCO == true && new SAC_MCOSrv().ObtenirLesSAC().Count == 0)
                {
                    messageErreur += " - Au moins une Section d'hospitalisation MCO\n";
                    this.Enabled = false;
                }

                // Test des sections d'activité SSR
                if (ArcanhBase.Domaine.Etat.Etablissement.EncSSR == true && new SAC_SSRSrv().ObtenirLesSAC_SSR().Count == 0)
                {
                    messageErreur += " - Au moins une Section d'hospitalisation SSR\n";
                    this.Enabled = false;
                }

                // Test des sections d'activité PSY
                if (ArcanhBase.Domaine.Etat.Etablissement.EnquetePsy == true && new SAC_PSYSrv().ObtenirLesSAStd().Count == 0)
                {
                    messageErreur += " - Au moins une Section d'hospitalisation PSY\n";
                    this.Enabled = false;
                }

            }
            else
            {
                // Il n'y a pas d'etablissement de selectionné
                this.Enabled = false;
                messageErreur = "La génération du classeur est indisponible car il n'y a pas d'établissement selectionné";
            }

            // The information box appears only if at least one check failed; CadreInactif then
            // mirrors the disabled state.
            if (!this.Enabled)
            {
                MessageEnc.MessageInfo("Génération du classeur", messageErreur);
            }

            // Désactiver les contrôles  
            this.CadreInactif = !this.Enabled;

            // The test group is shown only when the Windows account name begins with QUATEVIA,
            // ignoring case.
            gbTestQuatevia.Visible = (WindowsIdentity.GetCurrent().Name.ToUpper().StartsWith("QUATEVIA"));

            // Every file in the override directory matching "*_QUATEVIA" is assigned in turn, so
            // the last one returned by GetFiles wins. If none match, whatever
            // FichierModeleSurcharge already held is kept and displayed.
            var repMod = ArcanhBase.Domaine.Etat.RepFichierModeleSurcharge;
            if (Directory.Exists(repMod))
            {
                foreach (var file in Directory.GetFiles(repMod, "*_QUATEVIA"))
                {
                    ArcanhBase.Domaine.Etat.FichierModeleSurcharge = new FileInfo(file);
                }

                if (ArcanhBase.Domaine.Etat.FichierModeleSurcharge != null)
                {
                    txtSelectModele.Text = ArcanhBase.Domaine.Etat.FichierModeleSurcharge.FullName;
                }
            }

        }

        /// <summary>
        /// Asks for a folder, exports the entered data there through ClasseurENCSrv, then opens
        /// that folder in the shell; any error is reported through AfficherErreur.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                FolderBrowserDialog selectRep = new FolderBrowserDialog();

                if (selectRep.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    new ClasseurENCSrv().ExporterDonneesSaisies(selectRep.SelectedPath);
                    MessageEnc.MessageInfo("Export données classeur", "Les fichiers ont été générés avec succès.");
                    Process.Start(selectRep.SelectedPath);
                }
            }
            catch (Exception exp)
            {
                this.AfficherErreur(exp);
            }
        }

        /// <summary>
        /// Imports an .xlsx file as a temporary template. Cancelling the dialog returns before
        /// anything changes.
        /// </summary>
        private void btnImporterModele_Click(object sender, EventArgs e)
        {

            try
            {
                OpenFileDialog selectRep = new OpenFileDialog();
                selectRep.Filter = "Fichier Excel|*.xlsx";
                selectRep.Title = "Sélectionnez le classeur modèle que vous souhaitez intégrer dans le logiciel";

                if (selectRep.ShowDialog(this) != System.Windows.Forms.DialogResult.OK) return;
                Cursor.Current = Cursors.WaitCursor;

                // The box first shows the chosen path, then the path from FichierModeleSurcharge
                // if the import set one; according to the confirmation message, importing also
                // deletes the establishment workbooks.
                txtSelectModele.Text = selectRep.FileName;
                new ClasseurBaseSrv().ImporterModeleTemporaire(selectRep.FileName);
                
                if (ArcanhBase.Domaine.Etat.FichierModeleSurcharge != null)
                {
                    txtSelectModele.Text = ArcanhBase.Domaine.Etat.FichierModeleSurcharge.FullName;
                }
                Cursor.Current = Cursors.Default;
                MessageEnc.MessageInfo("Modele temporaire importé", "Le fichier a été appliqué en tant que modèle.\nles classeurs établissements ont été supprimés.");
            }
            catch(Exception exp)
            {
                // On failure the override is cleared and the box emptied, so the control does not
                // show a template that is not in use.
                ArcanhBase.Domaine.Etat.FichierModeleSurcharge = null;
                txtSelectModele.Text = "";
                this.AfficherErreur(exp);
            }
            finally
            {
                // The cursor is reset here as well as on success, covering the failure path.
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Removes the temporary template through the service and clears the displayed path.
        /// </summary>
        private void btnSelectModel_Click(object sender, EventArgs e)
        {
            new ClasseurBaseSrv().SupprimerModeleTemporaire();
            txtSelectModele.Text = "";

        }

        #endregion
    }
}
