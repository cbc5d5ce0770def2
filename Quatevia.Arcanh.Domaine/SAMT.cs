using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    /// <summary>
    /// Section médico-technique (SAMT)
    /// </summary>
    public class SAMT : SABase
    {
        #region Enumérations
        public enum EnumTypeSAMT { NonConcerne = 0, Ambulatoire = 1, NonAmbulatoire = 2 }
        public enum EnumModeSAMT { Interne = 1, SousTraitance = 2, Groupement = 3 }
        #endregion

        #region Accesseurs
        private EnumTypeSAMT _typeSAMT = EnumTypeSAMT.NonConcerne;
        private EnumModeSAMT _modeSAMT = EnumModeSAMT.Interne;
        private string _natureUO = string.Empty;

        public EnumTypeSAMT TypeSAMT
        {
            get { return _typeSAMT; }
            set { _typeSAMT = value; }
        }
        public EnumModeSAMT ModeSAMT
        {
            get { return _modeSAMT; }
            set { _modeSAMT = value; }
        }
        /// <summary>
        /// Nature de l'unité d'oeuvre (colonne nature_uo)
        /// </summary>
        public string NatureUO
        {
            get { return _natureUO; }
            set { _natureUO = value; }
        }
        /// <summary>
        /// Libellé du mode, tel qu'il est écrit dans le classeur
        /// </summary>
        public string ModeSAMT_Affichage
        {
            get { return _modeSAMT == EnumModeSAMT.Interne ? "Interne" : (_modeSAMT == EnumModeSAMT.SousTraitance ? "Sous Traitance" : "Groupements"); }
        }
        /// <summary>
        /// Dialyse : racine commençant par 9331 ; radiothérapie : racine commençant par 9332
        /// (codes de la liste officielle liste_SAMT).
        /// </summary>
        public bool EstSAMT_DialsyeOURadioT
        {
            get { return RacineSA.StartsWith("9331") || RacineSA.StartsWith("9332"); }
        }
        /// <summary>
        /// SMUR : racine commençant par 9328 (code retenu dans la liste officielle liste_SAMT).
        /// </summary>
        public bool EstSAMT_SMUR
        {
            get { return RacineSA.StartsWith("9328"); }
        }
        #endregion

        #region Constructeurs
        public SAMT()
        {
            TypeSA = enumTypeSA.SAMT;
        }
        #endregion
    }
}
