/*
 * Models an administrative structure: its type, owning establishment and label ids, a code built
 * from a root and a suffix, an official label and an optionally entered label. The entered label
 * falls back to the official one, and the display properties combine code, type and label into one
 * text. CalculerTypeSA turns a type name back into enumTypeSA for the nine types it checks.
 */
#region Using
using Quatevia.ArcanhBase.Common;
#endregion

namespace Quatevia.ArcanhBase.Domaine
{
    /// <summary>
    /// Classe de type Structure administrative de niveau MCO (SAC, ...)
    /// Peut être aussi utilisé en SSR, HAD, ... 
    /// </summary>
    public class SABase : ISABase
    {
        #region énumérations
        /// <summary>
        /// NULL, value 0, is the default of TypeSA on a new object and the fallback of
        /// CalculerTypeSA.
        /// </summary>
        public enum enumTypeSA
        {
            NULL = 0,
            SAC = 1,
            SAMT = 2,
            SAMX = 3,
            MET   = 4,
            PRR   = 5,
            INTERVENANT   = 6,
            ACTSPE_MCO = 7,
            ACTSPE_SSR = 8,
            ACTSPE_PSY = 9,
            AUCUN = 10,
            SAC_SSR = 11,
            SAMT_PRR = 12,
            SAC_PSY = 13,
            SAMBU_PSY = 14,
            Transport = 15
        }
        #endregion

        #region Membres
        private enumTypeSA _TypeSA;
        #endregion

        #region Accesseurs
        public enumTypeSA TypeSA
        {
            get { return _TypeSA; }
            set { _TypeSA = value; }
        }
        /// <summary>
        /// Exact, case-sensitive comparison with the member names SAC through ACTSPE_PSY: "SAC"
        /// gives SAC, while "sac", null, "SAC_SSR", "AUCUN", "Transport" and any other text give
        /// NULL.
        /// </summary>
        public static enumTypeSA CalculerTypeSA(string typSa)
        {
            if (typSa == enumTypeSA.SAC.ToString())
                return enumTypeSA.SAC;
            if (typSa == enumTypeSA.SAMT.ToString())
                return enumTypeSA.SAMT;
            if (typSa == enumTypeSA.SAMX.ToString())
                return enumTypeSA.SAMX;
            if (typSa == enumTypeSA.MET.ToString())
                return enumTypeSA.MET;
            if (typSa == enumTypeSA.PRR.ToString())
                return enumTypeSA.PRR;
            if (typSa == enumTypeSA.INTERVENANT.ToString())
                return enumTypeSA.INTERVENANT;
            if (typSa == enumTypeSA.ACTSPE_MCO.ToString())
                return enumTypeSA.ACTSPE_MCO;
            if (typSa == enumTypeSA.ACTSPE_SSR.ToString())
                return enumTypeSA.ACTSPE_SSR;
            if (typSa == enumTypeSA.ACTSPE_PSY.ToString())
                return enumTypeSA.ACTSPE_PSY;
            return enumTypeSA.NULL;
        }
        /// <summary>
        /// Ids start at -1 and text fields at empty; _libOfficiel starts null.
        /// </summary>
        private long _id = -1;
        private long _idEtab = -1;
        private long _idLibelle = -1;

        private string _racine = string.Empty;
        private string _libLong = string.Empty;
        private string _suffixeSA = string.Empty;
        private string _libelleSaisi = string.Empty;

        private LibelleOfficiel _libOfficiel;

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
        public long IdLibelle
        {
            get { return _idLibelle; }
            set { _idLibelle = value; }
        }
        /// <summary>
        /// Nom ou racine de la structure administrative
        /// </summary>
        public string RacineSA
        {
            get { return _racine; }
            set { _racine = value; }
        }

        /// <summary>
        /// Reads LibOfficiel.Libelle directly, so LibOfficiel must be set before this is read,
        /// otherwise a NullReferenceException is thrown.
        /// </summary>
        public string LibelleLong
        {
            get
            {
                return _libOfficiel.Libelle;
            }
        }

        public LibelleOfficiel LibOfficiel
        {
            get { return _libOfficiel;}
            set { _libOfficiel = value;}
        }
        /// <summary>
        /// Root followed by suffix with no separator: root "4010" and suffix "2" give "40102".
        /// </summary>
        public string CodeSASaisi
        {
            get
            {
                return _racine + _suffixeSA;
            }

        }
        public string SuffixeSaisi
        {
            get { return _suffixeSA; }
            set { _suffixeSA = value; }
        }
        /// <summary>
        /// An entered label that is not empty wins; otherwise the official label is returned, cut
        /// to its first 150 characters, or empty text when there is none. Only the empty string
        /// triggers the fallback, so an entered null is returned as null.
        /// </summary>
        public string LibelleSaisi
        {
            get
            {
                if (_libelleSaisi != string.Empty)
                {
                    return _libelleSaisi;
                }
                else
                {
                    if (_libOfficiel != null)
                    {
                        if (_libOfficiel.Libelle.Length > 150)
                        {
                            return _libOfficiel.Libelle.Substring(0, 150);
                        }
                        else
                        {
                            return _libOfficiel.Libelle;
                        }
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            set { _libelleSaisi = value; }
        }

        /// <summary>
        /// Adds the type in parentheses unless it is NULL and the label after a dash unless it is
        /// empty: "40102 (SAC) - label", or just "40102" with type NULL and no label.
        /// </summary>
        public string CodeSA_Type_Affichage
        {
            get
            {
                string codeSa = CodeSASaisi;
                if (this.TypeSA != enumTypeSA.NULL)
                {
                    codeSa = codeSa + " (" + this.TypeSA.ToString() + ")";
                }
                if (!string.IsNullOrEmpty(this.LibelleSaisi))
                {
                    codeSa = codeSa + " - " + this.LibelleSaisi;
                }
                return codeSa;
            }
        }

        /// <summary>
        /// Unlike CodeSA_Type_Affichage, always adds the type, so an untyped structure shows as
        /// "40102 (NULL)".
        /// </summary>
        public override string ToString()
        {
            return CodeSASaisi + " (" + this.TypeSA.ToString() + ")";
        }

        private string _codeSACorrespNA = string.Empty;

        public string CodeSACorrespNA
        {
            get { return _codeSACorrespNA; }
            set { _codeSACorrespNA = value; }
        }

        #endregion

        #region Constructeurs
        public SABase() { }
        /// <summary>
        /// Constructeur pour SABase
        /// </summary>
        /// <param name="racine">Racine de la structure administrative</param>
        /// <param name="suffixe">Suffixe de la structure administrative</param>
        /// <param name="libelle">Libellé de la structure administrative</param>
        public SABase(string racine, string suffixe, string libelle)
        {
            _racine = racine;
            _suffixeSA = suffixe;
            // Goes through the property setter, which stores the text as entered; an empty libelle
            // leaves the official label as the fallback.
            LibelleSaisi  = libelle;
        }
        #endregion
    }
}
