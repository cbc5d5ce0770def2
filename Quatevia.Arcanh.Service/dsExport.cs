/*
 * Typed DataSet holding three export lists whose columns are all strings. The constructor
 * registers the three table instances created by the property initializers, so each table can be
 * reached through its typed property and through Tables by name. Each table derives from the
 * generic TableExport, which builds the string columns from a name list and makes DataTable.NewRow
 * return the matching typed row class. The row classes then read and write those columns by name.
 */
using System;
using System.Data;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// DataSet typé des listes imprimées / exportées : SA intervenants (l'ordre des colonnes est celui du fichier
    /// d'export du paramétrage), SAMT métiers, SAMT. Toutes les colonnes sont des chaînes.
    /// </summary>
    public partial class dsExport : DataSet
    {
        /// <summary>
        /// Initializers run before the constructor body, so these instances already exist when they
        /// are added to Tables below.
        /// </summary>
        public SA_INTERVDataTable SA_INTERV { get; } = new SA_INTERVDataTable();
        public SAMTMDataTable SAMTM { get; } = new SAMTMDataTable();
        public SAMTDataTable SAMT { get; } = new SAMTDataTable();

        public dsExport()
        {
            DataSetName = "dsExport";
            Tables.Add(SA_INTERV);
            Tables.Add(SAMTM);
            Tables.Add(SAMT);
        }

        #region Tables
        /// <summary>
        /// Table typée : colonnes chaînes, lignes de type TLigne
        /// </summary>
        public class TableExport<TLigne> : DataTable where TLigne : DataRow
        {
            /// <summary>
            /// Factory supplied by each concrete table; it lets NewRow produce a SA_INTERVRow,
            /// SAMTMRow or SAMTRow instead of a plain DataRow.
            /// </summary>
            private readonly Func<DataRowBuilder, TLigne> _creerLigne;

            protected TableExport(string nom, Func<DataRowBuilder, TLigne> creerLigne, params string[] colonnes) : base(nom)
            {
                _creerLigne = creerLigne;
                // Columns are added in the order given, so each subclass's params order fixes the
                // column positions; a duplicate name makes Columns.Add throw.
                foreach (string colonne in colonnes)
                    Columns.Add(colonne, typeof(string));
            }

            protected override Type GetRowType() { return typeof(TLigne); }
            /// <summary>
            /// DataTable calls this from NewRow, which is why the NewXxxRow methods below can cast
            /// NewRow's result without failing.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return _creerLigne(builder); }
        }

        public class SA_INTERVDataTable : TableExport<SA_INTERVRow>
        {
            public SA_INTERVDataTable() : base("SA_INTERV", b => new SA_INTERVRow(b), "RacineSA", "SuffixeSA", "LibelleSA", "TypeSA", "SuiviSejour") { }
            /// <summary>
            /// The row is created detached and only becomes part of the table once it is added with
            /// Rows.Add.
            /// </summary>
            public SA_INTERVRow NewSA_INTERVRow() { return (SA_INTERVRow)NewRow(); }
        }

        public class SAMTMDataTable : TableExport<SAMTMRow>
        {
            public SAMTMDataTable() : base("SAMTM", b => new SAMTMRow(b), "RacineSA", "SuffixeSA", "Libelle") { }
            public SAMTMRow NewSAMTMRow() { return (SAMTMRow)NewRow(); }
        }

        public class SAMTDataTable : TableExport<SAMTRow>
        {
            public SAMTDataTable() : base("SAMT", b => new SAMTRow(b), "RacineSA", "SuffixeSA", "Libelle", "NatureUO", "TypeSAMT", "ModeSAMT") { }
            public SAMTRow NewSAMTRow() { return (SAMTRow)NewRow(); }
        }
        #endregion

        #region Lignes
        public class SA_INTERVRow : DataRow
        {
            internal SA_INTERVRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// The getter uses as string, so a DBNull cell comes back as null instead of throwing;
            /// every row property below works the same way.
            /// </summary>
            public string RacineSA { get { return this["RacineSA"] as string; } set { this["RacineSA"] = value; } }
            public string SuffixeSA { get { return this["SuffixeSA"] as string; } set { this["SuffixeSA"] = value; } }
            public string LibelleSA { get { return this["LibelleSA"] as string; } set { this["LibelleSA"] = value; } }
            public string TypeSA { get { return this["TypeSA"] as string; } set { this["TypeSA"] = value; } }
            public string SuiviSejour { get { return this["SuiviSejour"] as string; } set { this["SuiviSejour"] = value; } }
        }

        public class SAMTMRow : DataRow
        {
            internal SAMTMRow(DataRowBuilder builder) : base(builder) { }
            public string RacineSA { get { return this["RacineSA"] as string; } set { this["RacineSA"] = value; } }
            public string SuffixeSA { get { return this["SuffixeSA"] as string; } set { this["SuffixeSA"] = value; } }
            public string Libelle { get { return this["Libelle"] as string; } set { this["Libelle"] = value; } }
        }

        public class SAMTRow : DataRow
        {
            internal SAMTRow(DataRowBuilder builder) : base(builder) { }
            public string RacineSA { get { return this["RacineSA"] as string; } set { this["RacineSA"] = value; } }
            public string SuffixeSA { get { return this["SuffixeSA"] as string; } set { this["SuffixeSA"] = value; } }
            public string Libelle { get { return this["Libelle"] as string; } set { this["Libelle"] = value; } }
            public string NatureUO { get { return this["NatureUO"] as string; } set { this["NatureUO"] = value; } }
            public string TypeSAMT { get { return this["TypeSAMT"] as string; } set { this["TypeSAMT"] = value; } }
            public string ModeSAMT { get { return this["ModeSAMT"] as string; } set { this["ModeSAMT"] = value; } }
        }
        #endregion
    }
}
