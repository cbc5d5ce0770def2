/*
 * Builds the two ENC transmission outputs of the current establishment from its saved parameters
 * and its workbook. ExporterVersAramis writes a data.txt header and an SA_ARCANH.txt list of
 * activity sections to the work folder, then zips them and copies the archive to the user's
 * folder. GenererArchiveArcanH empties the EPMSI folder, generates or opens the workbook, saves a
 * copy, writes the two correspondence files, one SAS file per sheet range and an import_data.zip
 * of parameter exports, then packs all these named files with GenererArchiveEpop. Both methods
 * assign _classeurSrv and _workBook before the helpers read them, take the workbook set lock
 * before reading sheets, and name files from the _prefixeFichier set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Domaine;
using System.IO;
using Quatevia.Outils.ZipLib;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using System.Collections;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// ENC variant of TransmissionBaseSrv; it supplies the base with its own archive generation and
    /// adds the export of section lists for Aramis.
    /// </summary>
    public class TransmissionENCSrv : TransmissionBaseSrv
    {
        
        #region Variables
        /// <summary>
        /// Created anew in each public method and left in place, so FichiersSortie_SAS and
        /// FichierImportDATA_ZIP only work after GenererArchiveArcanH has assigned it and called
        /// InitVariables.
        /// </summary>
        ClasseurENCSrv _classeurSrv;

        //nom des fichiers générés
        const string EXT_FIC_EXCEL = "13ec.xlsx";
        /// <summary>
        /// These suffixes are appended to _prefixeFichier, so with Finess F, year A and first field
        /// MCO the workbook copy is named "F.A.encmco.13ec.xlsx".
        /// </summary>
        const string EXT_CORRESP_HTML = "00adnd.html";
        const string EXT_CORREP = "00adnd.txt";
        const string EXT_IMPORT_DATA_ZIP = "import_data.zip";

        /// <summary>
        /// Field initialisers run before the constructor body, so this cast reads the establishment
        /// before the null check in the constructor happens. _etab is null when no establishment is loaded.
        /// </summary>
        EtablissementENC _etab = (EtablissementENC)Etat.Etablissement;
        EtablissementSrv _etabSrv = new EtablissementSrv();
        SAC_MCOSrv _sacMCO_Srv = new SAC_MCOSrv();
        SAC_SSRSrv _sacSSR_Srv = new SAC_SSRSrv();
        SAMT_Srv _samtSrv = new SAMT_Srv();
        SAMTMetierSrv _samtMetierSrv = new SAMTMetierSrv();
        SAMTPlateauxSrv _samtPlateauxSrv = new SAMTPlateauxSrv();
        SAIntervenantSrv _saIntervSrv = new SAIntervenantSrv();
        #endregion

        #region Constructeurs
        public TransmissionENCSrv()
            : base()
        {
            // The prefix reads ListeChampEnc[0], so an establishment needs at least one ENC field
            // or this index throws; with no establishment loaded the prefix keeps whatever value
            // the base gives it.
            if (Etat.Etablissement != null)
                _prefixeFichier = Etat.Etablissement.Finess + "." + Etat.Annee + ".enc" + Etat.Etablissement.ListeChampEnc[0].ToLower() + ".";
        }
        #endregion

        /// <summary>
        /// Export vers Aramis
        /// </summary>
        /// <param name="cheminExportUtil"></param>
        /// <param name="progresssion"></param>
        /// <returns></returns>
        public FileInfo ExporterVersAramis(string cheminExportUtil, RoutineProgression progresssion)
        {
            // Declared outside the try so the finally block can close the section list whether the
            // method returns or throws.
            StreamWriter sw = null;
            try
            {
                // Progress calls pass (total steps, current step, message); this export has three
                // steps and the final call passes 0, 0 and null.
                if (progresssion != null) progresssion(3, 1, "Génération du fichier data.txt");
                if (!Directory.Exists(Etat.CheminExportAramis))
                {
                    Directory.CreateDirectory(Etat.CheminExportAramis);
                }

                //purge du rep de travail
                if (Directory.Exists(Etat.CheminTravail))
                {
                    try
                    {
                        // A failed purge is ignored, and CreateDirectory on a folder that still
                        // exists does not fail, so older files can remain; the two files written
                        // below are opened with append set to false and are overwritten.
                        Directory.Delete(Etat.CheminTravail, true);
                    }
                    catch { }
                }
                Directory.CreateDirectory(Etat.CheminTravail);

                //creation et ecriture du fic data.txt
                StreamWriter swData;
                string cheminFicData = Etat.CheminTravail + "data.txt";
                swData = new StreamWriter(cheminFicData, false, Encoding.Default);

                DateTime dGen = DateTime.Now;
                // data.txt holds four lines in this order: generation time as day-month-year with
                // 24-hour clock, Finess, company name, and "public" or "prive".
                swData.WriteLine(dGen.ToString("dd-MM-yyyy HH:mm:ss"));
                swData.WriteLine(_etab.Finess);
                swData.WriteLine(_etab.RaisonSociale);
                swData.WriteLine((_etab.EtablissementPublic ? "public" : "prive"));

                swData.Close();

                //Fic sa export Aramis
                if (progresssion != null) progresssion(3, 2, "Génération du fichier SA_ARCANH.txt");
                string cheminFic = Etat.CheminTravail + "SA_ARCANH.txt";
                sw = new StreamWriter(cheminFic, false, Encoding.Default);

                foreach (SABase sa in _sacMCO_Srv.ObtenirLesSAC())
                {
                    // Each line of SA_ARCANH.txt reads "code;KIND;;label"; the third field is
                    // empty here and is only filled for intervenant sections, with the tracking
                    // mode.
                    sw.WriteLine(sa.CodeSASaisi + ";SAC_MCO;;" + sa.LibelleSaisi);
                }

                QuateviaList<SAMT> colSAMTs = _samtSrv.ObtenirLesSAMT();
                //Controler la saisie des SAMT : les samt doivent etre renseigner en nbuo (mco,ssr,had)
                //ou une specificite pour les prde des document ne rentreront pas (pb fatal)
                if (Etat.Etablissement.ListeChampEnc.Count > 1)
                {
                    // With several ENC fields, result stays true only if the workbook exists and
                    // every coded column in the SAMT range matches a saved SAMT with at least one
                    // positive unit count in the MCO, SSR or HAD row.
                    bool result = true;
                    _classeurSrv = new ClasseurENCSrv();
                    if (_classeurSrv.ClasseurExist(Etat.Etablissement.Id))
                    {
                        // While a change is in progress the workbook is regenerated from the
                        // current data instead of opening the saved file.
                        if (Etat.ModifEnCours)
                        {
                            _workBook = _classeurSrv.GenererClasseur(null);
                        }
                        else
                        {
                            _workBook = _classeurSrv.OuvrirClasseurCourant();
                        }
                        // The lock is released after the check, or by the finally block when an
                        // exception comes first.
                        _workBook.WorkbookSet.GetLock();
                        _classeurSrv.InitVariables();

                        SpreadsheetGear.IWorksheet feuille = _workBook.Sheets["1-DA"];

                        // Maps the import codes of sheet 1-DA to row numbers; the lookups of
                        // NBUO_MCO, NBUO_SSR and NBUO_HAD below throw if one of those rows is
                        // absent, and that error is wrapped into an ArcanhException by the general
                        // catch.
                        Dictionary<string, int> repertoireLignesLibelles = ClasseurBaseSrv.RepertorierLignes(feuille,
                                                                   _classeurSrv._F1_Admin.ColCodeImport,
                                                                   _classeurSrv._F1_Admin.TabLigneDeb,
                                                                   _classeurSrv._F1_Admin.TabLigneFin,
                                                                   null);

                        // Runs from the first column of the SAMT range up to, but not including,
                        // the last column of the SAMT_SPECIF_MCO range.
                        for (int colSa = _classeurSrv._F1_Admin.PlageCols["SAMT"].debCol; colSa < _classeurSrv._F1_Admin.PlageCols["SAMT_SPECIF_MCO"].FinCol; colSa++)
                        {
                            // Columns with an empty code cell are skipped and never make the check
                            // fail.
                            if (!string.IsNullOrEmpty(feuille.Cells[_classeurSrv._F1_Admin.LigneCodeSA, colSa].Text))
                            {
                                bool ret = true;
                                foreach (var item in colSAMTs)
                                {
                                    // Codes are compared as exact text; a coded column that
                                    // matches no saved SAMT keeps ret true and so makes the whole
                                    // export fail.
                                    if (feuille.Cells[_classeurSrv._F1_Admin.LigneCodeSA, colSa].Text == item.CodeSASaisi)
                                    {
                                        double nb = 0;
                                        // Commas are turned into points before parsing with the
                                        // invariant culture, so "1,5" is read as 1.5 whatever the
                                        // user's culture. Blank or non-numeric cells simply fail
                                        // the parse and count as no units.
                                        if (double.TryParse(feuille.Cells[repertoireLignesLibelles["NBUO_MCO"], colSa].Text.Replace(",","."), NumberStyles.Float, CultureInfo.InvariantCulture, out nb))
                                        {
                                            // Zero or negative counts write nothing; one SAMT can
                                            // produce up to three lines, for example
                                            // "code;SAMT_MCO;;label" and "code;SAMT_HAD;;label"
                                            // when both counts are positive.
                                            if (nb > 0)
                                            {
                                                sw.WriteLine(item.CodeSASaisi + ";SAMT_MCO;;" + item.LibelleSaisi);
                                                ret = false;
                                            }
                                        }
                                        if (double.TryParse(feuille.Cells[repertoireLignesLibelles["NBUO_SSR"], colSa].Text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out nb))
                                        {
                                            if (nb > 0)
                                            {
                                                sw.WriteLine(item.CodeSASaisi + ";SAMT_SSR;;" + item.LibelleSaisi);
                                                ret = false;
                                            }
                                        }
                                        if (double.TryParse(feuille.Cells[repertoireLignesLibelles["NBUO_HAD"], colSa].Text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out nb))
                                        {
                                            if (nb > 0)
                                            {
                                                sw.WriteLine(item.CodeSASaisi + ";SAMT_HAD;;" + item.LibelleSaisi);
                                                ret = false;
                                            }
                                        }
                                        // Only the first SAMT with this code is considered.
                                        break;
                                    }//fin test saisie sa
                                }
                                if (ret) result = false;
                            }//fin test saisie ligne sa
                        }

                        _workBook.WorkbookSet.ReleaseLock();
                    }
                    else
                    {
                        result = false;
                    }
                    // The SAC MCO lines are already written when this throws; the finally block
                    // closes the file and no archive is produced.
                    if (!result)
                    {
                        throw new ArcanhInfoException("La création du fichier « Export vers Aramis » ne peut aboutir :" +
                            "\n\nToutes les SAMT doivent avoir au moins un nombre d’unité d’œuvre " +
                            "renseigné dans le classeur (onglet 1-DA).", "Export vers Aramis");
                    }

                }//fin test mco

                else if (Etat.Etablissement.ListeChampEnc.Count == 1)
                {
                    // With a single ENC field no unit counts are checked and every SAMT is written
                    // with that field as suffix, so a field "SSR" gives "code;SAMT_SSR;;label".
                    foreach (SABase sa in colSAMTs)
                    {
                        sw.WriteLine(sa.CodeSASaisi + ";SAMT_" + Etat.Etablissement.ListeChampEnc[0] + ";;" + sa.LibelleSaisi);
                    }
                }


                foreach (SABase sa in _sacSSR_Srv.ObtenirLesSAC_SSR())
                {
                    sw.WriteLine(sa.CodeSASaisi + ";SAC_SSR;;" + sa.LibelleSaisi);
                }
                SAMTPlateauxSrv samtSrvP = new SAMTPlateauxSrv();

                // Technical platforms and professions are fetched for the establishment's Id and
                // written with the kinds SAMTP and SAMTM.
                foreach (SABase sa in samtSrvP.ObtenirLesSAMTPlateaux(Etat.Etablissement.Id))
                {
                    sw.WriteLine(sa.CodeSASaisi + ";SAMTP;;" + sa.LibelleSaisi);
                }
                SAMTMetierSrv samtSrvM = new SAMTMetierSrv();
                foreach (SABase sa in samtSrvM.ObtenirLesSAMTMetiers(Etat.Etablissement.Id))
                {
                    sw.WriteLine(sa.CodeSASaisi + ";SAMTM;;" + sa.LibelleSaisi);
                }

                SABAseSrv srvActSpecSSR = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR);
                foreach (SABase sa in srvActSpecSSR.ObtenirLesSA(Etat.Etablissement))
                {
                    // Of the SSR specific activities, only these two codes are exported; any other
                    // code in the list is skipped.
                    if (sa.CodeSASaisi == "936612")
                    {
                        sw.WriteLine("936612" + ";SA_SPECIFIQUE;;" + sa.LibelleSaisi);
                    }
                    else if (sa.CodeSASaisi == "936611")
                    {
                        sw.WriteLine("936611" + ";SA_SPECIFIQUE;;" + sa.LibelleSaisi);
                    }
                }

                foreach (SAIntervenant sa in _saIntervSrv.ObtenirLesSAIntervenants())
                {
                    string saExport = sa.CodeSASaisi;

                    // Type 1 is written as salaried, type 2 as external staff, and any other
                    // value, including zero, as interim.
                    if (sa.TypeIntervenant == 1)
                    {
                        saExport = saExport + ";SA_INTERVENANT_SALARIE;";
                    }
                    else if (sa.TypeIntervenant == 2)
                    {
                        saExport = saExport + ";SA_INTERVENANT_PERS_EXT;";
                    }
                    else
                    {
                        saExport = saExport + ";SA_INTERVENANT_INTERIM;";
                    }

                    // SuiviSejour 1 means minutes and any other value amounts, so type 2 with
                    // SuiviSejour 0 gives "code;SA_INTERVENANT_PERS_EXT;SUIVI_MONTANTS;label".
                    if (sa.SuiviSejour == 1)
                    {
                        saExport = saExport + "SUIVI_MINUTES;";
                    }
                    else
                    {
                        saExport = saExport + "SUIVI_MONTANTS;";
                    }

                    sw.WriteLine(saExport + sa.LibelleSaisi);
                }


                // The list is closed here so its contents are flushed to disk before zipping; the
                // second Close in the finally block has no further effect on a closed writer.
                if (sw != null) sw.Close();

                if (progresssion != null) progresssion(3, 3, "Création de l'archive pour Aramis");
                // The archive built in the Aramis export folder from data.txt and SA_ARCANH.txt is
                // then copied, overwriting any file of the same name, into the folder chosen by
                // the user.
                FileInfo zipTransfere = CreerFichierExportAramis(Etat.CheminExportAramis, cheminFicData, cheminFic);

                zipTransfere.CopyTo(cheminExportUtil + "\\" + zipTransfere.Name, true);
                if (progresssion != null) progresssion(0, 0, null);

                return new FileInfo(cheminExportUtil + "\\" + zipTransfere.Name);
            }
            catch (ArcanhException ex)
            {
                // ArcanhException instances pass through unchanged so their messages reach the
                // caller; any other error is wrapped with the method name.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ExporterVersAramis");
            }
            finally
            {
                if (sw != null) sw.Close();
                // Releases the lock only if it is still held, which is the case when an exception
                // came between GetLock and ReleaseLock.
                if (_workBook != null && _workBook.WorkbookSet.HasLock)
                    _workBook.WorkbookSet.ReleaseLock();
            }
        }

        /// <summary>
        /// Builds the e-POP archive in five progress steps and returns the result of
        /// GenererArchiveEpop; every failure is raised as an ArcanhException, and the finally block
        /// closes the workbook opened here.
        /// </summary>
        public override bool GenererArchiveArcanH(string cheminArchive, string repExportArchive)
        {
            // One shared exception is thrown whenever a correspondence file or import_data.zip
            // step reports false, then wrapped by the general catch with its message.
            Exception exSynchro = new Exception("Problème de synchronisation entre votre classeur et vos données paramètrées");
            try
            {
                // The five steps are the workbook, 00adnd.txt, 00adnd.html, import_data.zip
                // (counted inside FichierImportDATA_ZIP) and the archive preparation.
                _nbEtapes = 5;
                _compteurEtapes = 0;

                if (_progression != null) _progression(_nbEtapes, ++_compteurEtapes, "Génération du classeur");

                if (Directory.Exists(Etat.CheminEPMSI))
                {
                    try
                    {
                        // A failed delete is tried once more before giving up with a message
                        // asking the user to close whatever holds the folder.
                        Directory.Delete(Etat.CheminEPMSI, true);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            Directory.Delete(Etat.CheminEPMSI, true);
                        }
                        catch (Exception)
                        {
                            throw new ArcanhException("Erreur sur la suppression du répertoire temporaire '" +
                                Etat.CheminEPMSI + "'\nVeuillez vérifier qu'aucun Explorateur Windows pointe sur ce répertoire et qu'aucun de ses fichiers ne soit ouvert.", "TransmissionMCOSrv.GenererArchive");
                        }
                    }
                }
                Directory.CreateDirectory(Etat.CheminEPMSI);

                _classeurSrv = new ClasseurENCSrv();

                // When a generation is required the workbook is rebuilt and saved first; otherwise
                // the current saved workbook is opened.
                if (Etat.ClasseurAGenerer)
                {
                    _workBook = _classeurSrv.GenererClasseur(null);
                    try
                    {
                        _classeurSrv.EnregistrerClasseur();
                    }
                    catch (ArcanhException ex)
                    {
                        throw ex;
                    }
                }
                else
                {
                    _workBook = _classeurSrv.OuvrirClasseurCourant();
                }

                // The lock is held before InitVariables and before any sheet is read or saved.
                _workBook.WorkbookSet.GetLock();
                _classeurSrv.InitVariables();

                if (!Directory.Exists(Etat.CheminEPMSI)) Directory.CreateDirectory(Etat.CheminEPMSI);
                // A copy in Open XML format is saved in the EPMSI folder and then passed to
                // CrypteDecrypteClasseur with false.
                _workBook.SaveAs(Etat.CheminEPMSI + _prefixeFichier + EXT_FIC_EXCEL, SpreadsheetGear.FileFormat.OpenXMLWorkbook);

                ClasseurBaseSrv.CrypteDecrypteClasseur(Etat.CheminEPMSI + _prefixeFichier + EXT_FIC_EXCEL, false);

                TranscodageSrv tranSrv = new TranscodageSrv();
                if (_progression != null) _progression(_nbEtapes, ++_compteurEtapes, "Génération du fichier 00adnd.txt");
                // Each transcoding call returns false on a mismatch between the workbook and the
                // saved parameters, which stops the archive with the synchronisation message.
                if (!tranSrv.Fichier_ADND(Etat.CheminEPMSI + _prefixeFichier + EXT_CORREP)) throw exSynchro;
                if (_progression != null) _progression(_nbEtapes, ++_compteurEtapes, "Génération du fichier 00adnd.html");
                if (!tranSrv.Fichier_ADND_HTML(Etat.CheminEPMSI + _prefixeFichier + EXT_CORRESP_HTML)) throw exSynchro;
                // Writes the per-sheet files named below with the suffixes etab, da, pce and so
                // on; it returns true or throws, so its value is not tested.
                FichiersSortie_SAS(Etat.CheminEPMSI);

                if (!FichierImportDATA_ZIP()) throw exSynchro;

                if (_progression != null) _progression(_nbEtapes, ++_compteurEtapes, "Préparation de l'archive pour e-POP");
                // Every path listed here is written earlier in this method or by its helpers; the
                // names must stay in step with the suffixes used in FichiersSortie_SAS and the
                // constants.
                ArrayList colFiles = new ArrayList();
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "etab");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "da");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "pce");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "hono");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "cb");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "mig");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "phase3");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "phase4");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "phase5_1");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "phase5_2");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "phase6");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "phase7_champs");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "phase7_lm");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "immo_1");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "immo_2");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "immo_3");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + "ctl_arc");
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_FIC_EXCEL);
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_CORREP);
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_CORRESP_HTML);
                colFiles.Add(Etat.CheminEPMSI + _prefixeFichier + EXT_IMPORT_DATA_ZIP);

                bool retval = GenererArchiveEpop(colFiles, cheminArchive, repExportArchive);
                if (_progression != null) _progression(0, 0, null);
                return retval;
            }
            catch (ArcanhException aex)
            {
                throw aex;
            }
            catch (Exception ex)
            {
                // Errors that are not ArcanhException are rewrapped with their message appended to
                // a generic text.
                throw new ArcanhException("Une erreur s'est produite à la génération de l'archive : " + ex.Message, "TransmissionMCOSrv.GenererArchive");
            }
            finally
            {
                // The lock is taken again when the sheet exports have released it, then the
                // workbook is closed.
                if (_workBook != null && !_workBook.WorkbookSet.HasLock)
                    _workBook.WorkbookSet.GetLock();
                // Closing here runs on success and on failure, so the workbook never stays open
                // after this method.
                if (_workBook != null)
                    _workBook.Close();
            }
        }

        /// <summary>
        /// fichiers import SAS csv
        /// </summary>
        /// <returns></returns>
        bool FichierImportDATA_ZIP()
        {
            // Writes one parameter file per section type into a Fic_import subfolder, adds the
            // workbook's entered data and fixed assets, then zips the subfolder to the
            // import_data.zip named from the prefix; it returns true or throws, and relies on
            // _classeurSrv set by GenererArchiveArcanH.
            try
            {
                if (_progression != null) _progression(_nbEtapes, ++_compteurEtapes, "Génération du fichier import_data.zip");
                FileInfo fic_zip = new FileInfo(Etat.CheminEPMSI + _prefixeFichier + EXT_IMPORT_DATA_ZIP);
                string dirWork = Etat.CheminEPMSI + "Fic_import\\";

                // The subfolder is deleted and recreated so that the zip holds only the files
                // written in this run.
                if (Directory.Exists(dirWork)) Directory.Delete(dirWork);
                Directory.CreateDirectory(dirWork);

                // IDENT, SAMT, annexed budgets and external consultations are always exported; SAC
                // MCO only with MCO, MCO specific activities with MCO or HAD, the four SSR files
                // only with SSR, and intervenants only with HAD.
                _etabSrv.GenererFichierExportParam(dirWork + "Param_IDENT.txt");
                if (Etat.Etablissement.EncMCO == true)
                {
                    _sacMCO_Srv.GenererFichierExportParam(dirWork + "Param_SAC_MCO.txt");
                }
                if (Etat.Etablissement.EncMCO == true || Etat.Etablissement.EncHAD == true)
                {
                    SABAseSrv srvActSpecMCO = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO);
                    srvActSpecMCO.GenererFichierExportParam(dirWork + "Param_Act_Spec_MCO.txt");
                }
                if (Etat.Etablissement.EncSSR == true)
                {
                    _sacSSR_Srv.GenererFichierExportParam(dirWork + "Param_SAC_SSR.txt");
                    _samtMetierSrv.GenererFichierExportParam(dirWork + "Param_SAMT_METIERS.txt");
                    _samtPlateauxSrv.GenererFichierExportParam(dirWork + "Param_SAMT_PLATEAUX.txt");
                    SABAseSrv srvActSpecSSR = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR);
                    srvActSpecSSR.GenererFichierExportParam(dirWork + "Param_Act_Spec_SSR.txt");
                }
                if (Etat.Etablissement.EncHAD == true)
                {
                    _saIntervSrv.GenererFichierExportParam(dirWork + "Param_SA_INTERV.txt");
                }

                _samtSrv.GenererFichierExportParam(dirWork + "Param_SAMT.txt");

                SABAseSrv srvBudgetsAnnexes = new SABAseSrv(SABAseSrv.TypeTableSAListe.BudgetsAnnexes);
                srvBudgetsAnnexes.GenererFichierExportParam(dirWork + "Param_Budget_Annexe.txt");
                SABAseSrv srvConsultSoinsExt = new SABAseSrv(SABAseSrv.TypeTableSAListe.ConsultSoinsExt);
                srvConsultSoinsExt.GenererFichierExportParam(dirWork + "Param_Consult_Externe.txt");

                _classeurSrv.ExporterDonneesSaisies(dirWork);
                // Fixed assets are exported from the workbook's immobilisation sheet into a file
                // of their own next to the data entered in the workbook.
                _classeurSrv.ExporterImmo(dirWork + "Import_Immo_CUMA.txt", _classeurSrv._F_Immo);

                //zip du répertorie
                QuateviaZipNetLib z = new QuateviaZipNetLib();
                // The whole subfolder is compressed, so any file written into it above ends up in
                // import_data.zip.
                z.FolderToZip = dirWork;
                z.ZipFileName = fic_zip.FullName;
                z.ZipFolder();
                return true;
            }
            catch (Exception ex)
            {

                throw new ArcanhException(ex, "FichierImportDATA_ZIP");

            }
        }


        /// <summary>
        /// Fichiers *.sas
        /// </summary>
        /// <returns></returns>
        bool FichiersSortie_SAS(string repFic)
        {
            // Writes one SAS file per sheet or column range by calling FichierSortieCodeSAS with
            // the sheet, the output path, an optional row, a row, a column and an optional start
            // column; sheets 5 and IMMO yield several files by shifting the column by one or two.
            try
            {

                //feuille IDENT
                this.FichierSortieCodeSAS(_classeurSrv._F0_Ident, repFic + _prefixeFichier + "etab",
                        null,
                        _classeurSrv._F0_Ident.LigneCodeSA, _classeurSrv._F0_Ident.ColCodeSortie,
                    _classeurSrv._F0_Ident.PlageCols["IDENT"].debCol
                );


                //feuille Onglet
                this.FichierSortieCodeSAS(_classeurSrv._F1_Admin, repFic + _prefixeFichier + "da",
                        _classeurSrv._F1_Admin.LigneTypeSASortie,
                        _classeurSrv._F1_Admin.LigneCodeSA, _classeurSrv._F1_Admin.ColCodeSortie,
                        null);

                //feuille PCE
                this.FichierSortieCodeSAS(_classeurSrv._F2_PCE, repFic + _prefixeFichier + "pce",
                        null,
                        _classeurSrv._F2_PCE.LigneCodeSA, _classeurSrv._F2_PCE.ColCodeSortie,
                        null);


                //feuille HONO
                this.FichierSortieCodeSAS(_classeurSrv._F2_Hono, repFic + _prefixeFichier + "hono",
                        null,
                        _classeurSrv._F2_Hono.LigneCodeSA, _classeurSrv._F2_Hono.ColCodeSortie,
                        null);


                //feuille CRPA
                this.FichierSortieCodeSAS(_classeurSrv._F2_CB, repFic + _prefixeFichier + "cb",
                        null,
                        _classeurSrv._F2_CB.LigneTypeSA, _classeurSrv._F2_CB.ColCodeSortie,
                        null);

                //feuille MIG
                this.FichierSortieCodeSAS(_classeurSrv._F3_MIG, repFic + _prefixeFichier + "mig",
                        null,
                        _classeurSrv._F3_MIG.LigneCodeSA, _classeurSrv._F3_MIG.ColCodeSortie,
                        null);


                //feuille _F3_SA
                this.FichierSortieCodeSAS(_classeurSrv._F3_SA, repFic + _prefixeFichier + "phase3",
                        null,
                        _classeurSrv._F3_SA.LigneCodeSA, _classeurSrv._F3_SA.ColCodeSortie,
                        null);

                //feuille _F4
                this.FichierSortieCodeSAS(_classeurSrv._F4, repFic + _prefixeFichier + "phase4",
                        _classeurSrv._F4.LigneTypeSASortie,
                        _classeurSrv._F4.LigneCodeSA, _classeurSrv._F4.ColCodeSortie,
                        null);


                //feuille _F5
                this.FichierSortieCodeSAS(_classeurSrv._F5, repFic + _prefixeFichier + "phase5_1",
                        null,
                        _classeurSrv._F5.LigneCodeSA, _classeurSrv._F5.ColCodeSortie,
                        null);

                //feuille _F5
                this.FichierSortieCodeSAS(_classeurSrv._F5, repFic + _prefixeFichier + "phase5_2",
                        null,
                        _classeurSrv._F5.LigneCodeSA, _classeurSrv._F5.ColCodeSortie + 1,
                        null);


                //feuille _F6
                this.FichierSortieCodeSAS(_classeurSrv._F6, repFic + _prefixeFichier + "phase6",
                        _classeurSrv._F6.LigneTypeSASortie,
                        _classeurSrv._F6.LigneCodeSA, _classeurSrv._F6.ColCodeSortie,
                        null);

                //feuille _F7-C
                this.FichierSortieCodeSAS(_classeurSrv._F7_Champs, repFic + _prefixeFichier + "phase7_champs",
                        null,
                        _classeurSrv._F7_Champs.LigneTypeSASortie, _classeurSrv._F7_Champs.ColCodeSortie,
                        null);

                //feuille _F7-L
                this.FichierSortieCodeSAS(_classeurSrv._F7_LM, repFic + _prefixeFichier + "phase7_lm",
                        _classeurSrv._F7_LM.LigneTypeSASortie,
                        _classeurSrv._F7_LM.LigneCodeSA, _classeurSrv._F7_LM.ColCodeSortie,
                        null);

                //feuille IMMO - col 1
                this.FichierSortieCodeSAS(_classeurSrv._F_Immo, repFic + _prefixeFichier + "immo_1",
                        null,
                        _classeurSrv._F_Immo.LigneCodeSortie2, _classeurSrv._F_Immo.ColCodeSortie,
                        null);

                //feuille IMMO - col 2
                this.FichierSortieCodeSAS(_classeurSrv._F_Immo, repFic + _prefixeFichier + "immo_2",
                        null,
                        _classeurSrv._F_Immo.LigneCodeSA, _classeurSrv._F_Immo.ColCodeSortie + 1,
                        null);

                //feuille IMMO - col 3
                this.FichierSortieCodeSAS(_classeurSrv._F_Immo, repFic + _prefixeFichier + "immo_3",
                        null,
                        _classeurSrv._F_Immo.LigneCodeSA, _classeurSrv._F_Immo.ColCodeSortie + 2,
                        null);

                //feuille Controles
                this.FichierSortieCodeSAS(_classeurSrv._F_Controles, repFic + _prefixeFichier + "ctl_arc",
                        null,
                        _classeurSrv._F_Controles.LigneCodeSA, _classeurSrv._F_Controles.ColCodeSortie,
                        _classeurSrv._F_Controles.PlageCols["CTL"].debCol
                );

                // Returns true once all files are written; any failure is raised as an
                // ArcanhException naming FichierSortie_SAS.
                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "FichierSortie_SAS");
            }
        }


    }
}
