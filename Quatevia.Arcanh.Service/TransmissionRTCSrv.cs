using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

using SpreadsheetGear;

using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.Outils.ZipLib;

namespace Quatevia.Arcanh.Service
{
    public class TransmissionRTCSrv : TransmissionBaseSrv
    {
        #region Attributs

        private ClasseurRTCSrv _classeurSrv;
        private EtablissementBase _etab = Quatevia.ArcanhBase.Domaine.Etat.Etablissement;
        private EtablissementSrv _etabSrv = new EtablissementSrv();
        private SAC_MCOSrv _sacMCO_Srv = new SAC_MCOSrv();
        private SAC_SSRSrv _sacSSR_Srv = new SAC_SSRSrv();
        private SAMT_Srv _samtSrv = new SAMT_Srv();
        private SAMTPlateauxSrv _samtPlateauxSrv = new SAMTPlateauxSrv();
        private SAMBU_PSYSrv _saAMBUSrv = new SAMBU_PSYSrv();
        private SAC_PSYSrv _sacPSY_Srv = new SAC_PSYSrv();

        private const string EXT_FIC_EXCEL = "0-rtc.xlsx";
        private const string EXT_AANA_HTML = "00aana.html";
        private const string EXT_AANA = "00aana.txt";
        private const string EXT_IMPORT_DATA_ZIP = "import_data.zip";
        public bool CorrespSA_ATransmettre;
        #endregion

        public TransmissionRTCSrv()
        {
            if (Quatevia.ArcanhBase.Domaine.Etat.Etablissement != null)
            {
                _prefixeFichier = Quatevia.ArcanhBase.Domaine.Etat.Etablissement.Finess + "." + Quatevia.ArcanhBase.Domaine.Etat.Annee + ".rtc.";
            }
        }

