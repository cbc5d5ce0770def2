/*
 * Builds the "About" dialog entirely in code from the shared Etat values: product name, version
 * and version date. The OK button carries DialogResult.OK, so clicking it, or pressing Enter
 * through AcceptButton, closes the dialog when shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Fenêtre "A propos" : nom du produit, version et date de version
    /// </summary>
    public class frmAPropos : Form
    {
        public frmAPropos()
        {
            Label lblProduit = new Label() { Text = Etat.NomProduit, Font = new Font("Tahoma", 12F, FontStyle.Bold), Location = new Point(20, 20), AutoSize = true };
            Label lblVersion = new Label() { Text = "Version " + Etat.VersionProduit, Location = new Point(20, 55), AutoSize = true };
            // une date absente ou illisible de la configuration n'est pas affichée
            Label lblDate = new Label() { Text = Etat.DateVersion == DateTime.MinValue ? "" : "du " + Etat.DateVersion.ToShortDateString(), Location = new Point(20, 75), AutoSize = true };
            Button btOk = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(215, 110) };

            this.Controls.AddRange(new Control[] { lblProduit, lblVersion, lblDate, btOk });
            this.AcceptButton = btOk;
            this.Text = "A propos de " + Etat.NomProduit;
            this.Icon = Etat.IconeApplication;
            // Without a configured icon the title bar shows none rather than the default form
            // icon.
            this.ShowIcon = Etat.IconeApplication != null;
            this.ClientSize = new Size(300, 145);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            // Centres on the owner only when it is opened with ShowDialog and an owner.
            this.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
