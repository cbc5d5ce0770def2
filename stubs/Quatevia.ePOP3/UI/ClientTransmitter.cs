// Stand-in : remplace ClientTransmitter de la bibliothèque Quatevia.ePOP3 (envoi d'un panier à la plateforme e-PMSI),
// qu'on ne peut pas se procurer. Le dépôt est une copie dans <DropBox>\<environnement>\ (voir EPOPClientConfiguration).
using System;
using System.IO;
using Quatevia.ePOP3.Network;

namespace Quatevia.ePOP3.UI
{
    public static class ClientTransmitter
    {
        /// <summary>Dépose les fichiers du panier ; faux si la plateforme (le dossier de dépôt) ou une copie fait défaut.</summary>
        public static bool TransmitBasket(Basket basket, EPOPClientConfiguration configuration)
        {
            NetworkEventLog journal = basket.EventLog;
            try
            {
                string dossier = configuration.DossierEnvironnement();
                journal.Ecrire("Transmission vers " + dossier);
                foreach (string f in basket.Fichiers)
                {
                    string cible = Path.Combine(dossier, EPOPClientConfiguration.NomFichier(f));
                    File.Copy(f, cible, true);
                    journal.Ecrire("Déposé : " + cible);
                }
                journal.Ecrire("Transmission terminée");
                return true;
            }
            catch (Exception ex)
            {
                journal.Ecrire("Échec de la transmission : " + ex.Message);
                return false;
            }
        }
    }
}
