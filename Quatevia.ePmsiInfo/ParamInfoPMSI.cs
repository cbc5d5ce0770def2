namespace Quatevia.ePmsiInfo
{
    /// <summary>
    /// Structure des paramètres fonctionnels de GetInfoPMSI (contrôlés par son constructeur)
    /// </summary>
    public struct ParamInfoPMSI
    {
        /// <summary>
        /// Adresse du serveur e-pmsi, "?" compris (ex. CstEPmsiInfo.paramUrl.adressPROD)
        /// </summary>
        public string UrlAdressEpmsi;
        /// <summary>
        /// N° FINESS de l'établissement
        /// </summary>
        public string Finess;
        /// <summary>
        /// Année de connexion à l'e-pmsi
        /// </summary>
        public int Annee;
        /// <summary>
        /// Période demandée
        /// </summary>
        public int Periode;
        /// <summary>
        /// Champ du PMSI (mco, ssr, psy, had)
        /// </summary>
        public EnumParamEpmsi.ChampPMSI ChampDuPMSI;
        /// <summary>
        /// Statut de l'établissement (dgf, oqn)
        /// </summary>
        public EnumParamEpmsi.StatutEtab StatutEtablissement;
        /// <summary>
        /// Type du fichier demandé
        /// </summary>
        public EnumParamEpmsi.TypeFichier TypeFichier;
    }
}
