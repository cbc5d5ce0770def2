using Quatevia.Arcanh.Service;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Ergonomie de gestion des sections d'hospitalisation PSY : grille des sections standard sur le service SAC_PSYSrv
    /// </summary>
    public class ucSAC_PSY : ucSA_Std
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Constructeur (appelé par le menu)
        /// </summary>
        public ucSAC_PSY()
            : base(new SAC_PSYSrv())
        {
        }
        #endregion
    }
}
