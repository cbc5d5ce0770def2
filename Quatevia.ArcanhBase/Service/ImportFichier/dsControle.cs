/*
 * A DataSet holding the result of one file check. ERREUR is a typed table whose rows expose typed
 * properties. RAPPORT is an untyped table of report headers, and each report's data is added
 * beside it as its own table. IdFichier is kept on the dataset so that each error added afterwards
 * is stamped with it.
 */
using System;
using System.Data;

namespace Quatevia.ArcanhBase.Service.ImportFichier
{
    /// <summary>
    /// Résultat du contrôle d'un fichier importé : une ligne ERREUR par incohérence trouvée, et les
    /// rapports ajoutés (table RAPPORT, données de chaque rapport dans sa propre table).
    /// </summary>
    public partial class dsControle : DataSet
    {
        #region Membres
        private ERREURDataTable _tableERREUR;
        /// <summary>
        /// Stays 0 until set.
        /// </summary>
        private int _idFichier;
        #endregion

        #region Constructeur
        public dsControle()
        {
            DataSetName = "dsControle";
            _tableERREUR = new ERREURDataTable();
            Tables.Add(_tableERREUR);
            // Columns added without a type are strings, so NumRapport is stored as text.
            DataTable rapport = Tables.Add("RAPPORT");
            rapport.Columns.Add("NumRapport");
            rapport.Columns.Add("IdFichier", typeof(int));
            rapport.Columns.Add("Description");
            rapport.Columns.Add("PiedDePage");
            rapport.Columns.Add("NomTable");
        }
        #endregion

        #region Accesseurs
        public ERREURDataTable ERREUR
        {
            get { return _tableERREUR; }
        }

        /// <summary>
        /// Fichier contrôlé ; reporté sur chaque erreur ajoutée ensuite.
        /// </summary>
        public int IdFichier
        {
            get { return _idFichier; }
            set { _idFichier = value; }
        }

        public int NombreErreurBloquante
        {
            // Only rows whose Bloquant is true are counted; rows with a null Bloquant are not.
            get { return _tableERREUR.Select("Bloquant = true").Length; }
        }
        #endregion

        #region Table ERREUR
        public class ERREURDataTable : DataTable
        {
            public ERREURDataTable() : base("ERREUR")
            {
                Columns.Add("IdFichier", typeof(int));
                Columns.Add("CodeControle");
                Columns.Add("NomControle");
                Columns.Add("Erreur");
                Columns.Add("Bloquant", typeof(bool));
                Columns.Add("Ligne", typeof(int));
            }

            /// <summary>
            /// Together with NewRowFromBuilder, this makes rows created by Rows.Add ERREURRow
            /// instances, so code can cast them when looping.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(ERREURRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ERREURRow(builder);
            }
        }

        public class ERREURRow : DataRow
        {
            internal ERREURRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Convert.ToInt32 throws on DBNull, so a null IdFichier or Ligne fails when read,
            /// while the string getters return "".
            /// </summary>
            public int IdFichier { get { return Convert.ToInt32(this["IdFichier"]); } set { this["IdFichier"] = value; } }
            public string CodeControle { get { return Convert.ToString(this["CodeControle"]); } set { this["CodeControle"] = value; } }
            public string NomControle { get { return Convert.ToString(this["NomControle"]); } set { this["NomControle"] = value; } }
            public string Erreur { get { return Convert.ToString(this["Erreur"]); } set { this["Erreur"] = value; } }
            public bool Bloquant { get { return Convert.ToBoolean(this["Bloquant"]); } set { this["Bloquant"] = value; } }
            public int Ligne { get { return Convert.ToInt32(this["Ligne"]); } set { this["Ligne"] = value; } }
        }
        #endregion
    }
}