        /// <summary>
        /// Génération de l'archive des fichiers de l'établissement.
        /// </summary>
        /// <param name="cheminArchive"></param>
        public override bool GenererArchiveArcanH(string cheminArchive, string repExportArchive)
        {
            // Méthode à exploiter si d'autres messages sont à paramétrer pour les cas d'erreur en V1 classeur MCO
            Exception exSynchro = new Exception("Problème de synchronisation entre votre classeur et vos données paramètrées");

            try
            {
                // There are five progress steps: the workbook, the transmission files, the
                // import_data.zip file (FichierImport_ZIP), the AANA files and the archive.
                _nbEtapes = 5;
                _compteurEtapes = 0;

                if (_progression != null)
                    _progression(_nbEtapes, ++_compteurEtapes, "Génération du classeur");

                // Supprimer le contenu du répertoire temporaire
                if (Directory.Exists(Etat.CheminEPMSI))
                {
                    try
                    {
                        // A second identical attempt follows if this one fails. Only the second
                        // failure is reported to the user.
                        Directory.Delete(Etat.CheminEPMSI, true);
                    }
                    catch (Exception ex)
                    {
                        // Tentative effectuée après dé-verouiller le fichier en cas d'Explorateur Windows ouvert sur le rep
                        try
                        {
                            Directory.Delete(Etat.CheminEPMSI, true);
                        }
                        catch (Exception ex1)
                        {
                            throw new ArcanhException("Erreur sur la suppression du répertoire temporaire '" + Etat.CheminEPMSI + "'"
                                + "\nVeuillez vérifier qu'aucun Explorateur Windows pointe sur ce répertoire et qu'aucun de ses fichiers ne soit ouvert.",
                                "TransmissionMCOSrv.GenererArchive");
                        }
                    }
                }
                // Recréer le répertoire temporaire pour l'export des fichiers les uns à la suite des autres
                Directory.CreateDirectory(Etat.CheminEPMSI);

                #region Génération du classeur

                // Générer le classeur
                _classeurSrv = new ClasseurRTCSrv();

                if (Etat.ClasseurAGenerer)
                {
                    // A freshly generated workbook is saved right away. The version check below
                    // then applies to the workbook just generated, or to the current workbook that
                    // was opened.
                    _workBook = _classeurSrv.GenererClasseur(null);
                    try
                    {
                        _classeurSrv.EnregistrerClasseur();
                    }
                    catch (ArcanhException ex)
                    {
                        throw (ex);
                    }
                }
                else // On ouvre le classeur en cours
                {
                    _workBook = _classeurSrv.OuvrirClasseurCourant();
                }

                // Version du classeur chargé : contrôle de sa dernière version par rapport à l'application
                if (_classeurSrv.VersionClasseurCharge != Etat.VersionProduit)
                {
                    throw new ArcanhException("La version du classeur en cours ne correspond pas à la dernière version attendue. " +
                                              "Veuillez effectuer sa mise à jour en le générant de nouveau. " +
                                              "Si le problème persiste merci de contactez l'QUATEVIA.", "Controle version du classeur")
                    {AfficherStackTrace = false};
                }

                // Contrôle adresse email saisie
                if (!_classeurSrv.ControlerAdresseEmail())
                {
                    throw new ArcanhException("Vous devez saisir au moins une adresse email valide dans l’onglet Identification.", "Controle onglet Identification")
                    {AfficherStackTrace = false};
                }

                if (_progression != null)
                    _progression(_nbEtapes, ++_compteurEtapes, "Génération des fichiers pour la transmission");

                // Déverrouiller classeur(correctif provisoire : il n'arrive pas toujours à être déverouillé dans _classeurSrv)
                _workBook.WorkbookSet.GetLock();
                _classeurSrv.InitVariables();

                // Zippage de l'instantané
                if (!FichierImport_ZIP()) throw exSynchro;

                #endregion

                // Line masking is applied before protection and saving, so the saved copy and the
                // value files reflect it.
                _classeurSrv.GererMasquageLigneAvantExport();

                // Génération du fichier Excel pour la transmission
                if (!Directory.Exists(Etat.CheminEPMSI))
                {
                    Directory.CreateDirectory(Etat.CheminEPMSI);
                }

                // Protéger les feuilles en écritures des utilisateurs
                _classeurSrv.ProtegeTout(_workBook, true);

                // Sauver le classeur complet
                _workBook.SaveAs(Etat.CheminEPMSI + _prefixeFichier + EXT_FIC_EXCEL, FileFormat.OpenXMLWorkbook);

                // Crypter le classeur de sortie
                ClasseurBaseSrv.CrypteDecrypteClasseur(Etat.CheminEPMSI + _prefixeFichier + EXT_FIC_EXCEL, false);

                // Fichiers de sortie du classeur
                ArrayList tabFichiersResultat = FichiersSortieClasseurRTC(Etat.CheminEPMSI);
                var transcoSrv = new TranscodageSrv();

                if (_progression != null)
                    _progression(_nbEtapes, ++_compteurEtapes, "Génération du fichier 00aana.txt");

                if (CorrespSA_ATransmettre) // CRID 0000176
                {
                    // Fichier AANA.txt
                    if (!transcoSrv.Fichier_AANA(Etat.CheminEPMSI + _prefixeFichier + EXT_AANA)) throw exSynchro;

                    // Fichier AANA.html
                    if (!transcoSrv.Fichier_AANA_HTML(Etat.CheminEPMSI + _prefixeFichier + EXT_AANA_HTML)) throw exSynchro;
                }
                else
                {
                    // When correspondence is not transmitted, empty AANA files are still created.
                    // Both files are always added to the archive, so they must exist.
                    new StreamWriter(Etat.CheminEPMSI + _prefixeFichier + EXT_AANA, false, Encoding.Default).Close();
                    new StreamWriter(Etat.CheminEPMSI + _prefixeFichier + EXT_AANA_HTML, false, Encoding.Default).Close();
                }

                // Ajouter les fichiers à archiver
                tabFichiersResultat.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_FIC_EXCEL);
                tabFichiersResultat.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_IMPORT_DATA_ZIP);

