/*
 * Holds the data for printed SA lists in four tables whose columns are all strings: SA, PAGE,
 * SAC_STD and SAC_STD2. Each table is a field created at construction, added to Tables by the
 * constructor and returned by a read-only property. Each table overrides the two row-factory
 * methods, so the NewRow calls in its NewXRow method build its own row class and the cast there
 * holds. Row classes read and write columns by name through string properties.
 */
using System;
using System.Data;

namespace Quatevia.ArcanhBase.Service
{
    /// <summary>
    /// Données des listes de SA imprimées : SA (listes à cocher), SAC_STD (avec suffixe), SAC_STD2
    /// (sans suffixe) et PAGE (titre de la page).
    /// </summary>
    public partial class dsSA : DataSet
    {
        #region Membres
        private SADataTable _tableSA = new SADataTable();
        private PAGEDataTable _tablePAGE = new PAGEDataTable();
        private SAC_STDDataTable _tableSAC_STD = new SAC_STDDataTable();
        private SAC_STD2DataTable _tableSAC_STD2 = new SAC_STD2DataTable();
        #endregion

        #region Constructeur
        public dsSA()
        {
            DataSetName = "dsSA";
            // The order of AddRange fixes the Tables indexes: SA 0, PAGE 1, SAC_STD 2, SAC_STD2 3.
            // The properties return these same instances, so rows reach the same table whether a
            // caller goes through Tables or through a property.
            Tables.AddRange(new DataTable[] { _tableSA, _tablePAGE, _tableSAC_STD, _tableSAC_STD2 });
        }
        #endregion

        #region Accesseurs
        public SADataTable SA { get { return _tableSA; } }
        public PAGEDataTable PAGE { get { return _tablePAGE; } }
        public SAC_STDDataTable SAC_STD { get { return _tableSAC_STD; } }
        public SAC_STD2DataTable SAC_STD2 { get { return _tableSAC_STD2; } }
        #endregion

        #region Tables
        public class SADataTable : DataTable
        {
            /// <summary>
            /// Columns.Add(name) with no type creates string columns. Numbers or flags written here
            /// are kept as text.
            /// </summary>
            public SADataTable() : base("SA") { Columns.Add("Code"); Columns.Add("Libelle"); }
            /// <summary>
            /// NewRow gives a detached row that holds the table's schema. The caller still has to
            /// pass it to Rows.Add, or it never appears in the table.
            /// </summary>
            public SARow NewSARow() { return (SARow)NewRow(); }
            protected override Type GetRowType() { return typeof(SARow); }
            /// <summary>
            /// NewRow calls NewRowFromBuilder. Without this override it would return a plain
            /// DataRow, and the cast in NewSARow would throw InvalidCastException.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SARow(builder); }
        }

        public class PAGEDataTable : DataTable
        {
            public PAGEDataTable() : base("PAGE") { Columns.Add("TitrePage"); Columns.Add("AvecSuffixe"); }
            public PAGERow NewPAGERow() { return (PAGERow)NewRow(); }
            protected override Type GetRowType() { return typeof(PAGERow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PAGERow(builder); }
        }

        public class SAC_STDDataTable : DataTable
        {
            public SAC_STDDataTable() : base("SAC_STD") { Columns.Add("RacineSA"); Columns.Add("SuffixeSA"); Columns.Add("Libelle"); }
            public SAC_STDRow NewSAC_STDRow() { return (SAC_STDRow)NewRow(); }
            protected override Type GetRowType() { return typeof(SAC_STDRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SAC_STDRow(builder); }
        }

        public class SAC_STD2DataTable : DataTable
        {
            public SAC_STD2DataTable() : base("SAC_STD2") { Columns.Add("RacineSA"); Columns.Add("Libelle"); }
            public SAC_STD2Row NewSAC_STD2Row() { return (SAC_STD2Row)NewRow(); }
            protected override Type GetRowType() { return typeof(SAC_STD2Row); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SAC_STD2Row(builder); }
        }
        #endregion

        #region Lignes
        public class SARow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so rows of this type come only from the table's NewRow,
            /// which supplies the builder.
            /// </summary>
            internal SARow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Convert.ToString turns DBNull into an empty string. A column that was never set
            /// therefore reads as "" rather than null.
            /// </summary>
            public string Code { get { return Convert.ToString(this["Code"]); } set { this["Code"] = value; } }
            public string Libelle { get { return Convert.ToString(this["Libelle"]); } set { this["Libelle"] = value; } }
        }

        public class PAGERow : DataRow
        {
            internal PAGERow(DataRowBuilder builder) : base(builder) { }
            public string TitrePage { get { return Convert.ToString(this["TitrePage"]); } set { this["TitrePage"] = value; } }
            /// <summary>
            /// AvecSuffixe is kept and returned as text with no conversion to bool. Readers compare
            /// the string themselves.
            /// </summary>
            public string AvecSuffixe { get { return Convert.ToString(this["AvecSuffixe"]); } set { this["AvecSuffixe"] = value; } }
        }

        public class SAC_STDRow : DataRow
        {
            internal SAC_STDRow(DataRowBuilder builder) : base(builder) { }
            public string RacineSA { get { return Convert.ToString(this["RacineSA"]); } set { this["RacineSA"] = value; } }
            /// <summary>
            /// SuffixeSA exists only in SAC_STD. SAC_STD2 has the same RacineSA and Libelle columns
            /// but no suffix.
            /// </summary>
            public string SuffixeSA { get { return Convert.ToString(this["SuffixeSA"]); } set { this["SuffixeSA"] = value; } }
            public string Libelle { get { return Convert.ToString(this["Libelle"]); } set { this["Libelle"] = value; } }
        }

        public class SAC_STD2Row : DataRow
        {
            internal SAC_STD2Row(DataRowBuilder builder) : base(builder) { }
            public string RacineSA { get { return Convert.ToString(this["RacineSA"]); } set { this["RacineSA"] = value; } }
            public string Libelle { get { return Convert.ToString(this["Libelle"]); } set { this["Libelle"] = value; } }
        }
        #endregion
    }
}
