/*
 * Mutable record pairing, for one establishment, a structure code, label and type on the AA side
 * with a code, suffix and label on the NA side. Strings start empty rather than null, and
 * CorrespAuto is nullable so it can stay unset besides true or false.
 */
namespace Quatevia.ArcanhBase.Domaine
{
    public class CorrespAANA
    {
        private long _idEtab;

        public long IdEtab
        {
            get { return _idEtab; }
            set { _idEtab = value; }
        }
        private string _codeSA_AA="";

        public string CodeSA_AA
        {
            get { return _codeSA_AA; }
            set { _codeSA_AA = value; }
        }
        private string _LibelleSA_AA="";

        public string LibelleSA_AA
        {
            get { return _LibelleSA_AA; }
            set { _LibelleSA_AA = value; }
        }
        /// <summary>
        /// Defaults to enumTypeSA.NULL, the member with value 0.
        /// </summary>
        private SABase.enumTypeSA _typeSA_AA;

        public SABase.enumTypeSA TypeSA_AA
        {
            get { return _typeSA_AA; }
            set { _typeSA_AA = value; }
        }

        private string _codeSA_NA="";

        public string CodeSA_NA
        {
            get { return _codeSA_NA; }
            set { _codeSA_NA = value; }
        }
        private string _suffixeSA_NA ="";

        public string SuffixeSA_NA
        {
            get { return _suffixeSA_NA; }
            set { _suffixeSA_NA = value; }
        }
        private string _LibelleSA_NA="";

        public string LibelleSA_NA
        {
            get { return _LibelleSA_NA; }
            set { _LibelleSA_NA = value; }
        }

        private bool? _correspAuto;

        public bool? CorrespAuto
        {
            get { return _correspAuto; }
            set { _correspAuto = value; }
        }
    }
}
