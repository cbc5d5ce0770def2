/*
 * Holds the identification of one establishment: Finess, company name, year, public status,
 * structure type, workbook version, analytic tree, and nullable activity and survey flags. The
 * year is copied from Etat.Annee when the object is built, while TypeLogiciel and ListeChampEnc
 * read the shared Etat state rather than this instance's fields. ChampsObligatoiresSaisis combines
 * Finess, name and activity flags into one completeness test.
 */
#region Using System
using System.Collections.Generic;
#endregion

namespace Quatevia.ArcanhBase.Domaine
{
    /// <summary>
    /// Définit les caractéristiques de l'établissement 
    /// </summary>
    public class EtablissementBase
    {
        #region attributs privés
        /// <summary>
        /// Id starts at -1, Finess and name at empty, the public flag at true; _versionClasseur
        /// starts null.
        /// </summary>
        private long _id = -1;
        private string _finess = string.Empty;
        private string _raisonSociale = string.Empty;
        private Etat.EnumTypeLogicel _typeLogiciel;
        private int _annee;
        private bool _etablissementPublic = true;
        private EnumTypeStructure _typeStructure;
        private string _versionClasseur;
        private EnumArbreAnal _arbreAnalytique;

        /// <summary>
        /// Nullable flags start null, which every test in this class treats like false.
        /// </summary>
        private bool? _sanitaireMCO;
        private bool? _sanitaireSSR;
        private bool? _sanitaireHAD;
        private bool? _sanitairePSY;

        private bool? _encMCO;
        private bool? _encSSR;
        private bool? _encHAD;
        private bool? _participationEnc;
        private bool? _enquetePsy;
        #endregion

        #region constructeur
        public EtablissementBase()
        {
            // Snapshot of Etat.Annee at construction; later changes to Etat.Annee reach this
            // object only if Annee is set again.
            _annee = Etat.Annee;
        }
        #endregion

        #region accesseurs publiques
        /// <summary>
        /// Every get returns Etat.TypeLogicel; the setter copies Etat.TypeLogicel into
        /// _typeLogiciel whatever value is passed.
        /// </summary>
        public Etat.EnumTypeLogicel TypeLogiciel
        {
            get { return Etat.TypeLogicel; }
            set { _typeLogiciel = Etat.TypeLogicel; }
        }
        /// <summary>
        /// Autonome starts at 1, so a new object's _typeStructure holds 0, which matches no named
        /// member.
        /// </summary>
        public enum EnumTypeStructure { Autonome = 1, Rattache = 2 };
        /// <summary>
        /// AA is 0, so a new object's ArbreAnalytique is AA.
        /// </summary>
        public enum EnumArbreAnal { AA = 0, NA = 1 };

        #region Valeur obtenues par macro de bascule
        public long Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Finess
        {
            get { return _finess; }
            set { _finess = value; }
        }
        public string RaisonSociale
        {
            get { return _raisonSociale; }
            set { _raisonSociale = value; }
        }
        public int Annee
        {
            get { return _annee; }
            set { _annee = value; }
        }
        public bool EtablissementPublic
        {
            get { return _etablissementPublic; }
            set { _etablissementPublic = value; }
        }
        public EnumTypeStructure TypeStructure
        {
            get { return _typeStructure; }
            set { _typeStructure = value; }
        }
        public string VersionClasseur
        {
            get { return _versionClasseur; }
            set { _versionClasseur = value; }
        }
        public EnumArbreAnal ArbreAnalytique
        {
            get { return _arbreAnalytique; }
            set { _arbreAnalytique = value; }
        }
        public bool? SanitaireMCO
        {
            get { return _sanitaireMCO; }
            set { _sanitaireMCO = value; }
        }
        public bool? SanitaireSSR
        {
            get { return _sanitaireSSR; }
            set { _sanitaireSSR = value; }
        }
        public bool? SanitaireHAD
        {
            get { return _sanitaireHAD; }
            set { _sanitaireHAD = value; }
        }
        public bool? SanitairePSY
        {
            get { return _sanitairePSY; }
            set { _sanitairePSY = value; }
        }
        public bool? EncMCO
        {
            get { return _encMCO; }
            set { _encMCO = value; }
        }
        public bool? EncSSR
        {
            get { return _encSSR; }
            set { _encSSR = value; }
        }
        public bool? EncHAD
        {
            get { return _encHAD; }
            set { _encHAD = value; }
        }
        /// <summary>
        /// Builds a new list on each read from Etat.Etablissement, not from this instance, adding
        /// MCO, SSR and HAD in that order for each flag that is true; an empty list means none is.
        /// Example: EncMCO true, EncSSR null, EncHAD true gives MCO, HAD.
        /// </summary>
        public List<string> ListeChampEnc
        {
            get
            {
                List<string> lstChpEnc = new List<string>();
                if (Etat.Etablissement.EncMCO == true)
                { lstChpEnc.Add("MCO"); }
                if (Etat.Etablissement.EncSSR == true)
                { lstChpEnc.Add("SSR"); }
                if (Etat.Etablissement.EncHAD == true)
                { lstChpEnc.Add("HAD"); }
                return lstChpEnc;
            }
        }
        public bool? ParticipationEnc
        {
            get { return _participationEnc; }
            set { _participationEnc = value; }
        }
        public bool? EnquetePsy
        {
            get { return _enquetePsy; }
            set { _enquetePsy = value; }
        }
        /// <summary>
        /// Identification complète, comme l'écran Identification l'exige : Finess, raison sociale et au moins une activité sanitaire
        /// </summary>
        public bool ChampsObligatoiresSaisis
        {
            // Null activity flags count as unticked: Finess and name filled with only SanitairePSY
            // true gives true, while all four flags null gives false.
            get { return !string.IsNullOrEmpty(_finess) && !string.IsNullOrEmpty(_raisonSociale) && (_sanitaireMCO == true || _sanitaireSSR == true || _sanitaireHAD == true || _sanitairePSY == true); }
        }
        #endregion
        #endregion

    }
}
