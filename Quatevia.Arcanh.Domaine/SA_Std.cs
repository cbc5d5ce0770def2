/*
 * Builds an SABase with three empty strings, then marks TypeSA as TypeSA_Std.
 */
using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    public class SA_Std : SABase
    {
        public SA_Std() : base("", "", "")
        {
            TypeSA = enumTypeSA.TypeSA_Std;
        }
    }
}
