// Stand-in : remplace EPOPClientConfiguration de la bibliothèque Quatevia.ePOP3 (client de la plateforme e-PMSI),
// qu'on ne peut pas se procurer. La plateforme est ici un dossier de dépôt local, nommé dans le fichier
// ePOP3.config du répertoire de l'application : lignes « Clé=Valeur » (# : commentaire), clé DropBox obligatoire
// pour transmettre ; les autres clés portent le nom d'une propriété ci-dessous.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Quatevia.ePOP3
{
    public class EPOPClientConfiguration
    {
        internal const string FICHIER_CONFIGURATION = "ePOP3.config";

        #region Propriétés
        /// <summary>Adresse de la plateforme ; "" : production. Elle choisit le sous-dossier d'environnement du dépôt.</summary>
        public string EpmsiURL { get; set; } = "";
        public bool DirectConnect { get; private set; } = true;
        public string EpmsiUser { get; private set; } = "";
        public string EpmsiPassword { get; private set; } = "";
        public bool UseProxy { get; private set; }
        public string ProxyHost { get; private set; } = "";
        public int ProxyPort { get; private set; }
        public bool UseProxyAutentification { get; private set; }
        public string ProxyUser { get; private set; } = "";
        public string ProxyPassword { get; private set; } = "";
        public string EpopServerIP { get; private set; } = "";
        public int EpopServerPort { get; private set; }
        public bool EncryptTransmission { get; private set; }
        /// <summary>Dossier de dépôt qui tient lieu de plateforme.</summary>
        internal string DropBox { get; private set; } = "";
        #endregion

        #region Méthodes
        /// <summary>Lit ePOP3.config (répertoire de l'application) ; sans fichier, les valeurs par défaut restent.</summary>
        public void LoadFromFile()
        {
            string fichier = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FICHIER_CONFIGURATION);
            if (!File.Exists(fichier)) return;
            foreach (string ligne in File.ReadAllLines(fichier))
            {
                int i = ligne.IndexOf('=');
                if (i < 0 || ligne.TrimStart().StartsWith("#")) continue;
                PropertyInfo p = GetType().GetProperty(ligne.Substring(0, i).Trim(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
                if (p == null) throw new FormatException("Clé inconnue dans " + fichier + " : " + ligne);
                p.SetValue(this, Convert.ChangeType(ligne.Substring(i + 1).Trim(), p.PropertyType, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Dossier de l'environnement visé : DropBox\PROD pour une adresse vide, sinon DropBox\ + premier mot de l'hôte (DEVEL, VALID…).</summary>
        internal string DossierEnvironnement()
        {
            VerifierDepot();
            string env = EpmsiURL == "" ? "PROD" : new Uri(EpmsiURL).Host.Split('.')[0].ToUpperInvariant();
            return Directory.CreateDirectory(Path.Combine(DropBox, env)).FullName;
        }

        /// <summary>Lève une exception si le dossier de dépôt (la plateforme) manque.</summary>
        internal void VerifierDepot()
        {
            if (string.IsNullOrEmpty(DropBox) || !Directory.Exists(DropBox))
                throw new DirectoryNotFoundException("Plateforme injoignable : dossier de dépôt absent (" + DropBox + "), voir " + FICHIER_CONFIGURATION);
        }

        /// <summary>Nom d'un fichier : le texte après le dernier / ou \ du chemin.</summary>
        internal static string NomFichier(string chemin)
        {
            return chemin.Substring(chemin.LastIndexOfAny(new[] { '/', '\\' }) + 1);
        }
        #endregion
    }
}