                tabFichiersResultat.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_AANA);
                tabFichiersResultat.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_AANA_HTML);

                if (_progression != null)
                    _progression(_nbEtapes, ++_compteurEtapes, "Préparation de l'archive");

                // Génération du fichier Zip des sorties
                var res = GenererArchiveEpopRTC(tabFichiersResultat, cheminArchive, repExportArchive);

                // Rafraîchir le tableau de bord
                if (_progression != null)
                    _progression(0, 0, null);
                // The progress callback is reset with zeros before returning, to refresh the
                // dashboard.
                return res;
            }
            catch (ArcanhException e)
            {
                // Application exceptions are passed through unchanged. Any other exception is
                // wrapped with its message.
                throw e;
            }
            catch (Exception e)
            {
                throw new ArcanhException("Une erreur s'est produite à la génération de l'archive : " + e.Message, "TransmissionMCOSrv.GenererArchive");
            }
            finally
            {
                // The lock is taken again when the sheet exports have released it, then the
                // workbook is closed.
                if (_workBook != null && !_workBook.WorkbookSet.HasLock)
                    _workBook.WorkbookSet.GetLock();
                if (_workBook != null)
                    _workBook.Close();
            }
        }





        #region -----------------FICHIER IMPORT XML DANS ZIP (FEUILLES DE SAISIE ARCANH) ---------

        /// <summary>
        /// Créée le fichier ZIP généré pour l'import dans Excel
        /// </summary>
        /// <returns></returns>
        private bool FichierImport_ZIP()
        {
            try
            {
                if (_progression != null)
                    _progression(_nbEtapes, ++_compteurEtapes, "Génération du fichier import_data.zip");

                // Supprimer le contenu du répertoire temporaire
                var fic = new FileInfo(Etat.CheminEPMSI + _prefixeFichier + EXT_IMPORT_DATA_ZIP);
                string ficDir = Etat.CheminEPMSI + "Fic_import\\";
                // The import folder is rebuilt from scratch so no parameter files from an earlier
                // run end up in the zip.
                if (Directory.Exists(ficDir)) Directory.Delete(ficDir, true);
                Directory.CreateDirectory(ficDir);

                // Générer param_IDENT
                _etabSrv.GenererFichierExportParam(ficDir + "Param_IDENT.txt");

                // Générer param SAC_MCO
                if (Etat.Etablissement.SanitaireMCO == true)
                    _sacMCO_Srv.GenererFichierExportParam(ficDir + "Param_SAC_MCO.txt");

                // Générer param_ACTSPEC_MCO si MCO ou HAD (champ spécial du référentiel par activité)
                if (Etat.Etablissement.SanitaireMCO == true || Etat.Etablissement.SanitaireHAD == true)
                {
                    var srvSpec = new SABAseSrv(SABAseSrv.TypeTableSAListe.MCOPrelDonneesRsfa);
                    srvSpec.GenererFichierExportParam(ficDir + "Param_ActSpecMCO.txt");
                }
                // Générer param_SAC_SSR
                if (Etat.Etablissement.SanitaireSSR == true)
                {
                    _sacSSR_Srv.GenererFichierExportParam(ficDir + "Param_SAC_SSR.txt");
                    _samtPlateauxSrv.GenererFichierExportParam(ficDir + "Param_SAMT_PLATEAUX.txt");

                    // Générer param_ACTSPEC_SSR (champ spécial du référentiel par activité)
                    var srvSAListeSpec = new SABAseSrv(SABAseSrv.TypeTableSAListe.SSRActSpec);
                    srvSAListeSpec.GenererFichierExportParam(ficDir + "Param_ActSpecSSR.txt");
                }

                // Générer param_SAC_SAMBU_PSY
                if (Etat.Etablissement.SanitairePSY == true)
                {
                    _sacPSY_Srv.GenererFichierExportParam(ficDir + "Param_SAC_PSY.txt");
                    _saAMBUSrv.GenererFichierExportParam(ficDir + "Param_SAMBU_PSY.txt");

                    // Générer param_ACTSPEC_PSY (champ spécial du référentiel par activité)
                    var srvSpec = new SABAseSrv(SABAseSrv.TypeTableSAListe.PSYActSpec);
                    srvSpec.GenererFichierExportParam(ficDir + "Param_ActSpecPSY.txt");
                }
                // Générer param_SAMT
                _samtSrv.GenererFichierExportParam(ficDir + "Param_SAMT.txt");

                // Générer param Budget Annexe

                var srvBudgetAnnexe = new SABAseSrv(SABAseSrv.TypeTableSAListe.BudgetAnnexe);
                srvBudgetAnnexe.GenererFichierExportParam(ficDir + "Param_Budget_Annexe.txt");


                // Générer param Consultations Externes
                var srvConsultExt = new SABAseSrv(SABAseSrv.TypeTableSAListe.ConsultExterne);
                srvConsultExt.GenererFichierExportParam(ficDir + "Param_Consult_Externe.txt");

                // Générer param LGG
                var lggRTCSrv = new LGG_RTCSrv();
                // The LGG data is loaded here, but no file is written at this step.
                lggRTCSrv.ObtenirLGG_RTC(Etat.Etablissement.Id);

                // Exporter les fichiers individuellement par feuille
                _classeurSrv.ExporterDonneesSaisies(ficDir);

                // Zipper les fichiers de chaque feuille
                var zip = new QuateviaZipNetLib
                              {
                                  FolderToZip = ficDir,
                                  ZipFileName = fic.FullName
                              };
                // Zipping runs after the per-sheet export, so the zip holds both the parameter
                // files and the sheet files.
                zip.ZipFolder();

                // This method either returns true or throws, so the caller's false branch is never
                // reached from here.
                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "FichierExport_ZIP");
            }
        }

        #endregion




        #region Fichier de sortie d'un classeur RTC

        private ArrayList FichiersSortieClasseurRTC(string repFic)
        {
            try
            {
                // Créer le répertoire de sortie
                Directory.CreateDirectory(repFic);

                var listeFichiersImportConsolidation = new ArrayList();

                int numFic = 0;
                foreach (string nomFicExport in _classeurSrv.FeuillesRTC.Keys)
                {
                    numFic += 1;
                    FeuilleRTC feuilleRTC = _classeurSrv.FeuillesRTC[nomFicExport];

                    // Générer le fichier CSV de la feuille si la feuille génère un fichier éponyme
                    if (feuilleRTC.ColCodeSortie == -1)
                        continue;

                    var debut = 1;
                    // File names come from the sheet key. " & " is replaced before the single
                    // space, otherwise it would end up as "___". Dots and the listed accented
                    // vowels are stripped or flattened. Two keys that normalise to the same name
                    // would overwrite each other's file.
                    string nomFichierExport = nomFicExport.Replace(" & ", "_").Replace(".", "").Replace(" ", "_").Replace("é", "e")
                                              .Replace("è", "e").Replace("ê", "e").Replace("à", "a").Replace("ô", "o");
                    var pathComplet = repFic + _prefixeFichier + nomFichierExport.ToLower() + ".txt";

                    if (feuilleRTC.LignesCodeSortie.Count > 0)
                    {
                        // Each series uses the marker rows held in LignesCodeSortie under the keys
                        // "LIG_SORTIE_1" to "LIG_SORTIE_n". Series 1 runs from TabLigneDeb to the
                        // LIG_SORTIE_2 marker row - 1. A middle series k runs from marker k + 1 to
                        // marker k+1 - 1. The last series runs from marker n + 1 to TabLigneFin.
                        // For example, with markers 10, 30 and 50, TabLigneDeb 5 and TabLigneFin
                        // 80, the series cover rows 5-29, 31-49 and 51-80. Exactly one marker
                        // would make series 1 also the last, and it would look up the missing key
                        // "LIG_SORTIE_2".
                        for (int NumSerie = 1; NumSerie <= feuilleRTC.LignesCodeSortie.Keys.Count; NumSerie++)
                        {
                            int fin = 0;
                            if (NumSerie == 1)
                            {
                                debut = feuilleRTC.TabLigneDeb;
                                fin = feuilleRTC.LignesCodeSortie["LIG_SORTIE_" + (NumSerie + 1)] - 1;
                            }
                            else if (NumSerie == feuilleRTC.LignesCodeSortie.Keys.Count)
                            {
                                debut = feuilleRTC.LignesCodeSortie["LIG_SORTIE_" + NumSerie] + 1;
                                fin = feuilleRTC.TabLigneFin;
                            }
                            else
                            {
                                debut = feuilleRTC.LignesCodeSortie["LIG_SORTIE_" + NumSerie] + 1;
                                fin = feuilleRTC.LignesCodeSortie["LIG_SORTIE_" + (NumSerie + 1)] - 1;
                            }

                            // The ".txt$" pattern is anchored, so only the final extension gets
                            // the series suffix. For example, "x.rtc.feuille.txt" becomes
                            // "x.rtc.feuille_2.txt" for series 2. Each series writes its own file
                            // and adds it to the archive list.
                            string nouveauFicExport = Regex.Replace(pathComplet, ".txt$", "_" + NumSerie + ".txt");

                            // Each series reads its column codes from its own marker row, so
                            // different series on one sheet can export different column codes.
                            FichierSortieFeuilleRTC(feuilleRTC, nouveauFicExport, feuilleRTC.LignesCodeSortie["LIG_SORTIE_" + NumSerie],
                                                    feuilleRTC.ColCodeSortie, null, debut, fin);

                            listeFichiersImportConsolidation.Add(nouveauFicExport);
                        }
                    }
                    else
                    {
                        // Sheets without series markers are exported in one pass. The row range is
                        // left null, so the defaults of rows 1 to 1000 apply.
                        FichierSortieFeuilleRTC(feuilleRTC, pathComplet, feuilleRTC.LigneCodeSA, feuilleRTC.ColCodeSortie, null, null, null);
                        listeFichiersImportConsolidation.Add(pathComplet);
                    }
                }
                return listeFichiersImportConsolidation;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "FichiersSortieClasseurRTC");
            }
        }

        protected bool FichierSortieFeuilleRTC(FeuilleRTC feuilleARC, string nomFichierExport, int ligneCodeSA, int colCodeSortie, int? indexUneSeuleColonne /* Evol QUATEVIA 1102 - 1202 */,
                                                          int? ligneDebut, int? ligneFin)
        {
            StreamWriter writer = null;
            try
            {
                // The workbook lock is taken here when it is not already held, and the finally
                // block always releases it. After the first sheet, the lock taken in
                // GenererArchiveArcanH is therefore no longer held.
                if (!feuilleARC.Sheet.Workbook.WorkbookSet.HasLock) feuilleARC.Sheet.Workbook.WorkbookSet.GetLock();

                // Ouvrir le fichier CSV general
                writer = new StreamWriter(nomFichierExport, false, Encoding.Default);

                // Récupérer la feuille active
                IWorksheet feuille = feuilleARC.Sheet;

                // La feuille n'est pas visible ? on n'extrait pas son contenu
                if (feuille.Visible != SpreadsheetGear.SheetVisibility.Visible)
                    return true;

                var dicCodes = new Dictionary<string, int>();

                // Récupérer les codes des colonnes de la feuille des codes SA (ligne LigneCodeSA)
                if (indexUneSeuleColonne.HasValue) // Cas du fichier rtc 0103 (Bilan Social) qui a un Code SA unique avec une seule ligne de code et 12 colonnes sur une ligne
                {
                    // In single-column mode one column is exported, and each line is
                    // "rowCode;value" with no column code.
                    dicCodes.Add("UnCode", indexUneSeuleColonne.Value);
                }
                else
                {
                    for (int numCol = feuilleARC.TabColDeb; numCol <= feuilleARC.TabColFin; numCol++)
                    {
                        // The import code column is skipped unless it is also the output code
                        // column. Otherwise its codes would be exported as data.
                        if (numCol == feuilleARC.ColCodeImport && feuilleARC.ColCodeImport != feuilleARC.ColCodeSortie)
                            continue;

                        var codeCol = feuilleARC.Sheet.Cells[ligneCodeSA, numCol].Text.Trim();

                        // A column is kept only if its code is non-empty, is not "0", is not
                        // hidden, and does not start with "commentaire" or "libre" in any case. A
                        // duplicate code aborts the whole export, and the message gives the
                        // address of the cell.
                        if (codeCol.Trim() != string.Empty && codeCol != "0" && !feuilleARC.Sheet.Cells[ligneCodeSA, numCol].Columns.Hidden
                            && !codeCol.ToLower().StartsWith("commentaire") && !codeCol.ToLower().StartsWith("libre")) // on supprime les cols de commentaires
                        {
                            if (!dicCodes.ContainsKey(codeCol))
                                dicCodes.Add(codeCol, numCol);
                            else
                            {
                                throw new ArcanhException("Code de sortie en double : " + feuille.Name + "." + feuilleARC.Sheet.Cells[ligneCodeSA, numCol].Address,
                                    "Génération fichier de sortie");
                            }
                        }
                    }
                }

                // Récupérer les codes des lignes  de la feuille des codes SA (ligne LigneCodeSA)
                var dicLignes = new Dictionary<string, int>();

                // When no range is passed, rows 1 to 1000 are scanned, so codes beyond row 1000
                // are ignored.
                if (!ligneDebut.HasValue) ligneDebut = 1;
                if (!ligneFin.HasValue) ligneFin = 1000;

                for (int numLigne = ligneDebut.Value; numLigne <= ligneFin; numLigne++)
                {
                    string codeLigne = feuilleARC.Sheet.Cells[numLigne, colCodeSortie].Text.Trim();
                    if (codeLigne != string.Empty && codeLigne != "0")
                    {
                        // Hidden rows are still exported when column 0 of the row contains
                        // "MASQUER" in any case. Visible rows are always considered. A duplicate
                        // row code aborts the export.
                        if (!feuilleARC.Sheet.Cells[numLigne, colCodeSortie].Rows.Hidden ||
                            (feuilleARC.Sheet.Cells[numLigne, colCodeSortie].Rows.Hidden && feuilleARC.Sheet.Cells[numLigne, 0].Cells.Text.ToUpper().Contains("MASQUER")))
                        {
                            if (!dicLignes.ContainsKey(codeLigne))
                                dicLignes.Add(codeLigne, numLigne);
                            else
                                throw new ArcanhException("Code de sortie en double : " + feuille.Name + "." + feuilleARC.Sheet.Cells[numLigne, colCodeSortie].Address,
                                    "Génération fichier de sortie");
                        }
                    }
                }

                // Pour chaque case, recopier son input dans le fichier de sortie si la feuille et la ligne concernées ne sont pas masquées
                foreach (string codeCol in dicCodes.Keys)
                {
                    // Codes containing Ø or Ú mark control cells, and they are never written.
                    if (codeCol.Contains("Ø") || codeCol.Contains("Ú")) continue; // on omet les colonnes de codes de contrôle : CodeCtrl|

                    int numCol = dicCodes[codeCol];

                    foreach (string codeLig in dicLignes.Keys)
                    {
                        if (codeLig.Contains("Ø") || codeLig.Contains("Ú")) continue; // on omet les lignes de codes de contrôle : CodeCtrl|

                        var ligneExport = dicLignes[codeLig];

                        if (indexUneSeuleColonne.HasValue) // pour rtc 0103
                        {
                            string valeur = FormaterValeurFichierSortie(feuille.Cells[ligneExport, numCol]);
                            // Cells whose formatted value is empty are left out, so the file lists
                            // only filled cells. Lines have the form "rowCode;colCode;value", and
                            // the text uses the system ANSI encoding.
                            if (!String.IsNullOrEmpty(valeur))
                            {
                                writer.WriteLine(codeLig + ";" + valeur);
                            }
                        }
                        else
                        {
                            string valeur = FormaterValeurFichierSortie(feuille.Cells[ligneExport, numCol]);
                            if (!String.IsNullOrEmpty(valeur))
                            {
                                writer.WriteLine(codeLig + ";" + codeCol + ";" + valeur);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "FichierSortieFeuilleRTC - " + feuilleARC.Nom);
            }
            finally
            {
                if (writer != null) writer.Close();
                if (feuilleARC.Sheet.Workbook.WorkbookSet.HasLock) feuilleARC.Sheet.Workbook.WorkbookSet.ReleaseLock();
            }
        }

        #endregion




    }
}
