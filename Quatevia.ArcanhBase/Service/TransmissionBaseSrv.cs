using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Quatevia.ePOP3;
using Quatevia.ePOP3.UI;
using Quatevia.ePOP3.Network;
using SpreadsheetGear;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Common;
using System.Windows.Forms;
using Quatevia.ControlIntegrite;
using Quatevia.ArcanhBase.Service;
using Quatevia.Outils.ZipLib;
using System.Diagnostics;
using System.Data.Common;
using System.Data.SQLite;

namespace Quatevia.ArcanhBase.Service
{
    /// <summary>
    /// Service commun pour les transmissions de bases ENC et CR
    /// </summary>
    public class TransmissionBaseSrv
    {
        #region Attributs
        protected IWorkbook _workBook;
        protected string _prefixeFichier = "";
        public bool TransmissionEpmsiActive = true;

        #region Progression
        protected RoutineProgression _progression;
        protected int _nbEtapes;
        protected int _compteurEtapes;
        #endregion
        #endregion

        public static string NomFichierArchive
        {
            get
            {
                // Example: FINESS 123456789 for 2015 gives 123456789.arc.2015.pop.zip.
                return Domaine.Etat.Etablissement.Finess + @".arc." + Domaine.Etat.Annee + @".pop.zip";
            }
        }

        /// <summary>
        /// Permet de générer un fichier zip sous ArcanH pour transfert de la base vers ARAMIS.
        /// </summary>
        /// <param name="cheminArchive">emplacement de stockage du fichier zip (EPMSI)</param>
        /// <param name="fichierData">fichier contenant les données de la base</param>
        /// <param name="fichierSA">fichier contenant SA et données de structure</param>
        /// <returns></returns>
        public FileInfo CreerFichierExportAramis(string cheminArchive, string fichierData, string fichierSA)
        {
            FileInfo archive = new FileInfo(cheminArchive + @"\SA_ARCAnH_" + Etat.Etablissement.Finess + "_" + Etat.Etablissement.Annee + ".zip");
            string fichierManifeste = Quatevia.ArcanhBase.Domaine.Etat.CheminTravail + @"manifeste.mnf";
            StreamWriter swManif = null;
            try
            {
                // The integrity value covers the data file and the SA file together and is written
                // as the only line of the manifest in the working folder.
                String sIntegrite = Quatevia.ControlIntegrite.ControlIntegrite.CalculVersion(new string[] { fichierData, fichierSA });
                //Ecrire le fichier de contrôle et ajouter a l'archive data
                swManif = new StreamWriter(fichierManifeste, false, Encoding.Default);
                swManif.WriteLine(sIntegrite);
                swManif.Close();
                QuateviaZipNetLib zipManager = new QuateviaZipNetLib();
                zipManager.FolderToZip = Domaine.Etat.CheminTravail;
                zipManager.ZipFileName = archive.FullName;
                // The entire working folder is zipped, manifest included, so any leftover files
                // there also end up in the archive.
                zipManager.ZipFolder();
            }
            catch (System.Exception)
            {
                // The original exception is dropped here; only a generic export error is reported.
                throw new ArcanhException("Erreur durant l'export vers aramis", "TransmissionBaseSrv.ExporterVersAramis");
            }
            finally
            {
                if (swManif != null) swManif.Close();
            }
            return archive;

        }

        
        /// <summary>
        /// Permet de générer un fichier zip sous ArcanH pour transfert de la base vers l'EPMSI<br/>
        /// Cet archive contiendra la base de données exclusivement
        /// </summary>
        /// <param name="cheminArchive">emplacement de stockage du fichier zip (EPMSI)</param>
        /// <param name="repExportArchive">emplacement de stockage supplémentaire du fichier zip (client)</param>
        /// <returns></returns>
        public virtual bool GenererArchiveArcanH(string cheminArchive, string repExportArchive)
        {
            // Base implementation always throws; a derived service must supply the archive
            // contents.
            throw new Exception("Méthode à surcharger");
        }

        public bool TraiterArchiveEPMSI(string repArchive, string envEPmsi, RoutineProgression progression)
        {
            try
            {
                _progression = progression;
                // The archive is built under the EPMSI folder with the name
                // FINESS.arc.year.pop.zip.
                return GenererArchiveArcanH(Etat.CheminEPMSI + NomFichierArchive, repArchive);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransmissionBaseSrv.TraiterArchiveEPMSI");
            }
        }

