/*
 * Startup welcome dialog whose only state is the "don't show again" checkbox, kept through
 * ParamSrv. The constructor reads the stored value to pre-check the box, and the FormClosed
 * handler writes the box's state back. Any non-empty stored value means the box was checked. The
 * round trip therefore keeps the user's last choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Message d'accueil affiché au démarrage tant que l'utilisateur n'a pas demandé à ne plus le voir
    /// </summary>
    public class frmAccueil : Form
    {
        private CheckBox chkNePlusAfficher;

        public frmAccueil()
        {
            Label lblMessage = new Label()
            {
                Text = "Bienvenue dans " + Etat.NomProduit + Etat.Annee + ".\n\n"
                    + "Commencez par sélectionner l'établissement courant dans l'écran d'identification, puis paramétrez "
                    + "ses sections d'analyse avant de générer le classeur.\n\n"
                    + "Le classeur complété est ensuite transmis sur la plateforme e-PMSI depuis l'écran d'envoi.",
                Location = new Point(20, 20),
                Size = new Size(440, 130)
            };
            // Checked when the stored value is non-empty, so the box reopens in the state last
            // saved by frmAccueil_FormClosed.
            this.chkNePlusAfficher = new CheckBox()
            {
                Text = "Ne plus afficher ce message au démarrage",
                Location = new Point(20, 160),
                AutoSize = true,
                Checked = !string.IsNullOrEmpty(new ParamSrv().Obtenir_AfficherAccueil())
            };
            Button btOk = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(385, 155) };

            this.Controls.AddRange(new Control[] { lblMessage, this.chkNePlusAfficher, btOk });
            this.AcceptButton = btOk;
            this.Text = "Message d'accueil";
            this.Icon = Etat.IconeApplication;
            this.ShowIcon = Etat.IconeApplication != null;
            this.ClientSize = new Size(480, 195);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            // FormClosed fires however the dialog is closed, whether by OK or the title bar, so
            // the choice is saved in every case.
            this.FormClosed += frmAccueil_FormClosed;
        }

        /// <summary>
        /// Enregistre le choix : une valeur non vide dispense d'afficher l'accueil au démarrage
        /// </summary>
        private void frmAccueil_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The empty string is written when unchecked, which clears a previous non-empty value.
            new ParamSrv().Enregistrer_AfficherAccueil(this.chkNePlusAfficher.Checked ? "NON" : "");
        }
    }
}
