/*
 * Mutable holder for one champPMSI code, exposed through IChampPMSI; nothing is validated.
 */
namespace Quatevia.ArcanhBase.Domaine
{
    public class ChampPMSI:IChampPMSI
    {
        private champPMSI _code;

        public champPMSI Code
        {
            get { return _code;}
            set { _code = value;}
        }
    }




}
