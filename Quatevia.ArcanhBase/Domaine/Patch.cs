/*
 * Mutable record for one patch: id, version, name, application date, done flag and description,
 * with DateAffich giving the date as text for display.
 */
using System;

namespace Quatevia.ArcanhBase.Domaine
{
    /// <summary>
    /// Nom du patch, numéro de version, date d'application
    /// </summary>
    public class Patch
    {
        #region attributs privés
        /// <summary>
        /// ID starts at -1 and the date at DateTime's default, DateTime.MinValue, until set.
        /// </summary>
        private long _iD = -1L;
        private string _version;
        private string _nomPatch;
        private DateTime _date;
        private bool _fait;
        /// <summary>
        /// Description
        /// </summary>
        private string _description;
        #endregion

        #region accesseurs publiques
        public long ID
        {
            get { return _iD; }
            set { _iD = value; }
        }
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
        public string NomPatch
        {
            get { return _nomPatch; }
            set { _nomPatch = value; }
        }
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }
        /// <summary>
        /// Formatted with ToShortDateString, so the text follows the current culture; an unset date
        /// shows as the short form of DateTime.MinValue.
        /// </summary>
        public string DateAffich
        {
            get { return _date.ToShortDateString(); }
        }
        public bool Fait
        {
            get { return _fait; }
            set { _fait = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        #endregion
    }
}
