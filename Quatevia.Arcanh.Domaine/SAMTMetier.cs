using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    /// <summary>
    /// SAMT Métier de rééducation réadaptation
    /// </summary>
    public class SAMTMetier : SABase
    {
        public SAMTMetier()
        {
            TypeSA = enumTypeSA.MET;
        }
    }
}
