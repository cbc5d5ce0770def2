using System.Windows.Forms;

namespace Quatevia.ArcanhBase.IHM
{
    public partial class ucMessage : cadreBase
    {
        /// <summary>
        /// Classe d'affichage de demande d'attente
        /// </summary>
        /// <param name="_message">Message d'attente</param>
        public ucMessage(string _message)
        {
            InitializeComponent();
            // The title is cleared so only the waiting message shows.
            this.Text = null;

            this.laMessage.Text = _message;
        }
    }
}
