using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using System.Drawing;

namespace Quatevia.ArcanhBase.Common
{
    /// <summary>
    /// Classe mettant à disposition les methodes pour afficher les messages utilisateur (messages d'informations, d'elreurs ou de question)
    /// </summary>
    public class MessageEnc
    {
        /// <summary>
        ///  Méthode qui affiche un message d'information a l'utilisateur
        /// </summary>
        /// <param name="titre">Spécifie le titre de la boite de dialogue</param>
        /// <param name="message">Spécifie le message a afficher</param>
        public static void MessageInfo(string titre, string message)
        {
            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Méthode qui affiche un message de question à l'utilisateur
        /// </summary>
        /// <param name="titre">Spécifie le titre de la boite de dialogue</param>
        /// <param name="message">Spécifie le message a afficher</param>
        /// <returns>Retourne true si l'utilisateur c=selectionne "YES", en revanche elle renvoi false</returns>
        public static bool MessageAsk(string titre, string message)
        {
            if (MessageBox.Show(message, titre, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Méthode qui affiche un message d'erreur à l'utilisateur
        /// </summary>
        /// <param name="titre">Spécifie le titre de la boite de dialogue</param>
        /// <param name="message">Spécifie le message a afficher</param>
        public static void MessageError(string titre, string message)
        {

            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Méthode qui affiche un tooltip relatif à un contrôle "ctrl"
        /// </summary>
        /// <param name="titre"></param>
        /// <param name="message"></param>
        /// <param name="ctrl"></param>
        public static void MesssageToolTip(string titre, string message, Control ctrl)
        {
            ToolTip infobulle = new ToolTip();
            infobulle.Show("\n " + message + " \n \n", ctrl, 3500);
            // The tooltip and its window are released once its display time is over.
            System.Windows.Forms.Timer fin = new System.Windows.Forms.Timer { Interval = 3500 };
            fin.Tick += delegate { fin.Dispose(); infobulle.Dispose(); };
            fin.Start();
        }


        /// <summary>
        /// Méthode qui affiche un message a l'utilisateur et qui se ferme automatiquement apres le temps passé en parametres
        /// </summary>
        /// <param name="titre"></param>
        /// <param name="message"></param>
        /// <param name="timer"></param>
        public static void MesssageBoxTimer(string titre, string message, int timer)
        {
            // A zero-size owner form, closed on the UI thread after the delay, also closes the
            // message box that belongs to it.
            var form = new Form() { Size = new Size(0, 0) };

            // The wait runs on a pool thread; the continuation goes back through the current
            // synchronization context, so this must be called from the UI thread.
            var task = Task.Factory.StartNew(() =>
            {
                return MessageEnc.faitDodo(timer);
            }
                                         ).ContinueWith(t =>
                                         {
                                             form.Close();
                                             return;
                                         },
                                         TaskScheduler.FromCurrentSynchronizationContext()
                                         );

            // Blocks until the user clicks or the timer closes the owner form.
            MessageBox.Show(form, message, titre);

        }

        /// <summary>
        /// Methode faite pour la fonction MesssageBoxTimer; elle met en sleep le "programme" pour le temps passé en paramètre
        /// </summary>
        /// <param name="timer"></param>
        public static object faitDodo (int timer)
        {
            Thread.Sleep(timer);
            return true;
        }
    }
}
