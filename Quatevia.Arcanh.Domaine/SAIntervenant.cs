using Quatevia.ArcanhBase.Domaine;

namespace Quatevia.Arcanh.Domaine
{
    /// <summary>
    /// SA Intervenant HAD
    /// </summary>
    public class SAIntervenant : SABase
    {
        private int? _typeIntervenant;
        private int? _suiviSejour;

        /// <summary>
        /// 1 personnel salarié, 2 personnel extérieur hors intérim, 3 personnel intérimaire
        /// </summary>
        public int? TypeIntervenant
        {
            get { return _typeIntervenant; }
            set { _typeIntervenant = value; }
        }
        /// <summary>
        /// 1 suivi des minutes, 2 suivi des montants
        /// </summary>
        public int? SuiviSejour
        {
            get { return _suiviSejour; }
            set { _suiviSejour = value; }
        }

        public SAIntervenant()
        {
            TypeSA = enumTypeSA.INTERVENANT;
        }
    }
}
