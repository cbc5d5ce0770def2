// Stand-in : remplace SpreadsheetGear 2012 (bibliothèque commerciale introuvable) au-dessus de ClosedXML 0.105.1.
// Ce fichier porte les plages de cellules (vue feuille + r1,c1,r2,c2 à base 0), la validation et le fond.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    internal class Plage : IRange
    {
        internal const int DerniereLigne = XLHelper.MaxRowNumber - 1, DerniereColonne = XLHelper.MaxColumnNumber - 1;

        internal readonly Feuille Feuille;
        internal readonly int R1, C1, R2, C2;

        internal Plage(Feuille feuille, int r1, int c1, int r2, int c2)
        {
            if (Math.Min(r1, r2) < 0 || Math.Min(c1, c2) < 0 || Math.Max(r1, r2) > DerniereLigne || Math.Max(c1, c2) > DerniereColonne)
                throw new ArgumentOutOfRangeException("Plage hors de la feuille : " + r1 + "," + c1 + "," + r2 + "," + c2);
            Feuille = feuille;
            R1 = Math.Min(r1, r2); C1 = Math.Min(c1, c2); R2 = Math.Max(r1, r2); C2 = Math.Max(c1, c2);
        }

        #region Accès ClosedXML

        private CultureInfo Culture { get { return Feuille.Classeur.Ensemble.Culture; } }
        internal IXLCell Cellule(int r, int c) { return Feuille.Xl.Cell(r + 1, c + 1); }
        internal IXLCell Premiere { get { return Cellule(R1, C1); } }
        internal IXLRange Xl { get { return Feuille.Xl.Range(R1 + 1, C1 + 1, R2 + 1, C2 + 1); } }
        private bool LignesEntieres { get { return C1 == 0 && C2 == DerniereColonne; } }
        private bool ColonnesEntieres { get { return R1 == 0 && R2 == DerniereLigne; } }

        /// <summary>Cellules existantes de la plage (une ligne ou colonne entière n'en crée pas d'autres).</summary>
        private IEnumerable<IXLCell> CellulesXl
        {
            get { return LignesEntieres || ColonnesEntieres ? Xl.CellsUsed(XLCellsUsedOptions.All) : Xl.Cells(); }
        }

        #endregion

        #region Indexeurs et sous-plages

        public IRange this[int row, int column] { get { return new Plage(Feuille, R1 + row, C1 + column, R1 + row, C1 + column); } }
        public IRange this[int row1, int column1, int row2, int column2] { get { return new Plage(Feuille, R1 + row1, C1 + column1, R1 + row2, C1 + column2); } }

        public IRange this[string address]
        {
            get
            {
                // « Feuille!A1 » est admis quand il nomme la feuille de la plage
                int i = address.LastIndexOf('!');
                if (i >= 0 && !string.Equals(address.Substring(0, i).Trim('\''), Feuille.Name, StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Adresse d'une autre feuille : " + address);
                int[] a = Saisie.LireAdresse(address.Substring(i + 1));
                return new Plage(Feuille, R1 + a[0], C1 + a[1], Math.Min(R1 + a[2], DerniereLigne), Math.Min(C1 + a[3], DerniereColonne));
            }
        }

        public IRange Cells { get { return this; } }
        public IRange EntireRow { get { return new Plage(Feuille, R1, 0, R2, DerniereColonne); } }
        public IRange EntireColumn { get { return new Plage(Feuille, 0, C1, DerniereLigne, C2); } }

        public IRange MergeArea
        {
            get
            {
                IXLCell c = Premiere;
                if (!c.IsMerged()) return this[0, 0];
                IXLRangeAddress a = c.MergedRange().RangeAddress;
                return new Plage(Feuille, a.FirstAddress.RowNumber - 1, a.FirstAddress.ColumnNumber - 1, a.LastAddress.RowNumber - 1, a.LastAddress.ColumnNumber - 1);
            }
        }

        public bool MergeCells { get { return Premiere.IsMerged(); } }
        public IWorksheet Worksheet { get { return Feuille; } }
        public IWorkbookSet WorkbookSet { get { return Feuille.Classeur.Ensemble; } }
        public int Row { get { return R1; } }
        public int Column { get { return C1; } }
        public int RowCount { get { return R2 - R1 + 1; } }
        internal int ColumnCount { get { return C2 - C1 + 1; } }

        public string Address
        {
            get
            {
                string a = "$" + Saisie.Colonne(C1) + "$" + (R1 + 1);
                return R1 == R2 && C1 == C2 ? a : a + ":$" + Saisie.Colonne(C2) + "$" + (R2 + 1);
            }
        }

        /// <summary>Cellules une à une, ligne par ligne.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int r = R1; r <= R2; r++)
                for (int c = C1; c <= C2; c++)
                    yield return new Plage(Feuille, r, c, r, c);
        }

        #endregion

        #region Valeurs et formules

        public object Value
        {
            get
            {
                if (R1 == R2 && C1 == C2) return Saisie.LireValeur(Premiere);
                object[,] t = new object[RowCount, ColumnCount];
                for (int r = 0; r < RowCount; r++)
                    for (int c = 0; c < ColumnCount; c++)
                        t[r, c] = Saisie.LireValeur(Cellule(R1 + r, C1 + c));
                return t;
            }
            // Each cell in the range receives the whole value here, so a two-dimensional array is
            // not spread across the cells as SpreadsheetGear does; it is turned into its ToString
            // text and written to every cell.
            set
            {
                for (int r = R1; r <= R2; r++)
                    for (int c = C1; c <= C2; c++)
                        Saisie.EcrireValeur(Cellule(r, c), value, Culture);
            }
        }

        public string Text { get { return Saisie.Texte(Premiere, Culture); } }
        public string Entry { get { return Saisie.Entree(Premiere, false, Culture); } }

        public string Formula
        {
            get { return Saisie.Entree(Premiere, false, Culture); }
            set { Saisir(value, false); }
        }

        public string FormulaR1C1
        {
            get { return Saisie.Entree(Premiere, true, Culture); }
            set { Saisir(value, true); }
        }

        /// <summary>Saisie dans la première cellule ; les autres reçoivent la même formule en R1C1 (références décalées).</summary>
        private void Saisir(string entree, bool r1c1)
        {
            IXLCell premiere = Premiere;
            Saisie.EcrireEntree(premiere, entree, r1c1, Culture);
            if (R1 == R2 && C1 == C2) return;
            string suite = premiere.HasFormula ? "=" + premiere.FormulaR1C1 : entree;
            foreach (IXLCell c in Xl.Cells().Skip(1))
                Saisie.EcrireEntree(c, suite, premiere.HasFormula, Culture);
        }

        public ValueType ValueType
        {
            get
            {
                switch (Saisie.ValeurCalculee(Premiere).Type)
                {
                    case XLDataType.Blank: return ValueType.Empty;
                    case XLDataType.Text: return ValueType.Text;
                    case XLDataType.Boolean: return ValueType.Logical;
                    case XLDataType.Error: return ValueType.Error;
                    default: return ValueType.Number;
                }
            }
        }

        /// <summary>Efface valeurs et formules ; formats et verrouillage restent.</summary>
        public void ClearContents()
        {
            foreach (IXLCell c in CellulesXl.ToList())
                if (c.HasFormula || !c.Value.IsBlank) c.Value = Blank.Value;
        }

        #endregion

        #region Formats, verrouillage, masquage

        public NumberFormatType NumberFormatType { get { return Saisie.TypeFormat(Premiere); } }

        public string NumberFormat
        {
            // This stub has only a setter, unlike SpreadsheetGear, where NumberFormat can also be
            // read.
            set { Style(s => s.NumberFormat.Format = value); }
        }

        public bool Locked
        {
            get { return Premiere.Style.Protection.Locked; }
            set { Style(s => s.Protection.Locked = value); }
        }

        // Lignes ou colonnes entières : style de la ligne/colonne (cellules existantes comprises) ; sinon style des cellules.
        private void Style(Action<IXLStyle> action)
        {
            if (ColonnesEntieres) action(Feuille.Xl.Columns(C1 + 1, C2 + 1).Style);
            else if (LignesEntieres) action(Feuille.Xl.Rows(R1 + 1, R2 + 1).Style);
            else action(Xl.Style);
        }

        /// <summary>Colonnes masquées pour une plage de colonnes entières, lignes masquées sinon.</summary>
        public bool Hidden
        {
            get
            {
                if (ColonnesEntieres) return Enumerable.Range(C1 + 1, C2 - C1 + 1).All(c => Feuille.Xl.Column(c).IsHidden);
                return Enumerable.Range(R1 + 1, R2 - R1 + 1).All(r => Feuille.Xl.Row(r).IsHidden);
            }
            set
            {
                if (ColonnesEntieres) { if (value) Feuille.Xl.Columns(C1 + 1, C2 + 1).Hide(); else Feuille.Xl.Columns(C1 + 1, C2 + 1).Unhide(); }
                else if (value) Feuille.Xl.Rows(R1 + 1, R2 + 1).Hide();
                else Feuille.Xl.Rows(R1 + 1, R2 + 1).Unhide();
            }
        }

        public IInterior Interior { get { return new Fond(Premiere); } }

        #endregion

        #region Validation

        public bool HasValidation { get { return Premiere.HasDataValidation; } }
        public IValidation Validation { get { return new Validation(this); } }

        #endregion

        #region Sélection, copie

        /// <summary>Rend la première cellule active sur sa feuille (pour la grille).</summary>
        public void Select()
        {
            // Only the active cell moves here, whereas SpreadsheetGear also makes the whole range
            // the selection.
            Feuille.LigneActive = R1;
            Feuille.ColonneActive = C1;
        }

        public void Copy(IRange destination, PasteType pasteType, PasteOperation pasteOperation, bool skipBlanks, bool transpose)
        {
            // This stub ignores pasteOperation, skipBlanks and transpose, unlike SpreadsheetGear,
            // which applies them when pasting.
            Copie.Copier(this, (Plage)destination, pasteType);
        }

        #endregion
    }

    /// <summary>Fond d'une cellule : indice de palette Excel quand la couleur est indexée.</summary>
    internal class Fond : IInterior
    {
        private readonly IXLCell _cell;
        internal Fond(IXLCell cell) { _cell = cell; }

        public int ColorIndex
        {
            get
            {
                XLColor c = _cell.Style.Fill.BackgroundColor;
                return _cell.Style.Fill.PatternType != XLFillPatternValues.None && c.ColorType == XLColorType.Indexed ? c.Indexed : -4142;
            }
        }
    }
}
