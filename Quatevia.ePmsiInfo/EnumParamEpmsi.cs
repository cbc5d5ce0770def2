namespace Quatevia.ePmsiInfo
{
    /// <summary>
    /// Members are appended to the URL by name, so renaming one changes the value sent to the
    /// server.
    /// </summary>
    namespace EnumParamEpmsi
    {
        /// <summary>
        /// Enumérateur du champ d'interrogation du serveur ePmsi
        /// </summary>
        public enum ChampPMSI
        {
            /// <summary>
            /// NON_DEFINI is refused by the GetInfoPMSI constructor.
            /// </summary>
            NON_DEFINI=0,
            mco=1,
            ssr=2,
            psy=3,
            had=4,
            TOUT=5// Tous les champs (liste des versions du logiciel)
        }

        /// <summary>
        /// Enumérateur du statut de l'établissement demandeurs
        /// </summary>
        public enum StatutEtab
        {
            /// <summary>
            /// NON_DEFINI is refused by the GetInfoPMSI constructor.
            /// </summary>
            NON_DEFINI = 0,
            dgf =1,
            oqn=2,
            Indifferent=3// Tous statuts (liste des versions du logiciel)
        }

        /// <summary>
        /// Enumérateur du type de fichier pour interrogation serveur e_pmsi
        /// </summary>
        public enum TypeFichier
        {
            /// <summary>
            /// ver is 0, the default, so a parameter set that never sets TypeFichier requests
            /// "ver".
            /// </summary>
            ver = 0,// Ver fichier PSY CH_et_UM_MCO ou moniteur SSR 
            rafael_ver =1// Ver fichier ForInfo_MCO
        }


    }
}
