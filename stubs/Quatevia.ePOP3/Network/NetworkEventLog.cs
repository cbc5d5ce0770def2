// Stand-in : remplace NetworkEventLog de la bibliothèque Quatevia.ePOP3 (journal d'une transmission),
// qu'on ne peut pas se procurer.
using System;
using System.IO;

namespace Quatevia.ePOP3.Network
{
    public class NetworkEventLog
    {
        private readonly string _fichier;

        public NetworkEventLog(string fichier)
        {
            _fichier = fichier;
        }

        /// <summary>Ajoute une ligne datée au journal.</summary>
        internal void Ecrire(string message)
        {
            File.AppendAllText(_fichier, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + " " + message + Environment.NewLine);
        }
    }
}
