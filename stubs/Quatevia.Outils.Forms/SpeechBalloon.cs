// Stand-in : remplace SpeechBalloon de la bibliothèque Quatevia.Outils.Forms, qu'on ne peut pas se procurer.
// Bulle d'information sans bordure, posée sur la fenêtre propriétaire, qui montre un texte et un contrôle (la progression).
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Quatevia.Outils.Forms
{
    /// <summary>Position horizontale de la bulle sur son propriétaire (Center et Middle : centrée).</summary>
    public enum HorizAlignment { Center, Middle }

    /// <summary>Position verticale de la bulle sur son propriétaire (Center et Middle : centrée).</summary>
    public enum VertAlignment { Center, Middle }

    public class SpeechBalloon : Form
    {
        #region Déclarations
        private readonly Button btFermer = new Button { Text = "×", Dock = DockStyle.Right, Width = 24, FlatStyle = FlatStyle.Flat };
        private bool _fermetureParCode;
        #endregion

        #region Constructeur
        private SpeechBalloon(string texte, Control contenu, Form proprietaire)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = SystemColors.Info;
            Padding = new Padding(6);
            Owner = proprietaire;

            Panel entete = new Panel { Dock = DockStyle.Top, Height = 24 };
            entete.Controls.Add(new Label { Text = texte, Dock = DockStyle.Fill, Font = new Font(Font, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft });
            entete.Controls.Add(btFermer);
            btFermer.Click += (s, e) => Close();
            int largeur = 300, hauteur = 30;
            if (contenu != null)
            {
                largeur = Math.Max(largeur, contenu.Width);
                hauteur += contenu.Height;
                contenu.Dock = DockStyle.Fill;
                Controls.Add(contenu);
            }
            Controls.Add(entete);
            ClientSize = new Size(largeur + 12, hauteur + 12);
        }
        #endregion

        #region Propriétés
        public HorizAlignment HorizAlign
        {
            set { Positionner(); }
        }

        public VertAlignment VertAlign
        {
            set { Positionner(); }
        }

        /// <summary>Faux : l'utilisateur ne peut pas fermer la bulle, seul le code la ferme (Close).</summary>
        public bool CanBeClosed
        {
            set { btFermer.Visible = value; }
        }
        #endregion

        #region Méthodes
        /// <summary>Crée et affiche la bulle devant le propriétaire.</summary>
        public static SpeechBalloon StartInfo(string texte, Control contenu, Form proprietaire)
        {
            SpeechBalloon bulle = new SpeechBalloon(texte, contenu, proprietaire);
            bulle.Positionner();
            bulle.Show();
            bulle.Refresh();
            // Refresh d'une fenêtre ne redessine pas ses contrôles sous Mono : chacun l'est
            foreach (Control c in bulle.Controls) { c.Refresh(); foreach (Control e in c.Controls) e.Refresh(); }
            return bulle;
        }

        /// <summary>Apparition en fondu.</summary>
        public void Blend()
        {
            for (int i = 1; i <= 10; i++)
            {
                Opacity = i / 10.0;
                Refresh();
                Thread.Sleep(15);
            }
        }

        /// <summary>Ferme la bulle (même quand l'utilisateur ne peut pas la fermer).</summary>
        public new void Close()
        {
            _fermetureParCode = true;
            base.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!_fermetureParCode && !btFermer.Visible && e.CloseReason == CloseReason.UserClosing) e.Cancel = true;
            base.OnFormClosing(e);
        }

        private void Positionner()
        {
            // Center et Middle centrent tous deux la bulle sur le propriétaire (l'écran sans propriétaire).
            Rectangle zone = Owner != null && Owner.Visible ? Owner.Bounds : Screen.PrimaryScreen.WorkingArea;
            Location = new Point(zone.Left + (zone.Width - Width) / 2, zone.Top + (zone.Height - Height) / 2);
        }
        #endregion
    }
}
