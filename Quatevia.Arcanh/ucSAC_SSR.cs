using Quatevia.Arcanh.Service;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Ergonomie de gestion des sections d'hospitalisation SSR : grille des sections standard sur le service SAC_SSRSrv
    /// </summary>
    public class ucSAC_SSR : ucSA_Std
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Constructeur (appelé par le menu)
        /// </summary>
        public ucSAC_SSR()
            : base(new SAC_SSRSrv())
        {
        }
        #endregion
    }
}
