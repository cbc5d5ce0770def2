// Stand-in : remplace Basket de la bibliothèque Quatevia.ePOP3 (panier de fichiers à déposer sur la plateforme e-PMSI),
// qu'on ne peut pas se procurer. Seuls les membres appelés par le programme sont écrits.
using System;
using System.Collections.Generic;
using System.IO;
using Quatevia.ePOP3.Network;

namespace Quatevia.ePOP3
{
    public class Basket
    {
        /// <param name="nom">non employé (toujours vide) : le panier exporté prend un nom daté</param>
        public Basket(string nom)
        {
        }

        #region Propriétés
        internal List<string> Fichiers { get; } = new List<string>();
        public string Comments { get; set; }
        /// <summary>Journal où la transmission écrit ce qui s'est passé.</summary>
        public NetworkEventLog EventLog { internal get; set; }
        /// <summary>Liaison créée par Connect.</summary>
        public Transmitter Transmitter { get; private set; }
        /// <summary>Chemin (sans l'extension .pop.zip) de la dernière exportation.</summary>
        public string BasketPath { get; private set; }
        #endregion

        #region Méthodes
        public void AddFile(string fichier)
        {
            if (!File.Exists(fichier)) throw new FileNotFoundException("Fichier absent : " + fichier, fichier);
            Fichiers.Add(fichier);
        }

        /// <summary>Liaison directe à la plateforme (son dossier de dépôt, voir EPOPClientConfiguration).</summary>
        public void Connect(string url, string user, string password, bool useProxy, string proxyHost, int proxyPort, bool useProxyAuth, string proxyUser, string proxyPassword)
        {
            Transmitter = new Transmitter();
        }

        /// <summary>Liaison par un serveur e-POP (le même dossier de dépôt).</summary>
        public void Connect(string epopServerIP, int epopServerPort, string user, string password, bool encrypt)
        {
            Transmitter = new Transmitter();
        }

        /// <summary>Écrit le panier (une seule archive, déjà zippée) dans le dossier : BasketPath + ".pop.zip".</summary>
        public void Export(string dossier)
        {
            BasketPath = Path.Combine(dossier, "panier_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff"));
            File.Copy(Fichiers[0], BasketPath + ".pop.zip", true);
        }
        #endregion
    }
}