        /// <summary>
        /// Créer l'archive PMSI suivant le type d'application
        /// </summary>
        /// <param name="fichiers"></param>
        /// <param name="cheminArchive"></param>
        /// <param name="repExportArchive"></param>
        /// <returns></returns>
        protected bool GenererArchiveEpop(ArrayList fichiers, string cheminArchive, string repExportArchive)
        {
            ePOPArchive archiveEnc = new ePOPArchive();
            bool retour = true;
            //Creation du dosser de travail s'il n'existe pas deja
            try
            {

                ParamSrv paramSrv = new ParamSrv();
                string envEPmsi = paramSrv.ObtenirEnvironnementPMSI();

                if (!Directory.Exists(Etat.CheminTravail))
                {
                    Directory.CreateDirectory(Etat.CheminTravail);
                }

                /**on boucle sur chaque champ separement**/
                foreach (var champ in Etat.Etablissement.ListeChampEnc)
                {
                    // A new archive object is built for each activity field, because each field is
                    // a separate submission with its own ID and file names.
                    archiveEnc = new ePOPArchive();

                    //Année
                    archiveEnc.Annee = Etat.Annee.ToString();
                    //FINESS
                    archiveEnc.Finess = Etat.Etablissement.Finess;
                    //Période
                    archiveEnc.Periode = "12";
                    //ArchiveFilePath
                    archiveEnc.ArchiveFilePath = cheminArchive;
                    //statut de l'établissement

                    archiveEnc.Statut = Etat.Etablissement.EtablissementPublic ? "dgf" : "oqn";

                    //Application cible
                    archiveEnc.ApplicationCible = "enc";

                    //Champ PMSI
                    archiveEnc.ChampPMSI = champ.ToLower();

                    //Type archive
                    archiveEnc.TypeArchive = "arc";

                    //application gen.
                    archiveEnc.ApplicationGeneratrice = Etat.TitreProduit;

                    archiveEnc.SignatureApplicationGeneratrice = Etat.CalculerSignatureProduit(envEPmsi);

                    //Nb parties dans l'archive
                    archiveEnc.NbPartiesArchive = "1";

                    //Numero de l'archive
                    archiveEnc.NumeroArchive = "0";

                    //nom du fichier datafile(archive)
                    archiveEnc.DatafileName = "Data.zip";


                    /* Renommage des fichiers composant le lot selon le champ */
                    //Verification du nom fichier
                    if (!fichiers[0].ToString().Contains("enc" + champ.ToLower()))
                    {
                        ArrayList newFichiers = new ArrayList();
                        for (int i = 0; i < fichiers.Count; i++)
                        {
                            FileInfo oldFi = new FileInfo(fichiers[i].ToString());
                            string nomComplet = oldFi.DirectoryName + @"\";
                            string[] nomsPartArray = oldFi.Name.Split('.');
                            for (int j = 0; j < nomsPartArray.Length; j++)
                            {
                                if (j != 2)
                                {
                                    nomComplet += nomsPartArray[j] + ".";
                                }
                                else
                                {
                                    nomComplet += "enc" + champ.ToLower() + ".";
                                }
                            }
                            nomComplet = nomComplet.TrimEnd('.');
                            File.Copy(fichiers[i].ToString(), nomComplet, true);
                            newFichiers.Add(nomComplet);
                        }
                        fichiers = newFichiers;
                    }
                    foreach (string fichier in fichiers)
                    {

                        archiveEnc.ajoutFichier(fichier);

                    }

                    //Archive ID
                    archiveEnc.ArchiveID = Quatevia.ControlIntegrite.ControlIntegrite.CalculVersion((string[])fichiers.ToArray(typeof(string)));

                    //Repertoire temporaire de travail
                    archiveEnc.RepertoireTemporaire = Etat.CheminTravail;

                    //Création de l'archive suivant les specifications ePop3
                    archiveEnc.construitArchive();

                    //Verification de l'archive
                    archiveEnc.verifieArchive(cheminArchive);

                    //renomme archive
                    FileInfo fic = new FileInfo(cheminArchive.Replace(".arc.", ".arc" + champ.ToLower() + "."));

                    File.Move(cheminArchive, fic.FullName);

                    //envoi avec epmsi ou export
                    string exp = "";
                    if (!string.IsNullOrEmpty(repExportArchive))
                    {
                        exp = repExportArchive + "\\" + fic.Name;
                    }

                    //transmission à l'epop3
                    retour = TransmettreArchive(fic.FullName, exp, envEPmsi.ToUpper()) && retour;

                    //raz
                    archiveEnc.razArchive();
                }
                return retour;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransmissionBaseSrv.GenererArchiveEpop");
            }
            finally
            {
                // Reset again in finally so the temporary state is cleared even when building or
                // sending throws.
                archiveEnc.razArchive();
            }
        }

