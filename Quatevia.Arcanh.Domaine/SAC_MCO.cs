using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    /// <summary>
    /// Section d'hospitalisation MCO (SAC) et son type d'hospitalisation
    /// </summary>
    public class SAC_MCO : SABase
    {
        #region Enumérations
        public enum EnumTypeHospit { Complete = 1, Partielle = 2 }
        #endregion

        #region Accesseurs
        private EnumTypeHospit _typeHospit = EnumTypeHospit.Complete;

        public EnumTypeHospit TypeHospit
        {
            get { return _typeHospit; }
            set { _typeHospit = value; }
        }
        /// <summary>
        /// Libellé écrit dans le classeur (ligne type d'hospitalisation de l'onglet 1-DA)
        /// </summary>
        public string TypeHospitLibelle
        {
            get { return _typeHospit == EnumTypeHospit.Complete ? "Hospitalisation complète" : "Hospitalisation partielle"; }
        }
        #endregion

        #region Constructeurs
        public SAC_MCO()
        {
            TypeSA = enumTypeSA.SAC;
        }
        #endregion
    }
}
