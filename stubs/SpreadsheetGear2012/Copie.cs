// Stand-in : remplace SpreadsheetGear 2012 (bibliothèque commerciale introuvable) au-dessus de ClosedXML 0.105.1.
// Ce fichier porte la copie de plages (IRange.Copy et les commandes copier / collage spécial de WorkbookView).
using System;
using ClosedXML.Excel;

namespace SpreadsheetGear
{
    internal static class Copie
    {
        /// <summary>
        /// Copie comme Excel : références relatives décalées, noms de feuilles gardés d'un classeur à l'autre,
        /// source lue avant écriture quand elle chevauche la destination, destination multiple de la source pavée.
        /// All = valeurs, formules, formats, verrouillage, validation ; Formats = style seul (format de nombre, verrouillage compris).
        /// </summary>
        internal static void Copier(Plage source, Plage destination, PasteType type)
        {
            int nl = source.RowCount, nc = source.ColumnCount;
            int tl = destination.RowCount % nl == 0 ? destination.RowCount / nl : 1;
            int tc = destination.ColumnCount % nc == 0 ? destination.ColumnCount / nc : 1;
            bool chevauche = source.Feuille == destination.Feuille
                && source.R1 <= destination.R1 + tl * nl - 1 && destination.R1 <= source.R2
                && source.C1 <= destination.C1 + tc * nc - 1 && destination.C1 <= source.C2;

            XLWorkbook tampon = null;
            IXLRange src = source.Xl;
            try
            {
                if (chevauche)
                {
                    // Instantané de la source, à la même adresse dans une feuille de même nom
                    tampon = new XLWorkbook();
                    IXLWorksheet ws = tampon.AddWorksheet(source.Feuille.Name);
                    src.CopyTo(ws.Cell(source.R1 + 1, source.C1 + 1));
                    CopierStyles(src, ws, source.R1 + 1, source.C1 + 1);
                    src = ws.Range(source.R1 + 1, source.C1 + 1, source.R2 + 1, source.C2 + 1);
                }
                IXLWorksheet dest = destination.Feuille.Xl;
                for (int i = 0; i < tl; i++)
                    for (int j = 0; j < tc; j++)
                    {
                        int r = destination.R1 + i * nl + 1, c = destination.C1 + j * nc + 1;
                        if (type == PasteType.All) src.CopyTo(dest.Cell(r, c));
                        CopierStyles(src, dest, r, c);
                    }
            }
            finally
            {
                if (tampon != null) tampon.Dispose();
            }
        }

        // Style effectif de chaque cellule : CopyTo ne reprend pas celui hérité d'une ligne ou d'une colonne
        private static void CopierStyles(IXLRange src, IXLWorksheet dest, int ligne, int colonne)
        {
            IXLAddress origine = src.RangeAddress.FirstAddress;
            foreach (IXLCell s in src.Cells())
                dest.Cell(ligne + s.Address.RowNumber - origine.RowNumber, colonne + s.Address.ColumnNumber - origine.ColumnNumber).Style = s.Style;
        }
    }
}