        protected bool TransmettreArchive(string cheminArchiveEpop, string cheminArchiveExport, string envEPmsi)
        {
            try
            {
                Basket basket = new Basket(String.Empty);

                basket.AddFile(cheminArchiveEpop);
                basket.Comments = String.Empty;


                // A non-empty export path means export to a folder only: the network send is
                // skipped and true is returned.
                if (!string.IsNullOrEmpty(cheminArchiveExport))
                {
                    if (File.Exists(cheminArchiveEpop))
                    {
                        FileInfo fic = new FileInfo(cheminArchiveExport);
                        //Export de l'archive
                        basket.Export(fic.Directory.FullName);

                        // The target is deleted first because File.Move fails when the destination
                        // exists.
                        if (File.Exists(cheminArchiveExport))
                        {
                            File.Delete(cheminArchiveExport);
                        }
                        //Copier dans le dossier export
                        File.Move(basket.BasketPath + ".pop.zip", cheminArchiveExport);
                    }
                    else
                    {
                        throw new ArcanhException("L'archive à exporter n'existe pas : " + cheminArchiveEpop, "TransmissionBaseSrv.TransmettreArchive");
                    }
                    return true;
                }

                //envoi ePMSI				
                EPOPClientConfiguration configuration = new EPOPClientConfiguration();
                configuration.LoadFromFile();

                // Only DEVEL and VALID get an explicit URL; any other environment clears EpmsiURL.
                if (envEPmsi.ToUpper() == "DEVEL")
                {
                    configuration.EpmsiURL = "https://devel.plateforme.example/";
                }
                else if (envEPmsi.ToUpper() == "VALID")
                {
                    configuration.EpmsiURL = "https://valid.plateforme.example/";
                }
                else
                {
                    configuration.EpmsiURL = "";
                }

                //Logs transmission
                string cheminLog = Etat.CheminEPMSI + @"JournalTransmission.txt";
                // The previous transmission log is removed on a best-effort basis; a locked file
                // is silently kept.
                if (File.Exists(cheminLog)) { try { File.Delete(cheminLog); } catch { } }
                basket.EventLog = new NetworkEventLog(cheminLog);

                // With several fields, one identification prompt appears per field, so the user is
                // warned beforehand.
                if (Quatevia.ArcanhBase.Domaine.Etat.Etablissement.ListeChampEnc.Count > 1)
                {
                    MessageEnc.MessageInfo(Quatevia.ArcanhBase.Domaine.Etat.TitreProduit, "Vous faites l'ENC sur plusieurs champs. Pour effectuer la transmission sur la plateforme, la fênetre Identification s'affichera autant de fois qu'il y a de champs. Merci de saisir l'utilisateur/mot de passe du champ concerné. ");
                }
                return ClientTransmitter.TransmitBasket(basket, configuration);
            }
            catch (System.Exception ex)
            {
                throw new ArcanhException(ex, "TransmissionBaseSrv.TransmettreArchive");
            }
        }

        /// <summary>
        /// Converti la valeur d'une cellule en chaine de caractère pour la mettre dans un fichier de sortie
        /// </summary>
        /// <param name="cell">cellule a traiter</param>
        /// <returns></returns>
        public static string FormaterValeurFichierSortie(IRange cell)
        {
            string result = "";
            if (cell.Value is double)
            {
                result = cell.Value + "";
                if (cell.NumberFormatType != NumberFormatType.Date && result.Contains("E"))
                {
                    // A double that prints in scientific notation, e.g. 1E-05, is rewritten in
                    // fixed notation as 0.00001. The long run of '#' keeps every significant
                    // decimal. Date-formatted cells keep their raw double text.
                    result = ((double)cell.Value).ToString("0." + new string('#', 339));
                }
            }
            else
            {
                // Newlines are replaced by spaces so that one cell never splits a line of the
                // semicolon file.
                result = cell.Text.Trim().Replace("\n", " ");
            }

            // Spreadsheet #N/A errors are exported as 0.
            result = result.Replace("#N/A", "0");
            return result;
        }

        /// <summary>
        /// Renvoi la chaine de caractère de la cellule spécifié dans le paramètre
        /// </summary>
        /// <param name="sheet">feuille a traiter</param>
        /// <param name="col">colonne de la cellule à renvoyer</param>
        /// <param name="row">ligne de la cellule à renvoyer</param>
        /// <returns></returns>
        public static string CellAsString(IWorksheet sheet, int col, int row)
        {
            return sheet.Range[row, col].Text.Trim();
        }

