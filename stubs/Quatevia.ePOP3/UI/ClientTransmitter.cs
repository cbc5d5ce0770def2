// Stand-in : remplace ClientTransmitter de la bibliothèque Quatevia.ePOP3 (envoi d'un panier à la plateforme e-PMSI),
// qu'on ne peut pas se procurer. Le dépôt est une copie dans <DropBox>\<environnement>\ (voir EPOPClientConfiguration).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Quatevia.ePOP3.Network;

namespace Quatevia.ePOP3.UI
{
    public static class ClientTransmitter
    {
        /// <summary>Dépose les fichiers du panier ; vrai seulement si chaque copie est arrivée intacte.</summary>
        public static bool TransmitBasket(Basket basket, EPOPClientConfiguration configuration)
        {
            NetworkEventLog journal = basket.EventLog;
            try
            {
                string dossier = configuration.DossierEnvironnement();
                journal?.Ecrire("Transmission vers " + dossier);
                foreach (string f in basket.Fichiers)
                {
                    string cible = Path.Combine(dossier, EPOPClientConfiguration.NomFichier(f));
                    File.Copy(f, cible, true);
                    if (!Empreinte(f).SequenceEqual(Empreinte(cible)))
                    {
                        journal?.Ecrire("Échec : la copie déposée diffère de " + f);
                        return false;
                    }
                    journal?.Ecrire("Déposé : " + cible);
                }
                journal?.Ecrire(basket.Fichiers.Count > 0 ? "Transmission terminée" : "Panier vide : rien n'a été transmis");
                return basket.Fichiers.Count > 0;
            }
            catch (Exception ex)
            {
                journal?.Ecrire("Échec de la transmission : " + ex.Message);
                return false;
            }
        }

        private static byte[] Empreinte(string fichier)
        {
            using (SHA256 sha = SHA256.Create())
            using (FileStream fs = File.OpenRead(fichier))
                return sha.ComputeHash(fs);
        }
    }
}
