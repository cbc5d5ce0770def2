// Stand-in : remplace la fenêtre frmParam de la bibliothèque Quatevia.Outils.ParamRep, qu'on ne peut pas se procurer.
// Choix du répertoire racine de travail : il est enregistré, puis ParamRepertoire.MethodeDelegEnregistrer est appelée.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Quatevia.Outils.ParamRep
{
    public class frmParam : Form
    {
        #region Déclarations
        private readonly TextBox tbRepertoire = new TextBox();
        #endregion

        #region Constructeur
        public frmParam()
        {
            Text = "Paramétrage";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 100);

            Label lbl = new Label { Text = "Répertoire de travail :", Location = new Point(10, 12), AutoSize = true };
            tbRepertoire.SetBounds(10, 32, 420, 21);
            tbRepertoire.Text = new ParamRepertoire().RepertoireTravail;
            Button btParcourir = new Button { Text = "...", Bounds = new Rectangle(436, 31, 34, 23) };
            btParcourir.Click += btParcourir_Click;
            Button btEnregistrer = new Button { Text = "Enregistrer", Bounds = new Rectangle(290, 66, 85, 25) };
            btEnregistrer.Click += btEnregistrer_Click;
            Button btAnnuler = new Button { Text = "Annuler", Bounds = new Rectangle(385, 66, 85, 25), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { lbl, tbRepertoire, btParcourir, btEnregistrer, btAnnuler });
            AcceptButton = btEnregistrer;
            CancelButton = btAnnuler;
        }
        #endregion

        #region Evénements
        private void btParcourir_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                if (Directory.Exists(tbRepertoire.Text)) dlg.SelectedPath = tbRepertoire.Text;
                if (dlg.ShowDialog(this) == DialogResult.OK) tbRepertoire.Text = dlg.SelectedPath;
            }
        }

        private void btEnregistrer_Click(object sender, EventArgs e)
        {
            string rep = tbRepertoire.Text.Trim();
            if (!Directory.Exists(rep))
            {
                MessageBox.Show(this, "Le répertoire « " + rep + " » n'existe pas.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Un répertoire sans base : une nouvelle base y sera créée, l'utilisateur confirme.
            if (!string.IsNullOrEmpty(ParamRepertoire.FichierVerifPresence) && !File.Exists(Path.Combine(rep, ParamRepertoire.FichierVerifPresence))
                && MessageBox.Show(this, "Ce répertoire ne contient pas de données : une nouvelle base y sera créée.\nContinuer ?", Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            ParamRepertoire.SaveParamRepertoire(rep, "", "");
            ParamRepertoire.MethodeDelegEnregistrer?.Invoke();
            DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
