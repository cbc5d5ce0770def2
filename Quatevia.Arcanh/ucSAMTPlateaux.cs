using Quatevia.Arcanh.Service;

namespace Quatevia.Arcanh
{
    /// <summary>
    /// Ergonomie de gestion des SAMT plateaux techniques SSR (sans suffixe) : grille des sections standard sur le service SAMTPlateauxSrv
    /// </summary>
    public class ucSAMTPlateaux : ucSA_Std
    {
        #region CONSTRUCTORS
        /// <summary>
        /// Constructeur (appelé par le menu)
        /// </summary>
        public ucSAMTPlateaux()
            : base(new SAMTPlateauxSrv())
        {
        }
        #endregion
    }
}
