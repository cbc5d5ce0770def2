/*
 * Reads a SpreadsheetGear worksheet laid out with marker texts and records where its table sits.
 * The constructor first scans row 0 for column markers, then column 0 and column 1 for row
 * markers, and hides every scanned column or row flagged "MASQUER". It then derives the type
 * ranges: across columns from the LIG_TYP_SA row through ObtenirPlageColonne, and down rows from
 * the COL_TYP_SA column between the LIG_DEB_TAB and LIG_FIN_TAB rows. All indexes are zero-based
 * worksheet positions, a field left at -1 means its marker was not found, and a later match of the
 * same marker overwrites an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpreadsheetGear;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Common;

namespace Quatevia.ArcanhBase.Domaine
{
    public class FeuilleRTC
    {


        public string Nom = "";
        public IWorksheet Sheet;

        /// <summary>
        /// Start column of the scan in ObtenirPlageColonne, so columns 0 to 2 are never read as
        /// type columns there.
        /// </summary>
        private const int COL_MINI_TAB = 3;
        /// <summary>
        /// Upper bound of every header scan: inclusive in the constructor's row-0 and column-0
        /// loops (indexes 0 to 1000), exclusive in ObtenirPlageColonne (columns 3 to 999).
        /// </summary>
        private const int COL_MAXI_TAB = 1000;

        public int LigneTypeSA = -1;
        public int LigneCodeSA = -1;
        public int LigneTypeSASortie = -1;
        /// <summary>
        /// Key is the column-1 text exactly as shown, with its case kept, and the value is its row;
        /// two rows with the same text make Add throw, which fails the constructor with
        /// ArcanhException.
        /// </summary>
        public Dictionary<string, int> LignesCodeSortie = new Dictionary<string, int>(); // liste des ligne code dans code de sortie, 
        public int ColCodeSortie = -1;
        public int ColCodeImport = -1;
        public int ColTypeSA = -1;
        public int TabLigneDeb = -1;
        public int TabLigneFin = -1;
        public int TabColDeb = -1;
        public int TabColFin = -1;
        public bool MontantNegatifInterdit;

        /// <summary>
        /// Starts as a fresh range, so PlageLignes does not return null when no COL_TYP_SA column
        /// or LIG_DEB_TAB row is found.
        /// </summary>
        private PlageCOL _plagLignes = new PlageCOL(-1);

        public FeuilleRTC(IWorksheet sheet)
        {
            try
            {
                Sheet = sheet;
                Nom = Sheet.Name;

                // reccherche des lignes masqué et des lignes type SA et lignes codes SA
                foreach (IRange cell in Sheet.Cells[0, 0, 0, COL_MAXI_TAB])
                {


                    if (cell.Text.ToUpper().Contains("MASQUER"))
                    {
                        if (!cell.EntireColumn.Hidden) { cell.EntireColumn.Hidden = true; }
                    }

                    if (cell.Text.ToUpper().Contains("COL_IMPORT"))
                    {
                        ColCodeImport = cell.Column;
                    }

                    if (cell.Text.ToUpper().Contains("COL_SORTIE"))
                    {
                        ColCodeSortie = cell.Column;
                    }

                    if (cell.Text.ToUpper().Contains("COL_DEB_TAB"))
                    {
                        TabColDeb = cell.Column;
                    }

                    if (cell.Text.ToUpper().Contains("COL_FIN_TAB"))
                    {
                        TabColFin = cell.Column;
                    }

                    if (cell.Text.ToUpper().Contains("COL_TYP_SA"))
                    {
                        ColTypeSA = cell.Column;
                    }
                }

                // Cells[0, 0, 1000, 0] walks column 0, but only the hide flag is read there; every
                // row marker is read from column 1 of the same row.
                foreach (IRange cell in Sheet.Cells[0, 0, COL_MAXI_TAB, 0])
                {
                    if (cell.Text.ToUpper().Contains("MASQUER"))
                    {
                        if (!cell.EntireRow.Hidden) { cell.EntireRow.Hidden = true; }
                    }

                    if (Sheet.Cells[cell.Row, 1].Text.ToUpper().Contains("LIG_TYP_SA"))
                    {
                        LigneTypeSA = cell.Row;
                    }

                    if (Sheet.Cells[cell.Row, 1].Text.ToUpper().Contains("LIG_COD_SA"))
                    {
                        LigneCodeSA = cell.Row;
                    }

                    if (Sheet.Cells[cell.Row, 1].Text.ToUpper().Contains("LIG_TYPSA_SORTIE"))
                    {
                        LigneTypeSASortie = cell.Row;
                    }

                    // Every LIG_SORTIE_ row is kept, unlike the single-value markers around it.
                    if (Sheet.Cells[cell.Row, 1].Text.ToUpper().Contains("LIG_SORTIE_"))
                    {
                        LignesCodeSortie.Add(Sheet.Cells[cell.Row, 1].Text, cell.Row);
                    }

                    if (Sheet.Cells[cell.Row, 1].Text.ToUpper().Contains("LIG_DEB_TAB"))
                    {
                        TabLigneDeb = cell.Row;
                    }

                    if (Sheet.Cells[cell.Row, 1].Text.ToUpper().Contains("LIG_FIN_TAB"))
                    {
                        TabLigneFin = cell.Row;
                    }
                }



                // Only a type row below row 0 counts here (> 0), whereas the PlageCols getter also
                // accepts row 0 and would compute the range lazily.
                if (LigneTypeSA>0)
                {
                    _plageCols = ObtenirPlageColonne(Sheet, LigneTypeSA);
                    // Explicit COL_DEB_TAB and COL_FIN_TAB markers win; otherwise the first
                    // unmasked type column and the last filled column of the type row are used.
                    if (TabColDeb == -1) { TabColDeb = _plageCols.NumPremColTab; }
                    if (TabColFin == -1) { TabColFin = PlageCols.NumDerColTab; }
                }

               // Builds the same kind of range vertically, so debCol and FinCol hold row numbers
               // here; with TabLigneFin still -1 the loop runs zero times and the range stays
               // empty.
               if(ColTypeSA > 0 && TabLigneDeb >= 0)
               {
                   _plagLignes = new PlageCOL(ColTypeSA);
                   string typeSA = "";
                   for (int numLigne = TabLigneDeb; numLigne <= TabLigneFin; numLigne++)
                   {
                       if (Sheet.Cells[numLigne, ColTypeSA].Text.Trim() != string.Empty)
                       {
                           typeSA = Sheet.Cells[numLigne, ColTypeSA].Text.Trim();
                           if (!_plagLignes.ContainsKey(typeSA))
                           {
                               _plagLignes.Add(typeSA, new COLS(typeSA));
                               _plagLignes[typeSA].debCol = numLigne;
                           }

                           // A plain cell adds one row; the same type text found further down
                           // extends FinCol and adds that row to the existing entry.
                           if (!Sheet.Cells[numLigne, ColTypeSA].MergeCells)
                           {
                               _plagLignes[typeSA].FinCol = numLigne;
                               _plagLignes[typeSA].ListIdxCol.Add(numLigne);
                           }
                           else
                           {
                               // A merged type cell claims every row of its merge area, and the
                               // counter jumps to the last of them; for example, type A merged
                               // over rows 10 to 12 adds 10, 11 and 12, sets FinCol to 12, and the
                               // loop resumes at 13.
                               int nbLignes = Sheet.Cells[numLigne, ColTypeSA].MergeArea.RowCount;
                               for (int nbLig = 0; nbLig < nbLignes; nbLig++)
                               {
                                   _plagLignes[typeSA].FinCol = numLigne + nbLig;
                                   _plagLignes[typeSA].ListIdxCol.Add(numLigne + nbLig);

                               }
                               numLigne = numLigne + nbLignes - 1;

                           }
                       }
                   }


               }
            }
            catch (Exception e)
            {
                // Wraps any failure with the sheet name, so an error points to the worksheet being
                // read.
                throw new ArcanhException(e, "Creation FEUILLE " + Sheet.Name);
            }
        }

        private PlageCOL _plageCols;
        /// <summary>
        /// Computed lazily when the constructor skipped it (type row 0); while no type row is known
        /// it stays null, and the computation is tried again on each call.
        /// </summary>
        public PlageCOL PlageCols
        {
            get { 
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

        public PlageCOL PlageLignes
        {
            get { return _plagLignes; }
        }


        /// <summary>
        /// Scans columns 3 to 999 of the row. Each distinct text is a type with its columns in
        /// ListIdxCol. NumPremColTab is the first new type's column whose row-0 cell does not
        /// contain "MASQUER", in any case like the constructor's test.
        /// </summary>
        public PlageCOL ObtenirPlageColonne(IWorksheet feuille, int numLigne)
        {
            try
            {
                PlageCOL retour = new PlageCOL(numLigne);
                string typeSA = "";

                for (int numCol = COL_MINI_TAB; numCol < COL_MAXI_TAB; numCol++)
                {
                    if (feuille.Cells[numLigne, numCol].Text.Trim() != string.Empty)
                    {
                        typeSA = feuille.Cells[numLigne, numCol].Text.Trim();
                        // A text seen again in a later column joins its first entry: with A in
                        // columns 3, 4 and 7 and B in 5, A gets debCol 3, FinCol 7 and list 3, 4,
                        // 7.
                        if (!retour.ContainsKey(typeSA))
                        {
                            retour.Add(typeSA, new COLS(typeSA));
                            retour[typeSA].debCol = numCol;

                            if (!feuille.Cells[0, numCol].Text.ToUpper().Contains("MASQUER") && retour.NumPremColTab == -1) { retour.NumPremColTab = numCol; }
                        }
                        retour[typeSA].FinCol = numCol;
                        retour[typeSA].ListIdxCol.Add(numCol);
                    }
                }
                // typeSA holds the text of the rightmost non-empty cell, and its Fin is that
                // column, so NumDerColTab is the last filled column in the scan (-1 if none).
                if (retour.ContainsKey(typeSA)) retour.NumDerColTab = retour[typeSA].FinCol;
                return retour;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ObtenirPlageColonne");
            }
        }

    }
}
