using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace Quatevia.ePmsiInfo
{
    /// <summary>
    /// Saisie des identifiants du proxy quand celui-ci demande une authentification (code 407).
    /// Sur OK, Accreditations porte l'utilisateur et le mot de passe pour la tentative suivante.
    /// </summary>
    public class CheckForUpdatesProxyAuthenticationForm : Form
    {
        private readonly TextBox txtUtilisateur = new TextBox { Location = new Point(110, 12), Width = 170 };
        private readonly TextBox txtMotDePasse = new TextBox { Location = new Point(110, 40), Width = 170, UseSystemPasswordChar = true };

        /// <summary>
        /// Constructeur de la fenêtre
        /// </summary>
        public CheckForUpdatesProxyAuthenticationForm()
        {
            Text = "Authentification du proxy";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(295, 105);
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(124, 72) };
            Button btnAnnuler = new Button { Text = "Annuler", DialogResult = DialogResult.Cancel, Location = new Point(205, 72) };
            AcceptButton = btnOK;
            CancelButton = btnAnnuler;
            Controls.AddRange(new Control[] {
                new Label { Text = "Utilisateur :", Location = new Point(10, 15), AutoSize = true }, txtUtilisateur,
                new Label { Text = "Mot de passe :", Location = new Point(10, 43), AutoSize = true }, txtMotDePasse,
                btnOK, btnAnnuler });
        }

        /// <summary>
        /// Identifiants saisis pour le proxy
        /// </summary>
        public NetworkCredential Accreditations
        {
            get { return new NetworkCredential(txtUtilisateur.Text, txtMotDePasse.Text); }
        }
    }
}
