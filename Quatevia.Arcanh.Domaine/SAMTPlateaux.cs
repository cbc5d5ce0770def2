using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    /// <summary>
    /// SAMT Plateau technique SSR (code complet, sans suffixe)
    /// </summary>
    public class SAMTPlateaux : SABase
    {
        /// <summary>
        /// Balnéothérapie : code commençant par 932711 (code retenu dans la liste officielle liste_SAMT_PRR).
        /// </summary>
        public bool EstSABalneo
        {
            get { return CodeSASaisi.StartsWith("932711"); }
        }

        public SAMTPlateaux()
        {
            TypeSA = enumTypeSA.SAMT_PRR;
        }
    }
}
