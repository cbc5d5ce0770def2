/*
 * Builds the e-PMSI archive through the host's TransmissionBaseSrv. Exporter asks for a folder and
 * passes its path, while Transmettre passes an empty path. Both go through TraiterArchive, which
 * calls TraiterArchiveEPMSI with the PMSI environment read from ParamSrv and with the progress
 * control's Progresser as callback. Button visibility depends on two settable properties, so
 * AfficherBoutons reruns whenever either changes and once at construction. The work runs on the UI
 * thread, between a wait cursor and a visible progress bar that finally resets.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Constitution de l'archive e-PMSI par le service de transmission de l'écran hôte : export dans
    /// un répertoire choisi, ou transmission directe sur la plateforme
    /// </summary>
    public class ucEnvoiEPMSI : cadreBase
    {
        #region ** Attributs

        /// <summary>
        /// Null until the host sets ClasseTransmission; Transmettre stays hidden while it is null.
        /// </summary>
        private TransmissionBaseSrv _classeTransmission;
        private bool _boutonsActionsVisibles = true;
        private Label lblInfo;
        private Button btExporter;
        private Button btTransmettre;
        private ucProgression ucProgress;

        #endregion

        #region ** Propriétés

        /// <summary>
        /// Service de transmission ; l'écran hôte peut le fixer après la construction (dans son Load)
        /// </summary>
        public TransmissionBaseSrv ClasseTransmission
        {
            get { return _classeTransmission; }
            // Re-evaluating visibility here lets Transmettre appear as soon as the host supplies a
            // service that allows transmission.
            set { _classeTransmission = value; AfficherBoutons(); }
        }

        public bool BoutonsActionsVisibles
        {
            get { return _boutonsActionsVisibles; }
            set { _boutonsActionsVisibles = value; AfficherBoutons(); }
        }

        #endregion

        #region ** Constructeur

        public ucEnvoiEPMSI()
        {
            this.lblInfo = new Label() { Location = new Point(10, 10), Size = new Size(560, 45), Text = "Cliquez sur Exporter pour constituer l'archive à déposer sur la plateforme e-PMSI, ou sur Transmettre pour l'y envoyer directement." };
            this.btExporter = new Button() { Text = "Exporter", Location = new Point(10, 60), Size = new Size(100, 25), ForeColor = Color.MidnightBlue };
            this.btTransmettre = new Button() { Text = "Transmettre", Location = new Point(120, 60), Size = new Size(100, 25), ForeColor = Color.MidnightBlue };
            this.ucProgress = new ucProgression() { Location = new Point(10, 95), Size = new Size(560, 45), Visible = false };
            this.btExporter.Click += btExporter_Click;
            this.btTransmettre.Click += btTransmettre_Click;
            this.Controls.AddRange(new Control[] { this.lblInfo, this.btExporter, this.btTransmettre, this.ucProgress });
            this.Size = new Size(587, 150);
            // The service is still null at this point, so only Exporter can be visible.
            AfficherBoutons();
        }

        #endregion

        #region ** Evénements

        private void btExporter_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // Cancelling the dialog leaves nothing done.
            if (dlg.ShowDialog(this) == DialogResult.OK)
                TraiterArchive(dlg.SelectedPath);
        }

        private void btTransmettre_Click(object sender, EventArgs e)
        {
            // The empty path is what TraiterArchive and the service read as "send to the platform"
            // instead of "write to a folder".
            TraiterArchive("");
        }

        #endregion

        #region ** Traitement

        /// <summary>
        /// La transmission est active seulement si le service de transmission l'autorise
        /// </summary>
        private void AfficherBoutons()
        {
            this.btExporter.Visible = _boutonsActionsVisibles;
            // Transmettre needs all three conditions, so hiding the action buttons hides it even
            // when transmission is active.
            this.btTransmettre.Visible = _boutonsActionsVisibles && _classeTransmission != null && _classeTransmission.TransmissionEpmsiActive;
        }

        /// <summary>
        /// Constitue l'archive : un répertoire vide la transmet à la plateforme, sinon elle y est exportée.
        /// Le traitement reste sur le fil de l'interface (fenêtre d'identification de la plateforme).
        /// </summary>
        private void TraiterArchive(string repArchive)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                this.ucProgress.Visible = true;

                // The environment is read from PARAM on every run, as an empty string if unset.
                bool resultat = ClasseTransmission.TraiterArchiveEPMSI(repArchive, new ParamSrv().ObtenirEnvironnementPMSI(), this.ucProgress.Progresser);

                // A false result is reported as a failure in both modes; on success the empty path
                // picks the transmission message, otherwise the export message names the folder.
                if (!resultat)
                    MessageEnc.MessageError(Etat.TitreProduit, "La constitution de l'archive e-PMSI n'a pas abouti.");
                else if (repArchive == "")
                    MessageEnc.MessageInfo(Etat.TitreProduit, "L'archive a été transmise sur la plateforme e-PMSI.");
                else
                    MessageEnc.MessageInfo(Etat.TitreProduit, "L'archive a été exportée dans le répertoire " + repArchive);
            }
            catch (Exception ex)
            {
                // Any exception from the service or from ParamSrv goes to AfficherErreur instead
                // of leaving the click handler.
                AfficherErreur(ex);
            }
            finally
            {
                // Hides the bar and restores the cursor on success, failure or exception alike.
                this.ucProgress.Visible = false;
                Cursor.Current = Cursors.Default;
            }
        }

        #endregion
    }
}