        public bool FichierSortieCodeSAS(FEUILLE feuilleARC,
                                                string nomFichierExport,
                                                int? ligneTypeSASortie,
                                                int LigneCodeSA,
                                                int ColCodeSortie,
                                                int? indexUneSeuleColonne)
        {
            

            try
            {
                //Déclaration du lock ARCANH
                if (!feuilleARC.Sheet.Workbook.WorkbookSet.HasLock) { feuilleARC.Sheet.Workbook.WorkbookSet.GetLock(); }


                return FichierSortieCodeSAS(feuilleARC, nomFichierExport,
                    ligneTypeSASortie,
                    LigneCodeSA,
                                                ColCodeSortie,
                                                indexUneSeuleColonne,
                                                feuilleARC.TabLigneDeb,
                                                feuilleARC.TabLigneFin);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex.Message, "FichierSortieCodeSAS - " + feuilleARC.Nom);
            }
            finally
            {

                //liberation du lock
                if (feuilleARC.Sheet.Workbook.WorkbookSet.HasLock) { feuilleARC.Sheet.Workbook.WorkbookSet.ReleaseLock(); }

            }

        }

        /// <summary>
        /// Creation du fichier de sortie d'une feuille ARCANH ayant des codes SA en ligne ou colonnes
        /// </summary>
        /// <param name="feuilleARC">Feuille à traiter</param>
        /// <param name="nomFichierExport">chemin du fichier de sortie</param>
        /// <param name="ligneTypeSASortie">ligne du type SA de sortie</param>
        /// <param name="LigneCodeSA">ligne des codes SA de sortie</param>
        /// <param name="ColCodeSortie">colonne des codes de sortie</param>
        /// <param name="indexUneSeuleColonne">colonne unique des valeurs (si null les codes SA sont lus sur la ligne des codes SA)</param>
        /// <param name="ligneDebut">première ligne des codes de sortie</param>
        /// <param name="ligneFin">dernière ligne des codes de sortie</param>
        /// <returns>True si le fichier de sortie a été écrit</returns>
        protected bool FichierSortieCodeSAS(FEUILLE feuilleARC,
                                                string nomFichierExport,
                                                int? ligneTypeSASortie,
                                                int LigneCodeSA,
                                                int ColCodeSortie,
                                                int? indexUneSeuleColonne,
                                                int ligneDebut,
                                                int ligneFin)
        {

            // Both the writer and the workbook lock are released in finally, so a failed export
            // still frees the lock; the file may be left partly written.
            StreamWriter swData = null;

            try
            {
                //Déclaration du lock ARCANH
                if (!feuilleARC.Sheet.Workbook.WorkbookSet.HasLock) { feuilleARC.Sheet.Workbook.WorkbookSet.GetLock(); }

                swData = new StreamWriter(nomFichierExport, false, Encoding.Default);
                //Boucle sur chaque ligne (pour reconstituer l'info)
                IWorksheet Sheet = feuilleARC.Sheet;

                // Code-to-column and code-to-row maps. Column codes keep their first column, a
                // repeated column code throws, and a repeated row code throws from Add below,
                // which aborts the whole file.
                Dictionary<string, int> colTypeSortie = new Dictionary<string, int>();
                Dictionary<string, int> colCodeSortie = new Dictionary<string, int>();
                Dictionary<string, int> ligneCodeSortie = new Dictionary<string, int>();

                if (indexUneSeuleColonne.HasValue)
                {
                    colCodeSortie.Add("UnCode", indexUneSeuleColonne.Value);
                }
                else
                {
                    #region Recuperer les codes SA de sortie
                    if (ligneTypeSASortie.HasValue)
                    {
                        /*On recupère le type SA de sortie des que c'est pas à sa colonne du code SA de sortie*/
                        for (int col = (feuilleARC.ColCodeSortie + 1); col <= feuilleARC.TabColFin; col++)
                        {
                            // The import-code column is skipped unless it is the same column as
                            // the output-code column, so import values never reach the output.
                            if (col != feuilleARC.ColCodeImport || feuilleARC.ColCodeImport == feuilleARC.ColCodeSortie)
                            {
                                string codeSATypeSortie = feuilleARC.Sheet.Cells[ligneTypeSASortie.Value, col].Text.Trim();

                                if (codeSATypeSortie != string.Empty && !colTypeSortie.ContainsKey(codeSATypeSortie))
                                {
                                    colTypeSortie.Add(codeSATypeSortie, col);
                                }
                            }
                        }
                    }
                    /*On recupère le code SA de sortie des que c'est pas à sa colonne du code SA de sortie*/
                    for (int col = (feuilleARC.ColCodeSortie + 1); col <= feuilleARC.TabColFin; col++)
                    {
                        if (col != feuilleARC.ColCodeImport || feuilleARC.ColCodeImport == feuilleARC.ColCodeSortie)
                        {
                            string codeSASortie = feuilleARC.Sheet.Cells[LigneCodeSA, col].Text.Trim();

                            // Empty cells, "0" and columns whose code starts with "commentaire" or
                            // "libre" (any case) are not output codes and are ignored.
                            if (codeSASortie != string.Empty && codeSASortie != "0" && !codeSASortie.ToLower().StartsWith("commentaire") && !codeSASortie.ToLower().StartsWith("libre"))
                            {
                                if (!colCodeSortie.ContainsKey(codeSASortie))
                                {
                                    colCodeSortie.Add(codeSASortie, col);
                                }
                                else
                                {
                                    throw new ArcanhException("Code de sortie en double : " + Sheet.Name + "." + feuilleARC.Sheet.Cells[LigneCodeSA, col].Address, "Génération fichier de sortie");
                                }
                            }
                        }
                    }
                    #endregion
                }
                #region Récupérer les lignes du champ de sortie
                // Merged cells in the code column are skipped so that section headers spanning
                // several columns are not read as output codes.
                for (int ligne = ligneDebut; ligne <= ligneFin; ligne++)
                {
                    if (feuilleARC.Sheet.Cells[ligne, ColCodeSortie].MergeCells) continue;
                    string code = feuilleARC.Sheet.Cells[ligne, ColCodeSortie].Text.Trim();
                    if (code != string.Empty)
                    {
                        ligneCodeSortie.Add(code, ligne);
                    }
                }
                #endregion

                //Pour chaque code on boucle sur chaque ligne
                foreach (string CodeSA in colCodeSortie.Keys)
                {
                    //inframa on ne fait rien
                    if (CodeSA.Contains("Ø") || CodeSA.Contains("Ú")) continue;

                    int colCodeSA = colCodeSortie[CodeSA];

                    foreach (string CodeSortieSA in ligneCodeSortie.Keys)
                    {
                        if (indexUneSeuleColonne.HasValue)
                        {
                            // With a single value column the dictionary holds only "UnCode", so
                            // each line is "rowcode;value".
                            string ValLigne_dump = FormaterValeurFichierSortie(Sheet.Cells[ligneCodeSortie[CodeSortieSA], colCodeSortie[CodeSA]]);

                            if (!string.IsNullOrEmpty(ValLigne_dump))
                            {
                                // Ecrire le contenu de votre cellule finale dans la variable ValLigne_dump
                                swData.WriteLine(CodeSortieSA + ";" + ValLigne_dump);
                            }
                        }
                        else
                        {
                            string ValLigne_dump = FormaterValeurFichierSortie(Sheet.Cells[ligneCodeSortie[CodeSortieSA], colCodeSortie[CodeSA]]);

                            // Empty values are never written, so a sheet with no filled cells
                            // yields an empty file and still returns true.
                            if (!string.IsNullOrEmpty(ValLigne_dump))
                            {
                                if (!ligneTypeSASortie.HasValue)
                                {
                                    // For sheet 2-PCE the row code comes before the column code;
                                    // every other sheet puts the column code first.
                                    if (feuilleARC.Nom == "2-PCE")
                                    {
                                        swData.WriteLine(CodeSortieSA + ";" + CodeSA + ";" + ValLigne_dump);
                                    }
                                    else
                                    {
                                        swData.WriteLine(CodeSA + ";" + CodeSortieSA + ";" + ValLigne_dump);
                                    }
                                }
                                else
                                {
                                    string Type_SA_dump = Sheet.Cells[ligneTypeSASortie.Value, colCodeSA].Text;

                                    // A column whose type cell is empty or "MASQUER" is left out,
                                    // even when it holds values.
                                    if (Type_SA_dump != string.Empty && Type_SA_dump != "MASQUER")
                                    {
                                        swData.WriteLine(Type_SA_dump + ";" + CodeSA + ";" + CodeSortieSA + ";" + ValLigne_dump);
                                    }
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex.Message, "FichierSortieCodeSAS - " + feuilleARC.Nom);
            }
            finally
            {
                if (swData != null) { swData.Close(); }
                //liberation du lock
                if (feuilleARC.Sheet.Workbook.WorkbookSet.HasLock) { feuilleARC.Sheet.Workbook.WorkbookSet.ReleaseLock(); }

            }
        }

    }
}
