/*
 * Mutable record for one report: number, file id, description, footer and its data as a DataTable.
 */
using System.Data;

namespace Quatevia.ArcanhBase.Domaine
{
    public class Rapport
    {
        #region constructeur
        public Rapport(){}
        #endregion

        #region attributs privés
        /// <summary>
        /// All fields start at their defaults: null strings and table, and 0 for IdFichier.
        /// </summary>
        private string _NumRapport;
        private int _idFichier;
        private string _description;
        private string _piedDePage;
        private DataTable _data;
        #endregion

        #region accesseurs publiques
        public string NumRapport
        {
            get { return _NumRapport; }
            set { _NumRapport = value; }
        }
        public int IdFichier
        {
            get { return _idFichier; }
            set { _idFichier = value; }
        }
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
        public string PiedDePage
        {
            get { return _piedDePage; }
            set { _piedDePage = value; }
        }
        /// <summary>
        /// Get and set pass the DataTable reference through, so changes made through one holder are
        /// seen by the other.
        /// </summary>
        public DataTable DonneesRapport
        {
            get { return _data; }
            set { _data = value; }
        }
        #endregion
    }
}
