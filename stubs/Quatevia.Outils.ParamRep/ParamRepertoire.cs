// Stand-in : remplace ParamRepertoire de la bibliothèque Quatevia.Outils.ParamRep, qu'on ne peut pas se procurer.
// Garde le répertoire racine de travail dans les paramètres utilisateur (Properties.Settings) ; seuls les membres appelés sont écrits.
using Quatevia.Outils.ParamRep.Properties;

namespace Quatevia.Outils.ParamRep
{
    public class ParamRepertoire
    {
        #region Déclarations
        /// <summary>Méthode rappelée après l'enregistrement d'un nouveau répertoire (frmParam).</summary>
        public delegate void DelegEnregistrer();

        private static string _repertoireDefaut = "";
        #endregion

        #region Constructeurs
        public ParamRepertoire()
        {
        }

        /// <summary>Mémorise le répertoire par défaut et le fichier (relatif) dont la présence signale un répertoire de données.</summary>
        /// <param name="repertoireDefaut">répertoire de travail par défaut</param>
        /// <param name="fichierVerif">chemin relatif de la base</param>
        /// <param name="complement">non employé (toujours vide)</param>
        public ParamRepertoire(string repertoireDefaut, string fichierVerif, string complement)
        {
            _repertoireDefaut = repertoireDefaut ?? "";
            FichierVerifPresence = fichierVerif;
        }
        #endregion

        #region Propriétés
        /// <summary>Chemin relatif d'un fichier attendu dans un répertoire de données (la base).</summary>
        public static string FichierVerifPresence { get; set; }

        public static DelegEnregistrer MethodeDelegEnregistrer { get; set; }

        /// <summary>Répertoire de travail enregistré, ou le répertoire par défaut si aucun ne l'est.</summary>
        public string RepertoireTravail
        {
            get { return string.IsNullOrEmpty(Settings.Default.RepertoireTravail) ? _repertoireDefaut : Settings.Default.RepertoireTravail; }
        }
        #endregion

        #region Méthodes
        /// <summary>Enregistre le répertoire de travail dans les paramètres utilisateur.</summary>
        /// <param name="repertoire">répertoire racine de travail</param>
        /// <param name="complement1">non employé (toujours vide)</param>
        /// <param name="complement2">non employé (toujours vide)</param>
        public static void SaveParamRepertoire(string repertoire, string complement1, string complement2)
        {
            Settings.Default.RepertoireTravail = repertoire ?? "";
            Settings.Default.Save();
        }
        #endregion
    }
}
