/*
 * Holds one record linked to an establishment id, with an id pair and five enum selections, each
 * exposed through a plain get/set property that does no checking. Nothing here loads, saves or
 * validates the values, so callers set the fields directly and read them back unchanged.
 */
namespace Quatevia.Arcanh.Domaine
{
    public class LGG_RTC
    {
        /// <summary>
        /// -1 marks an id that has not been assigned yet; the setter accepts any value, including
        /// -1 again.
        /// </summary>
        private long _id = -1;
        private long _idEtab = -1;

        #region Enumérations
        public enum EnumRest
        {
            Rest,
            AutreRest
        }
        /// <summary>
        /// Rest is the enum's 0 value, so a new instance starts with Rest; ServiceAdmin and
        /// ServiceHospit likewise start as Admin and Hospit.
        /// </summary>
        private EnumRest _rest;

        public enum EnumTypeRest
        {
            /// <summary>
            /// Numbering starts at 1, so a fresh instance's TypeRest holds 0, which matches no
            /// named member until it is set; TypeBlanc behaves the same.
            /// </summary>
            TotalInterne = 1,
            TotalSousTrait,
            PartielSousTrait
        }
        private EnumTypeRest _typeRest;

        public enum EnumTypeBlanc
        {
            BlancTotalInterne = 1,
            BlancTotalSousTrait,
            BlancPartielSousTrait
        }
        private EnumTypeBlanc _typeBlanc;

        public enum EnumServiceAdmin
        {
            Admin,
            Direction
        }
        private EnumServiceAdmin _serviceAdmin;

        public enum EnumServiceHospit
        {
            Hospit,
            HospitGarage
        }
        private EnumServiceHospit _serviceHospit; 
        #endregion

        public LGG_RTC()
        {
        }

        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public long IdEtab
        {
            get { return _idEtab; }
            set { _idEtab = value; }
        }
        public EnumRest Rest
        {
            get { return _rest; }
            set { _rest = value; }
        }
        public EnumTypeRest TypeRest
        {
            get { return _typeRest; }
            set { _typeRest = value; }
        }
        public EnumTypeBlanc TypeBlanc
        {
            get { return _typeBlanc; }
            set { _typeBlanc = value; }
        }
        public EnumServiceAdmin ServiceAdmin
        {
            get { return _serviceAdmin; }
            set { _serviceAdmin = value; }
        }
        public EnumServiceHospit ServiceHospit
        {
            get { return _serviceHospit; }
            set { _serviceHospit = value; }
        }
    } // end class
} // end namespace
