/*
 * Section domain type whose constructor sets TypeSA to SAC_SSR, so services can tell it apart.
 */
using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    /// <summary>
    /// Section d'hospitalisation SSR
    /// </summary>
    public class SAC_SSR : SABase
    {
        public SAC_SSR()
        {
            TypeSA = enumTypeSA.SAC_SSR;
        }
    }
}
