using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Barre de progression des traitements longs, alimentée par une RoutineProgression
    /// </summary>
    public class ucProgression : UserControl
    {
        private Label lblMessage;
        private ProgressBar pbProgression;

        public ucProgression()
        {
            this.lblMessage = new Label() { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft };
            this.pbProgression = new ProgressBar() { Dock = DockStyle.Top, Height = 20, Minimum = 0 };
            this.Controls.Add(this.pbProgression);
            this.Controls.Add(this.lblMessage);
            this.Size = new Size(400, 45);
        }

        /// <summary>
        /// Affiche l'étape en cours sur le nombre d'étapes ; (0, 0, null) marque la fin du traitement
        /// </summary>
        public void Progresser(int nbEtapes, int etapeEnCours, string message)
        {
            this.pbProgression.Value = 0;
            this.pbProgression.Maximum = Math.Max(nbEtapes, 1);
            this.pbProgression.Value = Math.Max(0, Math.Min(etapeEnCours, this.pbProgression.Maximum));
            this.lblMessage.Text = message ?? "";
            // le traitement tourne sur le fil de l'interface : on redessine tout de suite chaque contrôle
            // (Refresh du parent seul ne redessine pas ses enfants sous Mono)
            this.lblMessage.Refresh();
            this.pbProgression.Refresh();
        }
    }
}
