/*
 * Imports semicolon-separated text files into a SpreadsheetGear worksheet, and exports the sheet's
 * unlocked cells back into the same layout. On import, each line's codes are checked against two
 * caller-supplied maps: listeComptes maps line codes to sheet rows, and listeSA maps column codes
 * to sheet columns, with "COL_FIXE" as the column for files that carry no column code. Accepted
 * values collect in an in-memory DataTable, where repeated numeric entries for one cell are
 * summed. Each target cell's lock, format and data validation are then checked, and problems go
 * into the report dataset through the inherited AjouterErreurDsControl. Only after the whole file
 * is read does IntegrerImport write the rows still accepted; the inherited ImportClasseur flag
 * switches to a workbook mode that carries formulas through and prefixes messages with the sheet
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quatevia.ArcanhBase.Domaine;
using SpreadsheetGear;
using System.IO;
using System.Data;
using System.Security.Policy;
using System.Windows.Forms;

namespace Quatevia.ArcanhBase.Service
{
    public class ImportFichierClasseurSrv : ControlerSrv
    {
        private Dictionary<string, string> _dicoCorrespAANA = new Dictionary<string, string>();

        public ImportFichierClasseurSrv()
        {
        }

        /// <summary>
        /// Single-column overload: colonneFixe becomes the only COL_FIXE entry, so every value goes
        /// to that column of its row. Empty values are refused.
        /// </summary>
        public ImportFichier.dsControle ImporterFichier(ref ImportFichier.dsControle dsRapport, FEUILLE feuille, String nomfichier, TYPE_FIC typeFic, Dictionary<string, int> listeComptes, int colonneFixe)
        {
            Dictionary<string, int> listeSA = new Dictionary<string, int>();
            listeSA.Add("COL_FIXE", colonneFixe);

            return ImporterFichier(ref dsRapport, feuille, nomfichier, typeFic, listeComptes, listeSA, false);
        }

        /// <summary>
        /// Empty values are refused here, since CellVideAuth is passed as false.
        /// </summary>
        public ImportFichier.dsControle ImporterFichier(ref ImportFichier.dsControle dsRapport, FEUILLE feuille, String nomfichier, TYPE_FIC typeFic, Dictionary<string, int> listeComptes, Dictionary<string, int> listeSA)
        {
            return ImporterFichier(ref dsRapport, feuille, nomfichier, typeFic, listeComptes, listeSA, false);
        }

        /// <summary>
        /// Checks run in two stages for each line. Whole-line checks and code/value checks keep a
        /// line out of the table altogether, while cell checks only mark its row IMPORT_OK false.
        /// Nothing reaches the sheet before the whole file is read, except the trial values written
        /// for data-validation tests. The report passed by ref is filled and also returned.
        /// </summary>
        public ImportFichier.dsControle ImporterFichier(ref ImportFichier.dsControle datasetRapport, FEUILLE feuille, String nomfichier, TYPE_FIC typeFic, Dictionary<string, int> listeComptes, Dictionary<string, int> listeSA, bool CellVideAuth)
        {
            datasetRapport.IdFichier = 0;
            bool erreurCreationLigneFichier = false;
            bool ExistErreur = false;
            int numLigne = 0;

            //valeurs Import
            DataTable Import = new DataTable();
            // One row per target cell. COMPTE keeps the line code as read, INDEX_COL holds its
            // sheet row and SA the column code (empty for LIGNE_MNT). MONTANT holds a parsed
            // number, or TEXTE holds anything else. IMPORT_OK is a text column: it is set to false
            // by a failed cell check and stays empty when the value is accepted.
            Import.Columns.Add("COMPTE");
            Import.Columns.Add("MONTANT");
            Import.Columns.Add("TEXTE");
            Import.Columns.Add("SA");
            Import.Columns.Add("INDEX_COL", typeof(int));
            Import.Columns.Add("IMPORT_OK");

            // Field positions in a split line. For example, LIGNE_2CHAMPS_COL_MNT reads
            // "A1;PS;C3;12.5" as two line-code fields, column code C3 and value 12.5. nbChampTotal
            // is the count given to the field-count check: 2 for LIGNE_MNT, 3 for LIGNE_COL_MNT
            // and 4 for the two-field type.
            int champLigne = 0;
            int champLigne2 = 1;
            int champColonne = 1;
            int champValeur = 3;
            int nbChampTotal = 2;
            if (typeFic == TYPE_FIC.LIGNE_MNT)
            {// fichier type 2 : code colonne = code service AT / code ligne = code phase FG
                champLigne = 0;
                champValeur = 1;
                nbChampTotal = 2;
            }
            else if (typeFic == TYPE_FIC.LIGNE_COL_MNT)
            {// fichier type 3 : 
                champLigne = 0;
                champColonne = 1;
                champValeur = 2;
                nbChampTotal = 3;
            }
            else if (typeFic == TYPE_FIC.LIGNE_2CHAMPS_COL_MNT)
            {// fichier type 4 : 
                champLigne = 0;
                champLigne2 = 1;
                champColonne = 2;
                champValeur = 3;
                nbChampTotal = 4;
            }
            StreamReader sr = null;
            string ligne = null;
            string prefix = "";
            if (ImportClasseur)
            {
                prefix = feuille.Nom + "_";
            }
            try
            {
                // Read with Encoding.Default, the same encoding ExporterSaisiesFichier writes
                // with.
                sr = new StreamReader(nomfichier, Encoding.Default);
                while ((ligne = sr.ReadLine()) != null)
                {
                    // Reset for each line, so an error on one line does not carry over to the
                    // next.
                    erreurCreationLigneFichier = false;
                    // numLigne counts every line, blank ones included, so it matches the file line
                    // number shown in reports. A file holding only blank lines is therefore not
                    // reported as empty.
                    numLigne = numLigne + 1;
                    if (ligne.Trim() != string.Empty)
                    {
                        string ligneImport = ligne;
                        string preInt = "";
                        // In workbook mode, messages for code, value and cell errors start with
                        // the sheet name in brackets, and the raw line is labelled.
                        if (ImportClasseur)
                        {
                            preInt = "[" + feuille.Nom + "] ";
                            ligneImport = " Ligne : " + ligne;
                        }

                        //control séparateur fichier CSV
                        if (!controledelimiteur(ligne))
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CG01", ImportFichier.Controle.LIB_CG001, ligneImport, true, numLigne);
                            erreurCreationLigneFichier = true;
                        }

                        //control nb champs par ligne
                        if (!controleNombreChamp(ligne, nbChampTotal))
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CG02", ImportFichier.Controle.LIB_CG002, ligneImport, true, numLigne);
                            erreurCreationLigneFichier = true;
                        }

                        // The split is done even after a failed general check, but its fields are
                        // only used when both checks passed.
                        string[] ligneFichier = ligne.Split(';');
                        if (!erreurCreationLigneFichier)
                        {
                            string codeCol = "";
                            decimal montant = 0;
                            decimal cumul = 0;
                            string montantTxt = "";
                            //controle code ligne
                            string codeLig = ligneFichier[champLigne].Trim();
                            // The two line-code fields are trimmed and joined with ';', so "A1 ;
                            // PS" is looked up as "A1;PS".
                            if (typeFic == TYPE_FIC.LIGNE_2CHAMPS_COL_MNT)// 2 champs pour les lignes
                                codeLig = codeLig + ";" + ligneFichier[champLigne2].Trim();
                            // Lookups use the upper-cased code, so a match needs upper-case keys
                            // in listeComptes unless its comparer ignores case.
                            if (codeLig == string.Empty)
                            {
                                AjouterErreurDsControl(ref datasetRapport, "C101", "Le code pour la ligne n'est pas renseigné dans votre fichier", preInt + ligneImport, false, numLigne);
                                erreurCreationLigneFichier = true;
                            }
                            else if (!listeComptes.ContainsKey(codeLig.ToUpper()))
                            {
                                AjouterErreurDsControl(ref datasetRapport, "C102", "Le code pour la ligne est introuvable dans ARCAnH", preInt + "Code « " + codeLig + " » -" + ligneImport, false, numLigne);
                                erreurCreationLigneFichier = true;
                            }

                            // LIGNE_MNT lines carry no column code. codeCol stays empty, and the
                            // cell's column later comes from COL_FIXE.
                            if (typeFic != TYPE_FIC.LIGNE_MNT)
                            {//controle code colonne
                                codeCol = ligneFichier[champColonne].Trim();
                                if (codeCol == string.Empty)
                                {
                                    AjouterErreurDsControl(ref datasetRapport, "C103", "Le code pour la colonne n'est pas renseigné dans votre fichier", preInt + ligneImport, false, numLigne);
                                    erreurCreationLigneFichier = true;
                                }
                                else if (!listeSA.ContainsKey(codeCol.ToUpper()))
                                {
                                    AjouterErreurDsControl(ref datasetRapport, "C104", "Le code pour la colonne est introuvable dans ARCAnH", preInt + "Code « " + codeCol + " » -" + ligneImport, false, numLigne);
                                    erreurCreationLigneFichier = true;
                                }
                            }

                            // With CellVideAuth, an empty value passes here and later becomes a
                            // row with empty TEXTE.
                            if (ligneFichier[champValeur].Trim() == string.Empty && !CellVideAuth)
                            {//controle sur valeur
                                AjouterErreurDsControl(ref datasetRapport, "C105", "Le montant ou la valeur n’est pas renseigné dans votre fichier", preInt + ligneImport, false, numLigne);
                                erreurCreationLigneFichier = true;
                            }

                            // Every check above runs even after an earlier one failed, so one line
                            // can log several errors. Any one of them keeps the line out of the
                            // table.
                            if (!erreurCreationLigneFichier)
                            {
                                montant = 0;
                                // Decimal.TryParse follows the current culture's number format and
                                // rejects exponent notation. Anything not parsed is kept as text
                                // in montantTxt, and montant stays 0.
                                bool valeurNumerique = Decimal.TryParse(ligneFichier[champValeur].Trim(), out montant);
                                if (!valeurNumerique)
                                    montantTxt = ligneFichier[champValeur].Trim();

                                DataRow enrImport = null;
                                bool insereLigne = true;
                                // A row holding an amount already in the table for the same line
                                // index and the same column code, compared exactly as typed, is
                                // reused. Its amount becomes the running total, so two numeric
                                // lines "A1;C1;10" and "A1;C1;5" end up as one row of 15. A
                                // non-numeric value always gets a new row. The cell checks below
                                // then run on the reused row.
                                DataRow[] Check = Import.Select("INDEX_COL=" + listeComptes[codeLig.ToUpper()] ?? "");

                                if (Check.Length > 0)
                                {
                                    Check = Import.Select("INDEX_COL=" + listeComptes[codeLig.ToUpper()] + " AND SA='" + codeCol + "' AND MONTANT IS NOT NULL");

                                    if (Check.Length > 0 && valeurNumerique)
                                    {
                                        enrImport = Check[0];
                                        cumul = Decimal.Parse(Check[0]["MONTANT"].ToString());
                                        enrImport["MONTANT"] = cumul + montant;
                                        insereLigne = false;
                                    }
                                }

                                // For a new row cumul stays 0; for a reused row it holds the
                                // previous total.
                                if (insereLigne)
                                {
                                    enrImport = Import.NewRow();
                                    enrImport["COMPTE"] = codeLig;
                                    enrImport["INDEX_COL"] = listeComptes[codeLig.ToUpper()];

                                    enrImport["SA"] = codeCol;
                                    if (valeurNumerique)
                                        enrImport["MONTANT"] = montant;
                                    else
                                        enrImport["TEXTE"] = montantTxt;
                                    Import.Rows.Add(enrImport);
                                }

                                //controle cell range
                                int idLigne = listeComptes[enrImport["COMPTE"].ToString().ToUpper()];
                                // The column comes from the column code. It falls back to COL_FIXE
                                // when the code is not a key, as with LIGNE_MNT's empty code.
                                int idCol = -1;
                                if (listeSA.ContainsKey(enrImport["SA"].ToString().ToUpper()))
                                    idCol = listeSA[enrImport["SA"].ToString().ToUpper()];
                                else if (listeSA.ContainsKey("COL_FIXE"))
                                    idCol = listeSA["COL_FIXE"];

                                IRange cell = feuille.Sheet.Cells[idLigne, idCol];
                                // A locked cell refuses the value. Under the RTC software type, a
                                // locked cell with interior colour index 43 is reported as C111,
                                // and any other locked cell as C110. Marking a reused row false
                                // also drops the total built from earlier lines.
                                if (cell.Locked)
                                {
                                    if (Etat.TypeLogicel == Etat.EnumTypeLogicel.RTC && cell.Interior.ColorIndex == 43)
                                    {
                                        AjouterErreurDsControl(ref datasetRapport, "C111", "Valeur non importée car la cellule est remplie automatiquement par ARCAnH", preInt + "Cellule : " + cell.Address.Replace("$", "") + " Code ligne : " + enrImport["COMPTE"].ToString() + " / Code colonne : " + enrImport["SA"].ToString(), false, numLigne);
                                    }
                                    else
                                    {
                                        AjouterErreurDsControl(ref datasetRapport, "C110", "Valeur non importée car la cellule est verrouillée", preInt + "Cellule : " + cell.Address.Replace("$", "") + " Code ligne : " + enrImport["COMPTE"].ToString() + " / Code colonne : " + enrImport["SA"].ToString(), false, numLigne);
                                    }

                                    enrImport["IMPORT_OK"] = false;
                                }
                                else
                                {
                                    // A non-numeric value is refused only for cells not formatted
                                    // as text, and only when empty values are not allowed. In
                                    // workbook mode, a value starting with "=" also passes,
                                    // because IntegrerImport writes it as a formula.
                                    bool montantnonnumerique = false;

                                    if (!ImportClasseur && cell.NumberFormatType != NumberFormatType.Text && !valeurNumerique && !CellVideAuth)
                                        montantnonnumerique = true;
                                    else if (ImportClasseur && !montantTxt.StartsWith("=") && cell.NumberFormatType != NumberFormatType.Text && !valeurNumerique && !CellVideAuth)
                                        montantnonnumerique = true;

                                    // These branches are exclusive, so a refused value is not
                                    // sign-checked or converted. In a percent cell, 12.5 is stored
                                    // as 0.125; a second line of 5 for the same cell then gives
                                    // 0.125 + 0.05 = 0.175.
                                    if (montantnonnumerique)
                                    {
                                        AjouterErreurDsControl(ref datasetRapport, "C106", "Valeur numérique attendue avec un point comme séparateur de décimale", preInt + ligneImport, false, numLigne);
                                        enrImport["IMPORT_OK"] = false;
                                    }
                                    else if (cell.NumberFormatType != NumberFormatType.Text && montant < 0 && feuille.MontantNegatifInterdit)
                                    {
                                        AjouterErreurDsControl(ref datasetRapport, "C107", "Le montant ne doit pas être négatif pour cette phase", preInt + ligneImport, false, numLigne);
                                        enrImport["IMPORT_OK"] = false;
                                    }
                                    else if (cell.NumberFormatType == NumberFormatType.Percent)
                                    {
                                        // Only this line's amount is divided: a reused row's total is already a fraction
                                        enrImport["MONTANT"] = cumul + montant / 100;
                                    }

                                    // For a non-text cell with data validation, the candidate is
                                    // written into the cell with '.' turned into ',' so the
                                    // sheet's own rule can judge it. On failure the earlier value
                                    // is put back. On success the trial value stays until
                                    // IntegrerImport writes the row again.
                                    if (cell.HasValidation && cell.NumberFormatType != NumberFormatType.Text)
                                    {//controle pourcentage / nombre
                                        object ValeurCellule = null;
                                        // Errors while reading the validation are ignored. If one
                                        // occurs before the cell value is read, the value restored
                                        // on failure is null.
                                        try
                                        {
                                            IValidation valide = cell.Validation;
                                            SpreadsheetGear.ValidationType tValid = valide.Type;
                                            ValeurCellule = cell.Value;
                                        }
                                        catch
                                        {
                                            
                                        }
                                        // The text is tried when there is no amount; otherwise the
                                        // amount is tried, which may be a running total.
                                        if (enrImport["MONTANT"].Equals(System.DBNull.Value) && enrImport["TEXTE"].ToString() != string.Empty)
                                            cell.Value = enrImport["TEXTE"].ToString().Replace(".", ",");
                                        else
                                            cell.Value = enrImport["MONTANT"].ToString().Replace(".", ",");

                                        if (!cell.Validation.Value)
                                        {
                                            AjouterErreurDsControl(ref datasetRapport, "C120", "Valeur non autorisée pour cette cellule", preInt + "Cellule : " + cell.Address.Replace("$", "") + " - Erreur : " + cell.Validation.ErrorMessage + " Valeur : " + enrImport["MONTANT"].ToString(), false, numLigne);
                                            cell.Value = ValeurCellule;
                                            enrImport["IMPORT_OK"] = false;
                                        }
                                    }

                                    // For a text cell receiving text, Formula1 with '=' removed is
                                    // read as a range address on the same sheet. The value must
                                    // equal one of that range's displayed texts, ignoring case. If
                                    // Formula1 cannot be read it stays empty, and no list check is
                                    // made.
                                    if (cell.HasValidation && cell.NumberFormatType == NumberFormatType.Text && enrImport["TEXTE"].ToString() != string.Empty)
                                    {//controle liste
                                        string formula = "";
                                        try
                                        {
                                            formula = cell.Validation.Formula1;
                                        }
                                        catch
                                        {

                                        }

                                        if (cell.HasValidation && formula != "")
                                        {
                                            IRange Valides = feuille.Sheet.Cells[formula.Replace("=", "")];
                                            bool exist = false;
                                            foreach (IRange valide in Valides)
                                            {
                                                if (valide.Text.ToUpper() == enrImport["TEXTE"].ToString().ToUpper())
                                                    exist = true;
                                            }

                                            if (!exist)
                                            {
                                                AjouterErreurDsControl(ref datasetRapport, "C121", "La valeur ne fait pas partie de la liste autorisée", preInt + "Cellule : " + cell.Address.Replace("$", "") + " Valeur : " + enrImport["TEXTE"].ToString(), false, numLigne);
                                                enrImport["IMPORT_OK"] = false;
                                            }
                                        }
                                    }
                                }

                            }

                        }
                    }
                }
                // ligne is null once the loop ends, so this message carries no line text. Outside
                // workbook mode only.
                if (!ImportClasseur && numLigne == 0)
                {
                    AjouterErreurDsControl(ref datasetRapport, "CG000", "Fichier vide.", ligne, false, numLigne);
                }

                // Integration runs once, after every line, even when errors were logged. Lines
                // refused by code or value checks never reached the table, and rows marked
                // IMPORT_OK false are skipped.
                if (numLigne > 0)
                {
                    IntegrerImport(ref datasetRapport, feuille.Sheet, Import, listeComptes, listeSA);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                
                // Runs in finally, so the report is saved and the reader closed even when reading
                // or integrating throws, before the exception leaves the method.
                EnregistrerDsControl(datasetRapport, ExistErreur, numLigne);

                if (sr != null)
                    sr.Close();
            }

            return datasetRapport;
        }

        /// <summary>
        /// Writes accepted rows to the sheet at the same row and column the cell checks used. Any
        /// exception is rethrown, so a call that returns always returns true.
        /// </summary>
        private bool IntegrerImport(ref ImportFichier.dsControle datasetRapport, IWorksheet feuille, DataTable data, Dictionary<string, int> listeComptes, Dictionary<string, int> listeSA)
        {
            bool val = false;
            try
            {
                int nbLigne = 0;
                foreach (DataRow enrData in data.Rows)
                {
                    // IMPORT_OK holds text: a stored false reads back as "False", while an
                    // accepted row holds DBNull, which reads as empty and passes.
                    if (enrData["IMPORT_OK"].ToString().ToLower() == "false")
                        continue;

                    int idLigne = -1;
                    if (listeComptes.ContainsKey(enrData["COMPTE"].ToString().ToUpper()))
                    {
                        nbLigne++;

                        idLigne = listeComptes[enrData["COMPTE"].ToString().ToUpper()];

                        int idCol = -1;
                        if (listeSA.ContainsKey(enrData["SA"].ToString().ToUpper()))
                            idCol = listeSA[enrData["SA"].ToString().ToUpper()];
                        else if (listeSA.ContainsKey("COL_FIXE"))
                            idCol = listeSA["COL_FIXE"];

                        // The lock is checked again before writing. Empty TEXTE writes the amount
                        // with '.' replaced by ','; a row with neither amount nor text, from an
                        // allowed empty value, writes an empty string. TEXTE starting with "="
                        // becomes the cell formula, and any other text is written as the value.
                        if (idCol != -1)
                        {
                            if (!feuille.Cells[idLigne, idCol].Locked)
                                if (enrData["TEXTE"].ToString() == string.Empty)
                                    feuille.Cells[idLigne, idCol].Value = enrData["MONTANT"].ToString().Replace(".", ",");
                                else if (enrData["TEXTE"].ToString().StartsWith("="))
                                    feuille.Cells[idLigne, idCol].Formula = enrData["TEXTE"].ToString();
                                else
                                    feuille.Cells[idLigne, idCol].Value = enrData["TEXTE"].ToString();
                        }
                        else
                            idCol = -1;
                    }
                }
                val = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return val;
        }

        /// <summary>
        /// Single-column overload: only the COL_FIXE column is exported, and empty cells are left
        /// out.
        /// </summary>
        public void ExporterSaisiesFichier(IWorksheet feuille, String repExport, TYPE_FIC typeFic, Dictionary<string, int> listeComptes, int colonneFixe)
        {
            Dictionary<string, int> listeSA = new Dictionary<string, int>();
            listeSA.Add("COL_FIXE", colonneFixe);
            ExporterSaisiesFichier(feuille, repExport, typeFic, listeComptes, listeSA);
        }

        public void ExporterSaisiesFichier(IWorksheet feuille, String repExport, TYPE_FIC typeFic, Dictionary<string, int> listeComptes, Dictionary<string, int> listeSA)
        {
            // Empty cells are left out.
            ExporterSaisiesFichier(feuille, repExport, typeFic, listeComptes, listeSA, false);
        }

        /// <summary>
        /// Writes one line per unlocked cell that has a value, or per unlocked cell when
        /// ExportCellVide is set, in the layout ImporterFichier reads for the same TYPE_FIC. Lines
        /// follow the enumeration order of listeComptes and then of listeSA.
        /// </summary>
        public void ExporterSaisiesFichier(IWorksheet feuille, String repExport, TYPE_FIC typeFic, Dictionary<string, int> listeComptes, Dictionary<string, int> listeSA, bool ExportCellVide)
        {
            // Any trailing backslash is trimmed before one is added, so "rep" and "rep\" give the
            // same path. An existing file is overwritten.
            StreamWriter sw = new StreamWriter(repExport.TrimEnd('\\') + "\\Onglet_" + feuille.Name + ".txt", false, Encoding.Default);
            try
            {
                int i = 0;
                foreach (string code in listeComptes.Keys)
                {
                    string ligne = "";

                    if (typeFic == TYPE_FIC.LIGNE_MNT)
                    {
                        // LIGNE_MNT needs a COL_FIXE entry; without one the indexer throws
                        // KeyNotFoundException.
                        IRange valeur = feuille.Cells[listeComptes[code], listeSA["COL_FIXE"]];
                        if (valeur.Locked)
                            continue;

                        // && binds tighter than ||, so ExportCellVide alone is enough to write the
                        // line, even for an empty cell.
                        if (valeur.Value != null && valeur.Value.ToString() != "" || ExportCellVide)
                        {
                            ligne = code + ";" + FormaterValeur(valeur);

                            sw.WriteLine(ligne);
                        }
                    }
                    else
                        foreach (string key in listeSA.Keys)
                        {
                            // Every key of listeSA is visited, COL_FIXE included when present, and
                            // it is written under that key name.
                            IRange valeur = feuille.Cells[listeComptes[code], listeSA[key]];
                            if (valeur.Locked)
                                continue;

                            if (valeur.Value != null && valeur.Value.ToString() != "" || ExportCellVide)
                            {
                                if (typeFic == TYPE_FIC.LIGNE_COL_MNT)
                                {
                                    ligne = code + ";" + key + ";" + FormaterValeur(valeur);
                                    sw.WriteLine(ligne);
                                }
                                else
                                {
                                    // The other types split the code into base and suffix.
                                    // Removing PS, PA, PM and AutresDep from "X12PA" leaves "X12",
                                    // and removing "X12" from the code leaves "PA"; the two are
                                    // written as separate fields.
                                    string codeL = code.Replace("PS", "").Replace("PA", "").Replace("PM","").Replace("AutresDep","");
                                    string codeL2 = code.Replace(codeL, "");
                                    ligne = codeL + ";" + codeL2 + ";" + key + ";" + FormaterValeur(valeur);
                                    sw.WriteLine(ligne);
                                }
                            }
                        }
                    i++;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                
                // Closed in finally, so the file is flushed and released even when reading a cell
                // throws.
                if (sw != null)
                    sw.Close();
            }
        }


        /// <summary>
        /// Turns a cell into export text. In workbook mode, a formula without a link to an
        /// .xls/.xlsx file is exported as the formula itself. Otherwise the value is written:
        /// percentages are scaled by 100, and doubles shown in exponent form are spelled out.
        /// Before that, a workbook-mode cell that links to such a file and shows an error has the
        /// linked workbook opened.
        /// </summary>
        private string FormaterValeur(IRange cell)
        {
            string cellValue = "";

            //recherche si on est sur un export classeur -> mettre la formule si elle n'est pas sur ARCANH
            if (ImportClasseur && (cell.Formula.ToLower().IndexOf(".xlsx]") >= 0 || cell.Formula.ToLower().IndexOf(".xls]") >= 0))
            {//si le classeur ne trouve pas la page -> on demande à l'utilisateur

                if (cell.ValueType == SpreadsheetGear.ValueType.Error)//REF
                {
                    // The linked path is the text between the first '[' and the first ']', so
                    // "='[Source.xlsx]Feuil1'!A1" gives Source.xlsx.
                    string location = cell.Formula.Substring(cell.Formula.IndexOf('[') + 1, (cell.Formula.IndexOf(']') - cell.Formula.IndexOf('[') - 1));

                    string oriLocation = "";
                    if (File.Exists(location))
                        oriLocation = location;

                    // The user is asked for the file when the linked path is not found on disk.
                    // Cancelling leaves oriLocation empty, so nothing is opened below.
                    if (cell.WorkbookSet.Workbooks[oriLocation] == null && !File.Exists(oriLocation))//si pas déjà ouvert ou deja trouvé
                    {
                        //demander le fichier 
                        OpenFileDialog lOpenFileDialog = new OpenFileDialog();
                        lOpenFileDialog.Title = "  **  FICHIER EXTERNE DÉTECTÉ : veuillez sélectionner le fichier '" + location + "'";
                        if (lOpenFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            oriLocation = lOpenFileDialog.FileName;
                        }
                        Cursor.Current = Cursors.WaitCursor;
                    }

                    // Opening the file in the cell's own workbook set gives the external link a
                    // workbook to read from.
                    if(File.Exists(oriLocation) && cell.WorkbookSet.Workbooks[oriLocation] == null)
                    {
                        //ouvrir le classeur à sa cote 
                        cell.WorkbookSet.Workbooks.Open(oriLocation);
                    }
                }
            }


            // Formulas that refer to another .xls/.xlsx file are not exported as formulas; their
            // value is exported instead.
            if (ImportClasseur && cell.Formula.StartsWith("=") && cell.Formula.ToLower().IndexOf(".xlsx]") < 0 
                && cell.Formula.ToLower().IndexOf(".xls]") < 0)//on exporte la formule si pas de lien externe vers fichier
            {
                cellValue = cell.Formula;
            }
            else if (cell.Value != null)
            {
                // A percent cell holds a fraction, so 0.15 is exported as 15, matching the
                // division by 100 on import.
                if (cell.NumberFormatType == NumberFormatType.Percent)
                {
                    double pourCent = 0;
                    if (Double.TryParse(cell.Value.ToString(), out pourCent))
                        cellValue = (pourCent * 100).ToString();
                }
                else
                {
                    cellValue = cell.Value.ToString();
                    // A double whose text uses exponent notation, such as 1E-05, is rewritten with
                    // up to 339 optional decimals as 0.00001. This fixed form is one the import's
                    // decimal parse can read.
                    if (cell.NumberFormatType != NumberFormatType.Text && cell.Value is double && cellValue.Contains("E"))
                        cellValue = ((Double)cell.Value).ToString("0." + new string('#', 339));
                }
            }

                return cellValue;
        }

        /// <summary>
        /// Formats from the cell's entry text rather than its value, turning commas into points for
        /// text values. Percentages are scaled by 100 as in FormaterValeur.
        /// </summary>
        private string FormaterValeurOLD(IRange cell)
        {
            string cellValue = "";

            if (cell.Value != null)
            {
                if (cell.NumberFormatType == NumberFormatType.Percent)
                {
                    double pourCent = 0;
                    if (Double.TryParse(cell.Value.ToString(), out pourCent))
                        cellValue = (pourCent * 100).ToString();
                }
                else if (cell.ValueType == SpreadsheetGear.ValueType.Text)
                    cellValue = cell.Entry.Replace(',', '.');
                else
                    cellValue = cell.Entry;
            }

            return cellValue;       
        }



    }
}
