namespace Quatevia.ePmsiInfo
{
    /// <summary>
    /// Contient les constantes relatives au familles "PSY" et "SSR" pour la télétransmission des signatures archives et les signatures cnam.
    /// </summary>
    public class CstEPmsiInfo
    {
        /// <summary>
        /// Classe des paramètres à passer en paramètres au serveur
        /// </summary>
        public class paramUrl
        {

            /// <summary>
            /// Base address including the "?", so finess is the first query parameter and takes no
            /// "&amp;".
            /// </summary>
            public const string adressPROD = "https://www.epmsi.quatevia.sante.fr/findFileData.do?";
            /// <summary>
            /// Paramètre "finess"
            /// </summary>
            public const string finess = "finess=";
            /// <summary>
            /// Paramètre "champ" psy ou ssr
            /// </summary>
            public const string champPmsi = "&champ=";
            /// <summary>
            /// Paramètre "statut" dgf ou oqn
            /// </summary>
            public const string statutEtab = "&statut=";
            /// <summary>
            /// Paramètre "année"
            /// </summary>
            public const string annee = "&year=";
            /// <summary>
            /// Paramètre "period"
            /// </summary>
            public const string periode = "&period=";
            /// <summary>
            /// Paramètre "TypeFichier" ver ou rafael
            /// </summary>
            public const string typeFichier = "&fileType=";
            /// <summary>
            /// Paramètre "application" : premier paramètre de la liste des versions, sans "&amp;"
            /// </summary>
            public const string application = "application=";
        }
    
    }
}
