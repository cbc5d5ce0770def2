/*
 * Reads the layout of a SpreadsheetGear worksheet from marker text and exposes it as row and
 * column indexes. The FEUILLE constructor scans row 0 for column markers and column 0 for MASQUER,
 * reading row markers from column 1, and hides marked rows and columns as it goes. Once the type
 * row is known, ObtenirPlageColonne groups the codes on that row into a PlageCOL of COLS, one per
 * distinct code, which fills any table bound no marker gave. Indexes are zero-based and -1 means
 * not found.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Common;

namespace Quatevia.ArcanhBase.Domaine
{
    public class FEUILLE
    {
        public SpreadsheetGear.IWorksheet Sheet;
        const int COL_MINI_TAB = 7;
        const int COL_MAXI_TAB = 1000;
        public bool MontantNegatifInterdit = false;


        /// <summary>
        /// Each index below stays -1 until its marker is seen; when several cells carry the same
        /// marker, the last one scanned wins.
        /// </summary>
        public string Nom = "";
        public int LigneTypeSA = -1;
        public int LigneCodeSA = -1;
        public int LigneTypeSASortie = -1;
        public int LigneCodeSortie2 = -1;
        public int ColCodeSortie = -1;
        public int ColCodeImport = -1;
        public int TabLigneDeb = -1;
        public int TabLigneFin = -1;
        public int TabColDeb = -1;
        public int TabColFin = -1;

        PlageCOL _plageCols  ;
        /// <summary>
        /// Built lazily when the sheet is set and LigneTypeSA is 0 or more; the constructor builds
        /// it eagerly only for rows above 0, so a type row at index 0 is grouped on first read.
        /// Returns null while no type row is known.
        /// </summary>
        public PlageCOL PlageCols
        { get {
            if (_plageCols == null)
            {
                if (Sheet != null && LigneTypeSA >= 0)
                {
                    _plageCols = ObtenirPlageColonne(Sheet, LigneTypeSA);
                }
                else
                {
                    _plageCols = null;
                }
            }
            return _plageCols;
            }
        }

        public FEUILLE(SpreadsheetGear.IWorksheet sheet)
        {
            
            try
            {
                this.Sheet = sheet;
                this.Nom = Sheet.Name;


                #region Colonnes spécifiques (masquées ou à renseigner) dans le hachurage (gris)
                // Cells[0, 0, 0, COL_MAXI_TAB] covers row 0, columns 0 to 1000 inclusive; markers
                // match as upper-cased substrings, so "col_import" inside a longer text also
                // counts.
                foreach (SpreadsheetGear.IRange iCel in Sheet.Cells[0, 0, 0, COL_MAXI_TAB])
                {
                    if ((iCel.Text.ToUpper().Contains("MASQUER")) && (iCel.EntireColumn.Hidden == false))
                    {
                        iCel.EntireColumn.Hidden = true;
                    }
                    if (iCel.Text.ToUpper().Contains("COL_IMPORT"))
                    {
                        ColCodeImport = iCel.Column;
                    }
                    if (iCel.Text.ToUpper().Contains("COL_SORTIE"))
                    {
                        ColCodeSortie = iCel.Column;
                    }
                    if (iCel.Text.ToUpper().Contains("COL_DEB_TAB"))
                    {
                        TabColDeb = iCel.Column;
                    }
                    if (iCel.Text.ToUpper().Contains("COL_FIN_TAB"))
                    {
                        TabColFin = iCel.Column;
                    }

                }
                #endregion Colonnes spécifiques (masquées ou à renseigner) dans le hachurage (gris)

                #region Lignes spécifiques (masquées ou à renseigner) dans le hachurage (gris)
                // Rows 0 to 500 of column 0: MASQUER is tested on column 0, but the row markers
                // are read from column 1 of the same row.
                foreach (SpreadsheetGear.IRange iCel in Sheet.Cells[0, 0, 500, 0])
                {
                    if ((iCel.Text.ToUpper().Contains("MASQUER"))
                        && (iCel.EntireRow.Hidden == false))
                    {
                        iCel.EntireRow.Hidden = true;
                    }
                    if (Sheet.Cells[iCel.Row, 1].Text.ToUpper().Contains("LIG_TYP_SA"))
                    {
                        LigneTypeSA = iCel.Row;
                    }
                    if (Sheet.Cells[iCel.Row, 1].Text.ToUpper().Contains("LIG_COD_SA"))
                    {
                        LigneCodeSA = iCel.Row;
                    }
                    if (Sheet.Cells[iCel.Row, 1].Text.ToUpper().Contains("LIG_TYPSA_SORTIE"))
                    {
                        LigneTypeSASortie = iCel.Row;
                    }
                    if (Sheet.Cells[iCel.Row, 1].Text.ToUpper().Contains("LIG_SORTIE_2"))
                    {
                        LigneCodeSortie2 = iCel.Row;
                    }
                    if (Sheet.Cells[iCel.Row, 1].Text.ToUpper().Contains("LIG_DEB_TAB"))
                    {
                        TabLigneDeb = iCel.Row;
                    }
                    if (Sheet.Cells[iCel.Row, 1].Text.ToUpper().Contains("LIG_FIN_TAB"))
                    {
                        TabLigneFin = iCel.Row;
                    }

                }
                #endregion Lignes spécifiques (masquées ou à renseigner) dans le hachurage (gris)
                #region Ranges de colonnes spécifiques
                // Bounds already set by COL_DEB_TAB or COL_FIN_TAB markers are kept; only those
                // still -1 fall back to the first unhidden and the last code columns of the type
                // row.
                if (LigneTypeSA > 0)
                {
                    _plageCols = ObtenirPlageColonne(Sheet, LigneTypeSA);
                    if (TabColDeb == -1)
                    {
                        TabColDeb = _plageCols.NumPremColTab;
                    }
                    if (TabColFin == -1)
                    {
                        TabColFin = PlageCols.NumDerColTab;
                    }
                }
                #endregion Ranges de colonnes spécifiques
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Creation FEUILLE " + (Sheet.Name));

            }

        }

        /// <summary>
        /// Walks columns 7 to 999 of numLigne and groups non-empty trimmed texts by value, keeping
        /// for each code its first, last and every column. Example: A at 7 and 8, B at 9, with row
        /// 0 of column 7 containing MASQUER, gives A 7..8, B 9..9, NumPremColTab 9 and NumDerColTab
        /// 9. If the row holds no code, codeAA is still empty below, the lookup finds no entry and
        /// the exception is rethrown as ArcanhException.
        /// </summary>
        public PlageCOL ObtenirPlageColonne(SpreadsheetGear.IWorksheet feuille, int numLigne)
        {
            try
            {
                PlageCOL lstCOLS = new PlageCOL(numLigne);
                string codeAA = "";

                for (int iCo = COL_MINI_TAB; iCo < COL_MAXI_TAB; iCo++)
                {
                    if (feuille.Cells[numLigne, iCo].Text.Trim() != string.Empty)
                    {
                        codeAA = feuille.Cells[numLigne, iCo].Text.Trim();
                        // Only the first column of a code sets debCol and can become
                        // NumPremColTab; later columns of the same code just move FinCol.
                        if (!lstCOLS.ContainsKey(codeAA))
                        {
                            lstCOLS.Add(codeAA, new COLS(codeAA));
                            lstCOLS[codeAA].debCol = iCo;

                            // Case-insensitive like the scan in the constructor, so a column it
                            // hides never becomes the first table column.
                            if ((!feuille.Cells[0, iCo].Text.ToUpper().Contains("MASQUER"))
                                && (lstCOLS.NumPremColTab == -1))
                            {
                                lstCOLS.NumPremColTab = iCo;
                            }
                        }
                        lstCOLS[codeAA].FinCol = iCo;
                        lstCOLS[codeAA].ListIdxCol.Add(iCo);
                    }
                }
                // FinCol of the last code read, which is the last non-empty column of the row.
                lstCOLS.NumDerColTab = lstCOLS[codeAA].FinCol;
                return lstCOLS;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirPlageColonne");
            }
        }
    }

    /// <summary>
    /// Keyed by the trimmed code text read on row NumLigneCode; NumPremColTab and NumDerColTab stay
    /// -1 until ObtenirPlageColonne fills them.
    /// </summary>
    public class PlageCOL : Dictionary<string, COLS>
    {
        private int _idxLigneCode;
        public PlageCOL(int idxLigneCode)
        {
            _idxLigneCode = idxLigneCode;
        }
        public int NumLigneCode
        {
            get { return _idxLigneCode; }
        }
        public int NumPremColTab = -1;
        public int NumDerColTab = -1;
    }

   
    public class COLS
    {
        private string _cleCol = "";
        public List<int> ListIdxCol = new List<int>();
        public COLS(string cleCol)
        {
            _cleCol = cleCol;
        }
        public int debCol = -1;
        public int FinCol = -1;

        /// <summary>
        /// Span from first to last column, gaps included: a code at columns 7 and 10 gives NbCol 4
        /// while ListIdxCol holds 2 entries.
        /// </summary>
        public int NbCol
        {
            get { return FinCol - debCol + 1; }
        }

    }
}
