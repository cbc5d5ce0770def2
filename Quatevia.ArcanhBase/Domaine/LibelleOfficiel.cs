/*
 * Mutable record for one official label: id, code, label, ENC and RTC unit natures and info texts,
 * and nullable ENC and RTC presence flags. Text fields start empty and Id at -1, and ToString
 * returns the label, so controls that display objects through ToString show it.
 */
namespace Quatevia.ArcanhBase.Domaine
{
public class LibelleOfficiel
{
        private long _id = -1L;

        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _code = string.Empty;

        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _libL = string.Empty;
        private string _libC = string.Empty;
        public string Libelle
        {
            get { return _libL; }
            set { _libL = value; }
        }
        public string LibelleCourt
        {
            get { return _libL; }
        }

        private string _natureUoENC = string.Empty;

        public string NatureUoENC
        {
            get { return _natureUoENC; }
            set { _natureUoENC = value; }
        }

        private string _natureUoRTC = string.Empty;
        public string NatureUoRTC
        {
            get { return _natureUoRTC; }
            set { _natureUoRTC = value; }
        }

        private string _infoENC = string.Empty;
        public string InfoENC
        {
            get { return _infoENC; }
            set { _infoENC = value; }
        }
        private string _infoRTC = string.Empty;
        public string InfoRTC
        {
            get { return _infoRTC; }
            set { _infoRTC = value; }
        }
        /// <summary>
        /// Both presence flags start null, a third state besides true and false.
        /// </summary>
        private bool? _presentRTC = null;
        public bool? PresentRTC
        {
            get { return _presentRTC; }
            set { _presentRTC = value; }
        }
        private bool? _presentENC = null;
        public bool? PresentENC
        {
            get { return _presentENC; }
            set { _presentENC = value; }
        }
        /// <summary>
        /// Returns the field behind Libelle, so assigning null to Libelle makes this return null.
        /// </summary>
        public override string ToString()
        {
            return _libL;
        }
    
}
}
