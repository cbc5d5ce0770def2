using System;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.ArcanhBase.IHM
{
    /// <summary>
    /// Fenêtre de base de la fenêtre principale : affichage et traitement des erreurs
    /// </summary>
    public class frmBase : Form
    {
        #region ** Gestion des erreurs

        public void AfficherErreur(Exception ex)
        {
            AfficherException(ex, null);
        }

        public void AfficherErreur(Exception ex, string message)
        {
            AfficherException(ex, message);
        }

        public void TraiterErreur(Exception ex)
        {
            TraiterException(ex, this.Name);
        }

        /// <summary>
        /// Une ArcanhInfoException s'affiche en information avec son titre ; toute autre exception
        /// s'affiche en erreur, précédée du message de l'appelant s'il est donné
        /// </summary>
        internal static void AfficherException(Exception ex, string message)
        {
            string texte = string.IsNullOrEmpty(message) ? ex.Message : message + "\n\n" + ex.Message;
            ArcanhInfoException info = ex as ArcanhInfoException;

            if (info != null)
            {
                MessageEnc.MessageInfo(info.TitreFenetre, texte);
            }
            else
            {
                // les ArcanhException sont déjà tracées à leur création
                if (!(ex is ArcanhException)) LogManager.fatal("ERREUR : " + ex);
                MessageEnc.MessageError(Etat.TitreProduit ?? "Erreur", texte);
            }
        }

        /// <summary>
        /// Trace l'erreur avec son contexte (une ArcanhException l'est déjà), puis l'affiche
        /// </summary>
        internal static void TraiterException(Exception ex, string contexte)
        {
            AfficherException(ex is ArcanhException ? ex : new ArcanhException(ex, contexte), null);
        }

        #endregion
    }
}
