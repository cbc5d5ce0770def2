using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using SpreadsheetGear;
using SpreadsheetGear.Data;
using SpreadsheetGear.Charting;
using SpreadsheetGear.Drawing;
using SpreadsheetGear.Shapes;
using SpreadsheetGear.Windows.Forms;


using Quatevia.Outils.ZipLib;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using ComponentAce.Compression.ZipForge;
using ComponentAce.Compression.Archiver;

using System.Configuration;

namespace Quatevia.ArcanhBase.Service
{
    public class ClasseurBaseSrv
    {
        #region Variables

        protected static bool _classeurCorrompu = false;
        protected IWorkbook _workbook;
        protected string _versionClasseurCharge = "";
        private static IWorkbook _workbookModele = null;

        public static int COULEUR_INDEX_BLANC = 1;
        public static int COULEUR_INDEX_GRIS_CLAIR = 14;
        public static int COULEUR_INDEX_GRIS_FONCE = 15;
        public static int COULEUR_INDEX_ORANGE = 44;
        public static int COULEUR_INDEX_JAUNE_CLAIR = 35;

        protected const string MDP_CLASSEUR = "MOT_DE_PASSE_CLASSEUR";

        public const SpreadsheetGear.FileFormat FORMAT_CLASSEUR = SpreadsheetGear.FileFormat.OpenXMLWorkbook;
        #endregion Variables

        #region Accesseurs
        /// <summary>
        /// Indique si le classeur en base est corrompu
        /// </summary>
        public static bool EstClasseurCorrompu
        {
            get { return ClasseurBaseSrv._classeurCorrompu; }
        }
        /// <summary>
        /// Renvoi le n° de version du classeur ouvrant
        /// </summary>
        public string VersionClasseurCharge { get { return _versionClasseurCharge; } }

        /// <summary>
        /// Retourne le workbook du modèle
        /// </summary>
        protected static IWorkbook WorkbookModele
        {
            // The model is cached statically and reopened when it is null or has no Sheets.
            // PreparerModele sets it to null so that the next access reloads it.
            get
            {
                // Si pas instanciée ou vide
                if (_workbookModele == null || _workbookModele.Sheets == null)
                {
                    _workbookModele = OuvrirClasseurModele();
                }
                return _workbookModele;
            }
        }

        /// <summary>
        /// Renvoi le nom complet du fichier Classeur
        /// </summary>
        public static string CheminModele
        {
            get
            {
                return Quatevia.ArcanhBase.Domaine.Etat.CheminRessources + Quatevia.ArcanhBase.Domaine.Etat.NomFichierEtapesComptables;
            }
        }

        /// <summary>
        /// Indique si le bouton d'import des immos doit être actif, surchargeable dans les classes gérant le classeur
        /// </summary>
        public virtual bool BoutonImporterImmoActif { get { return false; } }

        /// <summary>
        /// Indique si le bouton Importer doit être actif, surchargeable dans les classes gérant le classeur
        /// </summary>
        public virtual bool BoutonImporterActif { get { return false; } }

        /// <summary>
        /// Indique si le bouton Supprimer doit être actif, surcharge dans les classes gérant le classeur
        /// </summary>
        public virtual bool BoutonSupprimerActif { get { return false; } }
        #endregion

        #region Fonctions public
        /// <summary>
        /// Surchargeable, Va remplir le onglet du classeur avec les données nécessaires
        /// </summary>
        /// <param name="progression"></param>
        /// <returns></returns>
        public virtual IWorkbook GenererClasseur(RoutineProgression progression)
        {
            return null;
        }

        /// <summary>
        /// Surchargeable, effectue des controle de cohérence des données saisisables par rapport au données en base
        /// </summary>
        /// <returns></returns>
        public virtual bool ControleDonneesAvantEnregistrement()
        {
            return true;
        }

        /// <summary>
        /// Méthode de contrôle lors de l'affectation d'une cellule
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public virtual bool ControleSaisieCellule(CellEndEditEventArgs e)
        {
            return false;
        }

        public virtual void Importer(string typeImport, string cheminFichier, ref Quatevia.ArcanhBase.Service.ImportFichier.dsControle dsRapport)
        {
        }

        /// <summary>
        /// Lance une sauvegarde des données saisies dans le dossier de sauvegarde
        /// </summary>
        public virtual void ExporterDonneesSaisies(string repExport)
        {
        }

        public virtual bool SupprimerDonneesFeuille()
        {
            return false;
        }

        /// <summary>
        /// Renvoi le texte de version du classeur, à surcharger dans les classes gérant le classeur
        /// </summary>
        /// <param name="classeur"></param>
        /// <returns></returns>
        public virtual string GetVersionClasseurTexte(IWorkbook classeur)
        {
            throw new NotSupportedException("A surcharger");
        }

        /// <summary>
        /// Enregistre le classeur dans la base
        /// </summary>
        /// <returns></returns>
        public bool EnregistrerClasseur()
        {
            return this.EnregistrerClasseur(true);
        }


        /// <summary>
        /// Enregistre le classeur dans la base
        /// </summary>
        /// <returns></returns>
        public bool EnregistrerClasseur(bool sauvegarde)
        {
            bool resultat = false;

            string NomFichierZip = Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".zip";
            
            try
            {
                // On appelle la vérification des saisies imperative en base
                if (sauvegarde && !this.ControleDonneesAvantEnregistrement())
                {
                    return false;
                }

                // Si ce classeur n'est pas locké alors on le lock
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }

                // On gère la sauvegarde de la version du classeur
                if (string.IsNullOrEmpty(_versionClasseurCharge))
                    _versionClasseurCharge = GetVersionClasseurTexte(_workbook);

                // On protège toutes les feuilles
                ProtegeTout(_workbook, true);

                // Si le repertoire de travail n'existe pas alors le recréer
                if (!System.IO.Directory.Exists(Quatevia.ArcanhBase.Domaine.Etat.CheminEtablissement))
                {
                    System.IO.Directory.CreateDirectory(Quatevia.ArcanhBase.Domaine.Etat.CheminEtablissement);
                }

                // Enregistrer le classeur dans le repertoire de travail
                _workbook.SaveAs(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".xlsx", FORMAT_CLASSEUR);

                // Supprimer le fichier de zip s'il existe déjà
                if (System.IO.File.Exists(NomFichierZip))
                {
                    System.IO.File.Delete(NomFichierZip);
                }

                // On le compresse
                ZipForge zf = new ZipForge();
                zf.FileName = NomFichierZip;
                zf.Zip64Mode = Zip64Mode.Auto;
                zf.Options.StorePath = StorePathMode.NoPath;
                zf.SpanningMode = SpanningMode.None;
                zf.SpanningOptions.AdvancedNaming = true;
                zf.BaseDir = Quatevia.ArcanhBase.Domaine.Etat.CheminEtablissement;

                zf.OpenArchive();
                zf.AddFiles(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".xlsx");
                zf.CloseArchive();

                // Enregistrer les données saisies dans le répertoire de sauvegarde si demandé en paramètrage
                if (sauvegarde)
                {
                    // verif/création repertoire de sauvegarde
                    if (!System.IO.Directory.Exists(Quatevia.ArcanhBase.Domaine.Etat.CheminSauvegarde))
                    {
                        System.IO.Directory.CreateDirectory(Quatevia.ArcanhBase.Domaine.Etat.CheminSauvegarde);
                    }

                    // The folder name uses Sauve_dd-MM-yyyy-HH-mm-ss, for example
                    // Sauve_05-03-2024-14-07-09. Two saves in the same second go to the same
                    // folder.
                    string nomSousRepClasseur = Quatevia.ArcanhBase.Domaine.Etat.CheminSauvegarde + "Sauve_"
                        + DateTime.Now.Day.ToString("00") + "-" + DateTime.Now.Month.ToString("00") + "-" + DateTime.Now.Year.ToString()
                        + "-" + DateTime.Now.Hour.ToString("00") + "-" + DateTime.Now.Minute.ToString("00") + "-" + DateTime.Now.Second.ToString("00");

                    this.ExporterDonneesSaisies(nomSousRepClasseur + "\\");

                    // Copie du classeur de la date courant
                    System.IO.File.Copy(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".xlsx", nomSousRepClasseur + "\\" + Quatevia.ArcanhBase.Domaine.Etat.NomFichierEtapesComptables + ".xlsx", true);

                    // The current user is cleared before the database file is copied and put back
                    // afterwards. The backup copy then records no current user.
                    ParamSrv pSrv = new ParamSrv();
                    string util = pSrv.ObtenirUtilEnCours();
                    pSrv.EnregistrerUtilEnCours("");
                    try
                    {
                        System.IO.File.Copy(Quatevia.ArcanhBase.Domaine.Etat.NomBDDPrincipale, nomSousRepClasseur + "\\" + new System.IO.FileInfo(Quatevia.ArcanhBase.Domaine.Etat.NomBDDPrincipale).Name, true);
                    }
                    finally
                    {
                        pSrv.EnregistrerUtilEnCours(util);
                    }

                    // On supprime les répertoires en plus de 15
                    System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Quatevia.ArcanhBase.Domaine.Etat.CheminSauvegarde);
                    // Only the 15 most recent Sauve_ folders by creation time are kept. Folders
                    // from index 15 on are deleted one by one, and a folder that cannot be deleted
                    // is skipped.
                    List<System.IO.DirectoryInfo> listeRepo = di.EnumerateDirectories("Sauve_*").OrderByDescending(dir => dir.CreationTimeUtc).ToList();
                    
                    if (listeRepo.Count > 15)
                    {
                        for (int i=15; i < listeRepo.Count; i++)
                        {
                            try
                            {
                                System.IO.Directory.Delete(listeRepo[i].FullName, true);
                            }
                            catch { }
                        }
                    }
                }


                // The whole zip is read in one call, and the size goes through Convert.ToInt32,
                // which limits it to int range.
                System.IO.FileStream lireFichier = new System.IO.FileStream(NomFichierZip, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                int NombreOctetsFichier = Convert.ToInt32(lireFichier.Length);
                byte[] Fichier = new byte[NombreOctetsFichier];
                lireFichier.Read(Fichier, 0, NombreOctetsFichier);
                lireFichier.Close();


                // On crée la table classeur dans la base
                CreationTableClasseur();


                // Stocker dans la base de données
                FormatFichier mainFormat = new FormatFichier();
                mainFormat.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, Quatevia.ArcanhBase.Domaine.Etat.Etablissement.Id, null));
                mainFormat.ChampsFormat.Add(new ChampFormat("stream", 0, 0, DbType.Binary, Fichier, null));
                mainFormat.ChampsFormat.Add(new ChampFormat("Version", 0, 0, DbType.String, _versionClasseurCharge, null));
                // The values go in by position, matching the column order idEtab, stream, Version
                // that CreationTableClasseur creates.
                Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.Insertion("insert or replace into data_stream values (@IdEtab, @stream, @Version)", mainFormat);

                // On lance un vaccum pour compacter la base de donnée
                Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.ExecuterRequete("VACUUM");

                // On nettoie le flag de regeneration des classeurs
                Quatevia.ArcanhBase.Domaine.Etat.ClasseurAGenerer = false;

                resultat = true;
            }
            finally
            {
                // Quitter pour permettre à un autre de le modifier
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
                
                
                // On vire le fichier temporaire si il existe
                if ( System.IO.File.Exists(NomFichierZip))
                {
                    System.IO.File.Delete(NomFichierZip);
                }
                
                // On supprime le classeur aussi
                if ( System.IO.File.Exists(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".xlsx"))
                {
                    System.IO.File.Delete(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".xlsx");
                }
                
            }

            return resultat;
        }

        /// <summary>
        /// Permet la suppression du(es) classeurs en base dans la table DATA_STREAM
        /// </summary>
        /// <param name="idEtab">null si on veut vider la table, non null si on ne veut vider que l'étab en question</param>
        public bool SupprimerClasseurs(Nullable<long> idEtab)
        {
            if (!Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.VerificationTableExist("DATA_STREAM"))
                return true;

            if (!idEtab.HasValue)
                return Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.ExecuterRequete("DELETE FROM DATA_STREAM");
            else
                return Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.ExecuterRequete("DELETE FROM DATA_STREAM WHERE IdEtab=" + idEtab);
        }

        /// <summary>
        /// Ouvre le classeur en base Eclaté ou le classeur Modele
        /// </summary>
        /// <returns>IWorkBook du classeur ouvert</returns>
        public IWorkbook OuvrirClasseurCourant()
        {
            return this.OuvrirClasseurCourant(true);
        }

        /// <summary>
        /// Ouvre le classeur en base Eclaté ou le classeur Modele
        /// </summary>
        /// <returns>IWorkBook du classeur ouvert</returns>
        public IWorkbook OuvrirClasseurCourant(bool ChargerModele)
        {

            string fichierATemp = "";

            // Ouvrir le classeur spécifié dans un repertoire temporaire
            try
            {
                if (Quatevia.ArcanhBase.Domaine.Etat.Etablissement == null)
                {
                    throw new Exception("Pas d'établissement courant");
                }

                // Chemin fichier ouvert anciennement ou version zip
                string cheminFichierPlat = Quatevia.ArcanhBase.Domaine.Etat.CheminEtablissement + "\\" + Quatevia.ArcanhBase.Domaine.Etat.Etablissement.Finess + ".xlsx";
                if (System.IO.File.Exists(cheminFichierPlat))
                {
                    IWorkbook basculeClasseur = OuvrirClasseur(cheminFichierPlat);
                    // Supprimer le fichier d'origine
                    try
                    {
                        System.IO.File.Delete(cheminFichierPlat);
                    }
                    catch { }

                    _workbook = basculeClasseur;
                    return basculeClasseur;
                }

                if (ObtenirClasseurDepuisBase())
                {
                    fichierATemp = Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur;
                    // After extraction the file may or may not carry the .xlsx extension, so both
                    // names are tried.
                    if (!System.IO.File.Exists(fichierATemp))
                    {
                        fichierATemp = Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".xlsx";
                    }

                    // On teste l'ouverture du classeur
                    // Si le classeur est corrompu alors on le renomme pour le sauvegarder et on importe le modele à la place
                    try
                    {
                        _workbook = OuvrirClasseur(fichierATemp);
                        ClasseurBaseSrv._classeurCorrompu = false;
                    }                    
                    catch (Exception ex)
                    {
                        // Corruption is detected only from the exception message containing
                        // "CORRUPT" or "INVALID". The bad file is copied to _corrupt.xlsx and the
                        // model is loaded instead. The warning is shown only the first time, while
                        // the static flag is still false.
                        if (ex.Message.ToUpper().Contains("CORRUPT") || ex.Message.ToUpper().Contains("INVALID"))
                        {
                            if (!ClasseurBaseSrv._classeurCorrompu)
                            {
                                MessageEnc.MessageError("Fichier Arcanh corrompu", "Le fichier Arcanh en base ne peut être pas ouvert car il a subit une altération.\nLe logiciel va tenter une réparation en important la dernière sauvegarde automatique...");
                            }
                            
                            // On renomme le classeur à la suite pour le sauvegarder
                            System.IO.File.Copy(fichierATemp, Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + "_corrupt.xlsx", true);
                            // Chargement d'un classeur Modele à la place
                            _workbook = OuvrirClasseurModele();  
                            ClasseurBaseSrv._classeurCorrompu = true;
                        }
                        else
                        {
                            throw ex;
                        }
                    }
                }
                else
                {
                    // Chargement d'un classeur à vide 
                    if (ChargerModele)
                    {
                        _workbook = OuvrirClasseurModele();
                    }
                    else
                    {
                        _workbook = null;
                    }
                    ClasseurBaseSrv._classeurCorrompu = false;
                }

                // On sauvegarde la version chargée pour la prochaine sauvegarde
                _versionClasseurCharge = GetVersionClasseurTexte(_workbook);

                return _workbook;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Une erreur s'est produite lors de l'ouverture du classeur - OuvrirClasseurCourant");
            }
            finally
            {
                // On vire le fichier temporaire si il existe
                if (System.IO.File.Exists(fichierATemp))
                {
                    try
                    {
                        System.IO.File.Delete(fichierATemp);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Loads the model. An override file from FichierModeleSurcharge is opened as it is when it
        /// exists. Otherwise the resource is copied into the user's local working folder, its
        /// header is restored, and each sheet is reset: filter and freeze panes off, cursor on row
        /// 1 column 13, scrolled to the top left. The working copy is always deleted afterwards.
        /// </summary>
        public static IWorkbook OuvrirClasseurModele()
        {
            string cheminModele = "";

            try
            {
                #region on recharge en Modèle le classeur
                // On va chercher les ressources dans le repertoire personnalisé du user
                string repTravail = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ConfigurationManager.AppSettings["REP_TRAVAIL"];
                
                // Verif/Creation rep de travail
                if (!System.IO.Directory.Exists(repTravail))
                {
                    System.IO.Directory.CreateDirectory(repTravail);
                }

                // On Copie le fichier de ressource dans le rep de travail
                cheminModele = repTravail + Quatevia.ArcanhBase.Domaine.Etat.NomFichierEtapesComptables;

                // Si le fichier Modele est surchargé alors on l'utilise
                if (Quatevia.ArcanhBase.Domaine.Etat.FichierModeleSurcharge != null && 
                        System.IO.File.Exists(Quatevia.ArcanhBase.Domaine.Etat.FichierModeleSurcharge.FullName))
                {
                    return OuvrirClasseur(Quatevia.ArcanhBase.Domaine.Etat.FichierModeleSurcharge.FullName);
                }

                // Sinon on continue avec le modèle normal
                System.IO.File.Copy(ClasseurBaseSrv.CheminModele, cheminModele, true);                                     

                // Décrypter le fichier 
                CrypteDecrypteClasseur(cheminModele, false);

                // Mettre le fichier à blanc
                IWorkbook basculeClasseur = OuvrirClasseur(cheminModele);

                // On repositionne la feuille au début, sans filtre appliquer et sans freeze panel
                foreach (IWorksheet sheet in basculeClasseur.Worksheets)
                {
                    sheet.AutoFilterMode = false;
                    sheet.WindowInfo.FreezePanes = false;

                    PositionneAuto(sheet, 1, 13);
                    sheet.WindowInfo.ScrollRow = 0;
                    sheet.WindowInfo.ScrollColumn = 0;
                }

                #endregion on recharge en Modèle le classeur

                return basculeClasseur;
            }
            catch (Exception e)
            {
                throw new Exception("Une erreur s'est produite lors de l'ouverture du classeur Modèle", e);
            }
            finally
            {
                if (System.IO.File.Exists(cheminModele))
                {
                    try
                    {
                        System.IO.File.Delete(cheminModele);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Prépare un classeur modele au format DetGAC / Tarifs en causes
        /// </summary>
        /// <param name="fichierClasseurModele"></param>
        /// <returns></returns>
        public static IWorkbook PreparerModele(string fichierClasseurModele)
        {
            IWorkbook classeur = OuvrirClasseur(fichierClasseurModele);

            // On modifie le n° de version du classeur
            ClasseurBaseSrv.SetVersionClasseur(classeur, "Identification", "O9", Quatevia.ArcanhBase.Domaine.Etat.VersionProduit);
            ClasseurBaseSrv.SetVersionClasseur(classeur, "Identification", "P9", "MODELE QUATEVIA");

            // On repositionne la feuille au début, sans filtre appliqué et sans freeze panel
            foreach (IWorksheet sheet in classeur.Worksheets)
            {
                sheet.AutoFilterMode = false;
                sheet.WindowInfo.FreezePanes = false;

                // Remise à zero du split fenêtre
                sheet.WindowInfo.SplitColumns = 0;
                sheet.WindowInfo.SplitRows = 0;

                PositionneAuto(sheet, 1, 13);
                sheet.WindowInfo.ScrollRow = 0;
                sheet.WindowInfo.ScrollColumn = 0;
                sheet.WindowInfo.Zoom = 100;
            }

            // On réinitialise le workbook Modele pour forcer son rechargement
            _workbookModele = null;

            return classeur;
        }

        /// <summary>
        /// Ouvre un classeur dont l'entête a été altérée, en lui restituant son entête zip
        /// </summary>
        /// <param name="cheminClasseur"></param>
        /// <returns></returns>
        public static IWorkbook OuvrirClasseur(string cheminClasseur)
        {
            try
            {
                
                // On regarde si le fichier existe
                if (!System.IO.File.Exists(cheminClasseur))
                {
                    throw new Exception("Le classeur '" + cheminClasseur + "' est introuvable !");
                }

                // On force la virgule comme séparateur décimal
                System.Globalization.CultureInfo myCultureInfo = new System.Globalization.CultureInfo("fr-FR");
                myCultureInfo.NumberFormat.NumberDecimalSeparator = ",";
                myCultureInfo.NumberFormat.PercentDecimalSeparator = ",";

                IWorkbookSet workbookSet;

                // On décrypte le classeur
                CrypteDecrypteClasseur(cheminClasseur, false);

                // The workbook is first read from disk and then copied into memory and closed.
                // This releases the file handle, so the temporary file can be deleted by the
                // caller's finally block while the returned workbook stays usable.
                IWorkbook basculeClasseur = Factory.GetWorkbook(cheminClasseur, myCultureInfo);
                byte[] fichierEnMemoire = basculeClasseur.SaveToMemory(FORMAT_CLASSEUR);
                basculeClasseur.Close();

                // The returned workbook lives in a fresh WorkbookSet built with the same culture.
                // Its lock is therefore separate from the set that read the file.
                workbookSet = Factory.GetWorkbookSet(myCultureInfo);

                return workbookSet.Workbooks.OpenFromMemory(fichierEnMemoire);
            }
            catch (Exception e)
            {
                throw new Exception("Une erreur s'est produite lors de l'ouverture du classeur '" + System.IO.Path.GetFileName(cheminClasseur) + "' !" + "\n" + e.Message, e);
            }
        }

        #endregion

        #region Fonctions privées

        /// <summary>
        /// Charge un classeur en base vers un fichier temporaire   
        /// </summary>
        /// <returns></returns>
        private bool ObtenirClasseurDepuisBase()
        {
            try
            {
                // On crée la table classeur dans la base
                CreationTableClasseur();

                // On récupère la clef pour l'établissement
                string requete = "SELECT stream FROM DATA_STREAM WHERE IdEtab=" + Quatevia.ArcanhBase.Domaine.Etat.Etablissement.Id;


                // On recupere le stream du classeur
                byte[] fichierEnMemoire = new byte[0];
                object res = Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.SelectionScalar(requete);
                if (res != null)
                {
                    fichierEnMemoire = (byte[])res;

                    // On démarre l'objet fichier
                    int NombreOctetsFichier = fichierEnMemoire.Length;

                    // verif/création repertoire de sauvegarde
                    if (!System.IO.Directory.Exists(Quatevia.ArcanhBase.Domaine.Etat.CheminEtablissement))
                    {
                        System.IO.Directory.CreateDirectory(Quatevia.ArcanhBase.Domaine.Etat.CheminEtablissement);
                    }

                    // Supprimer le fichier de zip s'il existe déjà
                    if (System.IO.File.Exists(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".zip"))
                    {
                        System.IO.File.Delete(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".zip");
                    }

                    // On l'écrit en local dans le dossier de travail
                    System.IO.FileStream fichierEnSortie = new System.IO.FileStream(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".zip", System.IO.FileMode.Create, System.IO.FileAccess.Write);
                    fichierEnSortie.Write(fichierEnMemoire, 0, NombreOctetsFichier);
                    fichierEnSortie.Close();

                    // On dezippe le tout
                    QuateviaZipNetLib ziplib = new QuateviaZipNetLib();                    
                    ziplib.ZipFileName = Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".zip";
                    ziplib.OutputFolder = Quatevia.ArcanhBase.Domaine.Etat.CheminEtablissement;
                    ziplib.Unzip();

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ObtenirClasseurDepuisBase");
            }
            finally
            {
                // On vire le fichier temporaire si il existe
                if (System.IO.File.Exists(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".zip"))
                {
                    try
                    {
                        System.IO.File.Delete(Quatevia.ArcanhBase.Domaine.Etat.CheminClasseur + ".zip");
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Idempotent, so it can be called before every read or write.
        /// </summary>
        private void CreationTableClasseur()
        {
            try
            {
                Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.ExecuterRequete("CREATE TABLE IF NOT EXISTS main.DATA_STREAM (idEtab INTEGER PRIMARY KEY, stream BLOB, Version VARCHAR(20))");
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "CreationTableClasseur");
            }
        }

        public bool ClasseurExist(long idEtab)
        {
            try
            {
                if(!Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.VerificationTableExist("DATA_STREAM"))
                    return false;

                return (Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.SelectionCount("SELECT count(*) FROM DATA_STREAM WHERE IdEtab=" + idEtab) > 0);
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ClasseurExist");
            }
        }

        public string ObtenirVersionClasseur(long idEtab)
        {
            try
            {
                CreationTableClasseur();

                string resultat = "";

                List<List<object>> resultatSelect = Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.Selection("SELECT Version from DATA_STREAM where idEtab=" + idEtab);
                if (resultatSelect != null && resultatSelect.Count > 0)
                {
                    resultat = Convert.ToString(resultatSelect[0][0]);
                }

                return resultat;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ObtenirVersionClasseur");
            }
        }

        /// <summary>
        /// Writes "Version " followed by the value into the given cell. The sheet must exist.
        /// </summary>
        public static void SetVersionClasseur(IWorkbook classeur, string onglet, string adressCellule, string versionMaj)
        {
            //On stocke le N° de version du classeur
            ((IWorksheet)classeur.Sheets[onglet]).Cells[adressCellule].Value = "Version " + versionMaj;
        }

        /// <summary>
        /// Writes a two-byte header over the start of the file in place, with no other change. With
        /// crypter true the first two bytes become zero, so the file no longer reads as a zip
        /// package. With crypter false they become "PK", the zip signature an .xlsx needs before it
        /// can be opened. The file length never changes, and the file must already exist.
        /// </summary>
        public static void CrypteDecrypteClasseur(string fichier, Boolean crypter)
        {
            byte[] EnTete;

            if (crypter)
            {
                EnTete = new byte[2];
            }
            else
            {
                // Pseudo entête de zip
                EnTete = new byte[] { (byte)'P', (byte)'K' };
            }

            System.IO.FileStream ecrireFichier = new System.IO.FileStream(fichier, System.IO.FileMode.Open);
            ecrireFichier.Seek(0, System.IO.SeekOrigin.Begin);

            for (int index = 0; index < EnTete.GetLength(0); index++)
            {
                ecrireFichier.WriteByte(EnTete[index]);
            }

            ecrireFichier.Close();
        }

        /// <summary>
        /// Active ou retire les protections du classeur et de ses feuilles
        /// </summary>
        /// <param name="workBook"></param>
        /// <param name="protection"></param>
        public void ProtegeTout(IWorkbook workBook, bool protection)
        {
            // Protect Structure
            if (workBook.ProtectStructure != protection)
            {
                workBook.ProtectStructure = protection;
            }

            // Protect les Feuilles par mdp
            foreach (IWorksheet sheet in workBook.Worksheets)
            {
                if (sheet.ProtectContents != protection)
                {
                    if (protection)
                    {
                        sheet.Protect(MDP_CLASSEUR);
                    }
                    else
                    {
                        sheet.Unprotect(MDP_CLASSEUR);
                    }
                }
            }
        }

        /// <summary>
        /// Every unlocked cell is reset to the formula or value at the same address on the
        /// same-named sheet of the model. The model sheet must exist, and locked cells are never
        /// touched.
        /// </summary>
        protected bool SupprimerDonneesSaisisables(IRange cellules)
        {
            try
            {
                if (cellules != null)
                {
                    foreach (IRange cellule in cellules)
                    {
                        // uniquement les cellules non lockées
                        if (!cellule.Locked)
                        {
                            // Récupère la formule du modèle
                            IRange celluleModele = ((IWorksheet)WorkbookModele.Sheets[cellule.Worksheet.Name]).Cells[cellule.Address];
                            cellule.Formula = celluleModele.Formula;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "SupprimerDonneesSaisisables");
            }

            return true;
        }


        /// <summary>
        /// Lance une suite de contrôle pour s'assurer de la conformité des données saisies
        /// </summary>
        /// <param name="feuille"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        protected bool ControlerDonneesSaisisables(Quatevia.ArcanhBase.Domaine.FEUILLE feuille, IRange range)
        {
            // Hidden sheets are not checked and always pass.
            if (range.Worksheet.Visible != SheetVisibility.Visible)
            {
                return true;
            }
            // Valeur temporaire de contrôle des saisies numériques
            double tmpValue = 0;

            // On fait défiler toutes les cellules saisisables   
            foreach (IRange cell in range)
            {
                tmpValue = 0;

                // On se derite de vérifier que la cellule contient quelque chose de saisi, que la cellule n'est pas protégée , que la cellule n'est pas au format texte
                if (cell.Value != null && !cell.Locked && cell.NumberFormatType != NumberFormatType.Text)
                {
                    // On vérifie le format numérique de la saisie
                    if (!double.TryParse(cell.Value.ToString(), out tmpValue))
                    {
                        cell.Worksheet.Select();
                        cell.Select();

                        throw new ArcanhInfoException("La cellule '" + cell.Address.Replace("$", "") + "' de l'onglet '" + cell.Worksheet.Name + "' doit être au format numérique.\n Veuillez la corriger dans le classeur afin de continuer le traitement.", "Saisie incorrecte");
                    }

                    // On vérifie que le montant saisi ne soit pas nég
                    if (feuille.MontantNegatifInterdit && tmpValue < 0)
                    {
                        cell.Worksheet.Select();
                        cell.Select();

                        throw new ArcanhInfoException("La cellule '" + cell.Address.Replace("$", "") + "' de l'onglet '" + cell.Worksheet.Name + "' ne doit pas être négative.\n Veuillez la corriger dans le classeur afin de continuer le traitement.", "Saisie incorrecte");
                    }

                    // On enlève les espaces si c'est pas une formule
                    if (!cell.Formula.StartsWith("=") && cell.Entry.Contains(" "))
                    {
                        cell.Value = tmpValue;
                    }
                }
                
            }

            return true;
        }
        /// <summary>
        /// Masque ou démasque les lignes de remplissage selon les flags de tarifs, le statut de l'établissement et ses encadrements
        /// </summary>
        protected void GererMasquageLigneChampStatut(Quatevia.ArcanhBase.Domaine.FEUILLE feuilleARC)
        {
            // Works on rows 5 to TabLigneFin+24 of the sheet. Columns 2 to 4 hold three tariff
            // flags, column 5 is public and column 6 is private. A row is only processed when at
            // least one of these five cells shows "0".
            try
            {
                // The reference sheet is looked up by name in the model workbook. The model must
                // contain a sheet with the same name.
                IWorksheet feuilleModele = WorkbookModele.Sheets[feuilleARC.Nom] as IWorksheet;

                int cFlag1 = 2;             // Cellule 1 du Flag
                int cFlag2 = cFlag1 + 1;    // Cellule 2 du Flag
                int cFlag3 = cFlag2 + 1;    // Cellule 3 du Flag
                int cPublic = cFlag3 + 1;   // Colonne du public
                int cPrive = cPublic + 1;   // Cellule  du Prive
                // On boucle sur toutes les lignes de données de la feuille


                for (int i = 5; i < feuilleARC.TabLigneFin + 25; i++)
                {
                    bool isOk = false;
                    // On vérifie qu'au moins un flag de tarif soit à 0
                    foreach (IRange celluleFlag in feuilleARC.Sheet.Cells[i, cFlag1, i, cPrive])
                    {
                        if (celluleFlag.Text == "0")
                        {
                            isOk = true;
                        }
                    }

                    // On regarde si c'est ok pour faire le contrôle
                    if (isOk)
                    {
                        // On vérifie que la colonne public et privé soit bien vide
                        bool isBonStatutTarif = false;                    
                        
                        // On vérif uniquement les colonnes disponbibles
                        if ((feuilleARC.Sheet.Cells[i, cPublic].Text == "0" || feuilleARC.Sheet.Cells[i, cPrive].Text == "0"))
                        {
                            // Public en plus des privés sont a 0
                            if ((Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EtablissementPublic && feuilleARC.Sheet.Cells[i, cPublic].Text == "0")
                                        || (!Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EtablissementPublic && feuilleARC.Sheet.Cells[i, cPrive].Text == "0")
                                    )
                            {
                                isBonStatutTarif = true;
                            }
                        }
                        
                        // Si statut non bon
                        if (!isBonStatutTarif)
                        {
                            bool visibleSiEncMCO = Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EncMCO != true;
                            bool visibleSiEncSSR = Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EncSSR != true;
                            bool visibleSiEncHAD = Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EncHAD != true;

                            if (Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EncMCO == true && feuilleARC.Sheet.Cells[i, cFlag1].Text == "0")
                            { visibleSiEncMCO = true; }

                            if (Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EncSSR == true && feuilleARC.Sheet.Cells[i, cFlag2].Text == "0")
                            { visibleSiEncSSR = true; }

                            if (Quatevia.ArcanhBase.Domaine.Etat.Etablissement.EncHAD == true && feuilleARC.Sheet.Cells[i, cFlag3].Text == "0")
                            { visibleSiEncHAD = true; }

                            // On restreint le masquage à l'état des flags     
                            isBonStatutTarif = visibleSiEncMCO && visibleSiEncSSR && visibleSiEncHAD;
                        }

                        int cInteret = i; // Dernière ligne de la plage traitée

                        // Bon statut alors on masque la ligne
                        if (isBonStatutTarif)
                        {
                            // A row that is still visible, or whose first column contains
                            // "MASQUER", is reset from the model with a full copy before it is
                            // hidden. Any data typed in it is lost.
                            if (!feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, cInteret, feuilleARC.TabColFin].EntireRow.Hidden
                                || feuilleARC.Sheet.Range[i, 0].Text.ToUpper().Contains("MASQUER"))
                            {
                                // On recopie les formules du modèle
                                CopieTout(feuilleModele.Range[i, feuilleARC.TabColDeb, cInteret, feuilleARC.TabColFin], feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, cInteret, feuilleARC.TabColFin]);

                                MasquerLignes(feuilleARC.Sheet, i, cInteret);
                            }
                            else
                            {
                                MasquerLignes(feuilleARC.Sheet, i, cInteret);
                            }
                        }
                        else
                        {
                            // Statut exclusion
                            if (feuilleARC.Sheet.Range[i, 0, cInteret, feuilleARC.TabColFin].EntireRow.Hidden == true
                                && !feuilleARC.Sheet.Range[i, 0].Text.ToUpper().Contains("MASQUER"))
                            {
                                // On recopie les formules pour la réaparition
                                CopieModeleLigne(feuilleModele.Range[i, feuilleARC.TabColDeb, cInteret, feuilleARC.TabColFin], feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, cInteret, feuilleARC.TabColFin]);
                                DemasquerLignes(feuilleARC.Sheet, i, cInteret);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "GererMasquageLigneChampStatut");
            }
        }

        #endregion


                #region Méthodes utilitaires de gestions des feuilles de classeurs

                /// <summary>
                /// Masque les lignes comprises dans la plage indiquée
                /// </summary>
                /// <param name="feuille"></param>
                /// <param name="iNumLigneDeb">n° ligne début</param>
                /// <param name="iNumLigneFin">n° Ligne fin</param>
        /// <param name="effacerZone">pour effacer simultanément</param>
        public static void MasquerLignes(IWorksheet feuille, int iNumLigneDeb, int iNumLigneFin, bool effacerZone)
        {
            // On créer la zone à masquer
            IRange plage = feuille.Range[iNumLigneDeb, 0, iNumLigneFin, 0];
            if (effacerZone)
            {
                plage.ClearContents();
            }

            // On protège la zone et on la masque -Protection
            plage.EntireRow.Locked = true;

            // On masque la plage d'un coup -Masquage
            plage.EntireRow.Hidden = true;
        }

        public static void MasquerLignes(IWorksheet feuille, int iNumLigneDeb, int iNumLigneFin)
        {
            MasquerLignes(feuille, iNumLigneDeb, iNumLigneFin, false);
        }

        public static void DemasquerLignes(IWorksheet feuille, int iNumLigneDeb, int iNumLigneFin)
        {
            IRange plage = feuille.Range[iNumLigneDeb, 0, iNumLigneFin, 0];

            // On démasque la plage d'un coup
            plage.EntireRow.Hidden = false;
        }

        /// <summary>
        /// Appliquer les commandes de masquage/démasquage
        /// </summary>
        /// <param name="feuille"></param>
        /// <param name="iNumColonneDeb"></param>
        /// <param name="iNumColonneFin"></param>
        /// <param name="effacerZone">Pour effacer lors du masquage: permettre le calcul des totaux ailleurs</param>
        public static void MasquerColonnes(IWorksheet feuille, int iNumColonneDeb, int iNumColonneFin, bool effacerZone)
        {
            try
            {
                // On positionne à zero la ligne pour bloquer ttes les lignes de la feuille -Masquage en première ligne
                IRange plage = feuille.Range[0, iNumColonneDeb, 0, iNumColonneFin];
               
                if (effacerZone)
                {
                    plage.ClearContents();
                }

                plage.Locked = true;

                // On masque la plage d'un coup -Masquage
                plage.EntireColumn.Hidden = true;

                plage.EntireColumn.Locked = true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static void MasquerColonnes(IWorksheet feuille, int iNumColonneDeb, int iNumColonneFin)
        {
            MasquerColonnes(feuille, iNumColonneDeb, iNumColonneFin, false);
        }

        public static void DemasquerColonnes(IWorksheet feuille, int iNumColonneDeb, int iNumColonneFin)
        {
            // On positionne à zero la ligne pour prendre les colonnes entières
            IRange plage = feuille.Range[0, iNumColonneDeb, 0, iNumColonneFin];

            // On démasque la plage d'un coup
            plage.EntireColumn.Hidden = false;
        }

        public static void EffaceZone(IWorksheet feuille, int iNumLigneDeb, int iNumLigneFin, int iNumColonneDeb, int iNumColonneFin)
        {
            feuille.Range[iNumLigneDeb, iNumColonneDeb, iNumLigneFin, iNumColonneFin].ClearContents();
        }

        /// <summary>
        /// Decides which cells to clear from the lock state in the model, not in the target sheet.
        /// Merged cells get an empty string, and unmerged cells are cleared.
        /// </summary>
        public void EffaceZoneSaississable(IWorksheet feuille, int iNumLigneDeb, int iNumLigneFin, int iNumColonneDeb, int iNumColonneFin)
        {
            foreach (IRange cell in ((IWorksheet)WorkbookModele.Sheets[feuille.Name]).Range[iNumLigneDeb, iNumColonneDeb, iNumLigneFin, iNumColonneFin])
            {
                if (!cell.Locked)
                {
                    if (!cell.MergeCells)
                        feuille.Cells[cell.Row, cell.Column].ClearContents();
                    else
                        feuille.Cells[cell.Row, cell.Column].Value = "";
                }
            }
        }


        /// <summary>
        /// Clears only the cells that do not hold a formula, so calculated totals stay in place.
        /// </summary>
        public static void EffaceZoneSansFormule(IWorksheet feuille, int iNumLigneDeb, int iNumLigneFin, int iNumColonneDeb, int iNumColonneFin)
        {
            foreach (IRange cell in feuille.Range[iNumLigneDeb, iNumColonneDeb, iNumLigneFin, iNumColonneFin])
            {
                if (!cell.Formula.StartsWith("="))
                {
                    cell.ClearContents();
                }
            }
        }

        #endregion


        #region Methodes de copies, clonages, etc de feuilles de classeurs

        public static void CopieFormats(IRange r1, IRange r2)
        {
            r1.Copy(r2, PasteType.Formats, PasteOperation.None, false, false);
        }

        public static void CopieTout(IRange r1, IRange r2)
        {
            r1.Copy(r2, PasteType.All, PasteOperation.None, false, false);
        }

        public static void CopieTout(string nomFeuille, string plage, IWorkbook classeurSource, IWorkbook classeurDest)
        {
            CopieTout(((IWorksheet)classeurSource.Sheets[nomFeuille]).Cells[plage], ((IWorksheet)classeurDest.Sheets[nomFeuille]).Cells[plage]);
        }

        /// <summary>
        /// Recopie d'une colonne toute la colonne sauf les cellules protegées contenant une formule
        /// </summary>
        /// <param name="r1Model"></param>
        /// <param name="r2Dest"></param>
        public static void CopieModeleColonne(IRange r1Model, IRange r2Dest)
        {
            string cellChecked = "";

            try
            {
                r1Model.Copy(r2Dest, PasteType.Formats, PasteOperation.None, false, false);

                // On recopie les formules protégées des cellules
                int offSetLigne = r2Dest[0, 0].Row;

                foreach (IRange cModel in r1Model)
                {
                    cellChecked = cModel.Address;

                    // R1C1 is compared so that relative formulas look the same at any position.
                    // Only differences are written back.
                    if (cModel.Locked && cModel.FormulaR1C1 != ""
                        && r2Dest.Cells[cModel.Cells.Row - offSetLigne, 0].FormulaR1C1 != cModel.FormulaR1C1
                        )
                    {
                        r2Dest.Cells[cModel.Cells.Row - offSetLigne, 0].FormulaR1C1 = cModel.FormulaR1C1;
                    }
                }
            }
            catch (Exception ae)
            {
                throw new ArcanhException(ae + "Cellule : " + cellChecked, "CopieModele");
            }
        }

        /// <summary>
        /// Recopie d'une ligne, toute la colonne sauf les cellules protegées contenant une formule
        /// </summary>
        /// <param name="r1Model"></param>
        /// <param name="r2Dest"></param>
        public static void CopieModeleLigne(IRange r1Model, IRange r2Dest)
        {
            string cellChecked = "";

            try
            {
                r1Model.Copy(r2Dest, PasteType.Formats, PasteOperation.None, false, false);

                // On recopie les formules protégées des cellules
                int offSetLigne = r2Dest[0, 0].Row;

                foreach (IRange cModel in r1Model)
                {
                    cellChecked = cModel.Address;

                    if (cModel.Locked && cModel.FormulaR1C1 != "" && r2Dest.Worksheet.Cells[cellChecked].FormulaR1C1 != cModel.FormulaR1C1)
                    {
                        r2Dest.Worksheet.Cells[cellChecked].FormulaR1C1 = cModel.FormulaR1C1;
                    }
                }
            }
            catch (Exception ae)
            {
                throw new ArcanhException(ae + "Cellule : " + cellChecked, "CopieModele");
            }
        }

        public static void PositionneAuto(IWorksheet feuille, int ligne, int colonne)
        {
            feuille.Select();
            feuille.Cells[ligne, colonne].Select();
        }

        public static IRange CalculerPlage(IWorksheet feuille, string cell1, string cell2)
        {
            try
            {
                return feuille.Cells[feuille.Cells[cell1].Row, feuille.Cells[cell1].Column, feuille.Cells[cell2].Row, feuille.Cells[cell2].Column];
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ClasseurBaseSrv.CalculerPlage");
            }
        }

        public static Dictionary<string, int> RepertorierColonnes(IWorksheet feuille, int ligne, int debut, int fin, Dictionary<string, int> liste)
        {
            Dictionary<string, int> colonnes = new Dictionary<string, int>();
            string nom;

            // A non-null liste is filled in place and returned. Several ranges can be added to one
            // dictionary this way, and existing keys are never overwritten.
            if (liste != null)
                colonnes = liste;

            for (int col = debut; col <= fin; col++)
            {
                // Header texts are trimmed and uppercased, so lookups have to use uppercase keys.
                // Empty headers are skipped.
                nom = feuille.Cells[ligne, col].Text.Trim().ToUpper();

                if (!nom.Equals(string.Empty) && !colonnes.ContainsKey(nom))
                {
                    colonnes.Add(nom, col);
                }
            }

            return colonnes;
        }

        public static Dictionary<string, int> RepertorierLignes(IWorksheet feuille, int colonne, int debut, int fin, Dictionary<string, int> liste)
        {
            return RepertorierLignes(feuille, colonne, debut, fin, liste, true);
        }

        public static Dictionary<string, int> RepertorierLignes(IWorksheet feuille, int colonne, int debut, int fin, Dictionary<string, int> liste, bool gererPlus)
        {
            Dictionary<string, int> lignes = new Dictionary<string, int>();
            string nom;

            if (liste != null)
                lignes = liste;

            // La lecture est faite en CtrlMaj+F3 ou plusieurs lignes peuvent être merger ensemble
            for (int lig = debut; lig <= fin; lig++)
            {
                nom = string.Empty;

                // Si merge n celle sinon take ligne
                IRange celluleModele = feuille.Cells[lig, colonne].MergeArea;

                object[,] valueTab = celluleModele.Value as object[,];


                if (valueTab == null)
                {
                    nom = celluleModele.Text.Trim().ToUpper();
                }
                else
                {
                    // On recoit un tableau [3][1] par exemple, pour un merge de 1 colonne et 3 lignes   
                    bool premiereLue = false;
                    // Only the first cell of the merge is read. The block is the same whether that
                    // cell is empty or filled, and an empty first cell leaves nom empty, so the
                    // line is skipped.
                    for (int rowMerge = valueTab.GetLowerBound(0); rowMerge <= valueTab.GetUpperBound(0) && !premiereLue; rowMerge++)
                    {
                        for (int colMerge = valueTab.GetLowerBound(1); colMerge <= valueTab.GetUpperBound(1); colMerge++)
                        {                            
                            object valueInCell = valueTab[rowMerge, colMerge];
                            if (valueInCell == null || valueInCell.ToString().Equals(string.Empty))
                            {
                                premiereLue = true;
                                break;
                            }
                            else
                            {
                                // On caste et on prend la première !!!
                                nom = valueInCell.ToString().Trim().ToUpper();
                                premiereLue = true;
                                break;
                            }
                        }
                    }
                }

                // With gererPlus, a label such as "A + B" also records "A" and "B" separately, all
                // pointing to the same row. The full label is still added below.
                if (gererPlus && nom.Contains("+"))
                {
                    foreach (string prestationPlus in nom.Split('+'))
                    {
                        string prestationPlusTmp = prestationPlus.Trim();
                        if (!prestationPlusTmp.Equals(string.Empty) && !lignes.ContainsKey(prestationPlusTmp))
                        {
                            // The stored row is the middle row of the merge, Row + RowCount/2. For
                            // example, a merge starting at row 10 over 3 rows gives 11, and over 4
                            // rows gives 12.
                            lignes.Add(prestationPlusTmp, celluleModele.Row + celluleModele.RowCount/2 );
                        }
                    }
                }


                // The first occurrence wins. Duplicate labels, and rows already in a list passed
                // in, keep their earlier row.
                if (!nom.Equals(string.Empty) && !lignes.ContainsKey(nom))
                {
                    lignes.Add(nom, celluleModele.Row + celluleModele.RowCount/2 );
                }
            }

            return lignes;
        }

        /// <summary>
        /// Realigns the activity columns between debutColonne and finColonne so they follow listeSa
        /// in order. Row debutLigne holds the label and debutLigne+1 holds the SA code. Extra
        /// columns are reset from modeleCol and hidden. The columns are unhidden first, so earlier
        /// hidden columns can take part again.
        /// </summary>
        protected void UpdateFeuilleTri(IWorksheet feuille, IRange modeleCol, List<Quatevia.ArcanhBase.Domaine.SABase> listeSa, int debutLigne, int finLigne, int debutColonne, int finColonne)
        {
            IRange from;
            IRange dest;

            // On stocke aussi la ligne si des lib doivent être saisies
            int ligneLib = debutLigne+1;
            int ligneCode = debutLigne;  
            WorkbookView wbv = null;

            try
            {
                // On récupère la liste des séjours associés à la colonne

                ArrayList SA = new ArrayList();

                DemasquerColonnes(feuille, debutColonne, finColonne);

                // Collects the codes that are already present, from left to right, and stops at
                // the first empty code cell or the first code equal to "0". For example, codes A,
                // B, "" and D give SA = [A, B], and D is ignored.
                for (int col = debutColonne; col <= finColonne; col++)
                {
                    if (feuille.Range[ligneLib, col].Text.Equals(string.Empty) ||
                        feuille.Range[ligneLib, col].Text.Equals("0"))
                        break;

                    SA.Add(feuille.Range[ligneLib, col].Text);
                }



                wbv = new WorkbookView();
                wbv.GetLock();
                wbv.ActiveWorkbook = _workbook;

                // On détecte les vides si lib vide
                int iCol = SA.Count;
                int nbDecalage = 0;
                // Every code that is not in listeSa has its column removed. The block to its right
                // is shifted one column left and the last column is cleared. nbDecalage counts the
                // shifts already made, so later indexes still point at the right cells. Example:
                // with SA = [A, X, B] and X missing from the list, B moves from debutColonne+2 to
                // debutColonne+1, and debutColonne+2 is cleared.
                for (int iCellule = 0; iCellule < SA.Count; iCellule++)
                {
                    // On regarde si le code est dans la liste des précédents,
                    bool exist = false;
                    foreach (Quatevia.ArcanhBase.Domaine.SABase sa in listeSa)
                    {
                        // On enlève les espaces de la fin pour les codes sa non saisis
                        if (sa.CodeSASaisi.Trim() == SA[iCellule].ToString())
                        {
                            exist = true;
                        }
                    }

                    // Si Libelle saisi mais pas code alors on cascade en décalant à gauche
                    if (!exist)
                    {
                        int i = debutColonne + iCellule;

                        // The shift only happens when the next column has a label. A missing code
                        // in the last occupied column is left as it is.
                        if (feuille.Cells[ligneCode, i + 1 - nbDecalage].Text != "")
                        {
                            from = _workbook.Worksheets[feuille.Name].Range[debutLigne, i + 1 - nbDecalage, finLigne, debutColonne + SA.Count - nbDecalage];
                            dest = _workbook.Worksheets[feuille.Name].Range[debutLigne, i - nbDecalage, finLigne, debutColonne + SA.Count - 1 - nbDecalage];
                     
                            CopieTout(from, dest);

                            // On efface la dernière colonne, remplacée par la suivante
                            _workbook.Worksheets[feuille.Name].Range[debutLigne, debutColonne + SA.Count - 1 - nbDecalage, finLigne, debutColonne + SA.Count - 1 - nbDecalage].ClearContents();

                            nbDecalage++;
                        }
                    }
                }

                // On parcourt la liste des SA de base afin de retrouver sa position dans la colonne et de le mettre à jour

                bool libsaNonSaisi = false;

                for (int l = 0; l < listeSa.Count; l++)
                {
                    libsaNonSaisi = false;

                    // An existing code matched at position l gets the model column re-applied,
                    // which copies formats and locked formulas only. Any values already typed in
                    // are kept, and the label and code are rewritten.
                    for (int iCellule = 0; iCellule < SA.Count; iCellule++)
                    {
                        // Gère le cas ou la libelle n'est pas trouve (pas de saisie), mais ou le code SA était saisie quand meme
                        if (SA[iCellule].ToString() == listeSa[l].CodeSASaisi.Trim())
                        {
                            libsaNonSaisi = true;

                            // On duplique la colonne modèle
                            CopieModeleColonne(modeleCol, feuille.Range[debutLigne, l + debutColonne, finLigne, l + debutColonne]);

                            // On met à jour le libelle et le code en cellules concernées
                            feuille.Cells[ligneCode, l + debutColonne].Value = listeSa[l].LibelleSaisi;
                            feuille.Cells[ligneCode, l + debutColonne].Formula = listeSa[l].LibelleSaisi;
                            feuille.Cells[ligneLib, l + debutColonne].Value = listeSa[l].CodeSASaisi;
                            feuille.Cells[ligneLib, l + debutColonne].Formula = listeSa[l].CodeSASaisi;

                            break;
                        }
                    }

                    // Si de la colonne nom trouvée, c'est une nouvelle colonne à ajouter au tableau
                    if (!libsaNonSaisi)
                    {
                        // On a une nouvelle SA à insérer
                        // Si pas la dernière alors on cascade à droite en fonction du nombre de col actuelle
                        if (SA.Count > 0)
                        {
                            if (listeSa.Count > l+1 && feuille.Cells[ligneLib, l+debutColonne+1].Text != listeSa[l+1].CodeSASaisi.Trim())
                            {
                                // The shift is skipped when it would push columns past finColonne.
                                // iCol is still increased, so the end of the block stays counted.
                                if (l + debutColonne <= debutColonne + iCol - 1 && debutColonne + iCol <= finColonne)
                                {
                                    from = _workbook.Worksheets[feuille.Name].Range[debutLigne, l + debutColonne, finLigne, debutColonne + iCol - 1];
                                    dest = _workbook.Worksheets[feuille.Name].Range[debutLigne, l + debutColonne + 1, finLigne, debutColonne + iCol];

                                    // This copy goes through the view's command manager rather
                                    // than IRange.Copy. That is why a WorkbookView is locked and
                                    // bound to _workbook above, and it is released only after
                                    // Refresh.
                                    wbv.ActiveCommandManager.Execute(wbv.ActiveCommandManager.CreateCommandCopy(from));
                                    wbv.ActiveCommandManager.Execute(wbv.ActiveCommandManager.CreateCommandPasteSpecial(dest, PasteType.All, PasteOperation.None, false, false));

                                }

                                iCol++;
                            }
                        }

                        // On duplique la colonne modèle
                        CopieTout(modeleCol, feuille.Range[debutLigne, l + debutColonne, finLigne, l + debutColonne]);

                        // On met à jour le libelle et le code en cellules concernées
                        feuille.Cells[debutLigne, l + debutColonne].Value = listeSa[l].LibelleSaisi;
                        feuille.Cells[ligneLib, l + debutColonne].Value = listeSa[l].CodeSASaisi;
                    }
                }

                // On traite les SA en trop 
                if (listeSa.Count != finColonne - debutColonne + 1)
                {
                    // On remet la colonne modèle sur les colonnes en trop
                    CopieTout(modeleCol, feuille.Range[debutLigne, listeSa.Count + debutColonne, finLigne, finColonne]);

                    // Masquage à la place de la suppression
                    MasquerColonnes(feuille, listeSa.Count + debutColonne, finColonne);
                }

                wbv.Refresh();
                wbv.ReleaseLock();
            }
            catch (Exception e)
            {
                // La vue est libérée avant de remonter l'erreur
                if (wbv != null)
                {
                    wbv.ReleaseLock();
                }
                string origineError = "Onglet : " + feuille.Name;
                if (listeSa != null && listeSa.Count > 0)
                {
                    origineError += " Type colonne : " + listeSa[0].TypeSA;
                }
                throw new ArcanhException(e, origineError, "ClasseurBaseSrv.UpdateFeuilleTri");
            }
        }

        #endregion

        #region classes static
        public class GetFichiersTriesParDateCreation
        {
            private class CreationDateComparer : IComparer<System.IO.FileInfo>
            {
                public int Compare(System.IO.FileInfo f1, System.IO.FileInfo f2)
                {
                    // Sorts by LastWriteTime despite the class name, from oldest to newest.
                    return (DateTime.Compare(f1.LastWriteTime, f2.LastWriteTime));
                }
            }

            /// <summary>
            /// Sorts the specified path.
            /// </summary>
            /// <param name="path">The path.</param>
            /// <param name="filter">Applies filter to file search within the directory. Can be null. "*.*" filter can be used.</param>
            /// <returns></returns>
            public static List<System.IO.FileInfo> Sort(string path, string filter)
            {
                System.IO.FileInfo[] files = (new System.IO.DirectoryInfo(path).GetFiles(filter));
                List<System.IO.FileInfo> list = new List<System.IO.FileInfo>();

                foreach (System.IO.FileInfo fi in files)
                {
                    list.Add(fi);
                }

                list.Sort(new CreationDateComparer());

                return list;
            }
        }

        #endregion

        /// <summary>
        /// Supprime les plus vieux fichiers du répertoire pour ne garder que le nombre indiqué en paramètre
        /// </summary>
        /// <param name="nomRep">Nom du répertoire à pourger</param>
        /// <param name="filtreFichier">null ou "" si on veut prendre tous les fichiers ou un filtre windows style "*.sauv"</param>
        /// <param name="nbFichierAGarder">Le nombre de fichier final à garder</param>
        public static void PurgerFichiersAnciens(string nomRep, string filtreFichier, int nbFichierAGarder)
        {
            if ( string.IsNullOrEmpty(filtreFichier) )
            {
                filtreFichier = "*.*";
            }

            // On recupere la liste de tous les fichiers triés du plus ancien au plus récent
            List<System.IO.FileInfo> fichiers = GetFichiersTriesParDateCreation.Sort(nomRep, filtreFichier);

            // Deletes the oldest files until nbFichierAGarder remain. Nothing is deleted when
            // there are fewer files than that, and a file that cannot be deleted is skipped.
            if (fichiers.Count >= nbFichierAGarder)
            {
                for (int i = 0; i < fichiers.Count - nbFichierAGarder; i++)
                {
                    try
                    {
                        System.IO.File.Delete(fichiers[i].FullName);
                    }
                    catch { }
                }
            }
        }

        #region Fonction pour la fonction spécial de synchro via fichier Excel Modele
        /// <summary>
        /// Importe un modele officielle mais à la place d'un fichier excel classeur tarif, on met un XLSX fabriqués en série à partir d'un TARIF ou d'un DETGAC
        /// </summary>
        /// <param name="fichierModele"></param>
        public void ImporterModeleTemporaire(string fichierModele)
        {
            try
            {
                // verif/création repertoire de sauvegarde
                string repFichierModeleSurcharge = Quatevia.ArcanhBase.Domaine.Etat.RepFichierModeleSurcharge;
                if (!System.IO.Directory.Exists(repFichierModeleSurcharge))
                {
                    System.IO.Directory.CreateDirectory(repFichierModeleSurcharge);
                }

                // Supprimer les anciens _QUATEVIA s'il existe déjà
                foreach (string f in System.IO.Directory.GetFiles(repFichierModeleSurcharge, "*_QUATEVIA"))
                {
                    System.IO.File.Delete(f);
                }


                // On gère un nom unique ou renseigné
                string cheminConvert = repFichierModeleSurcharge + new System.IO.FileInfo(fichierModele).Name + "_QUATEVIA";

                    // On Convertir le modele DetGAC ou TARIF en format prifire modele arcanh avant de le savegarder
                    IWorkbook classeurConvert = PreparerModele(fichierModele);
                    classeurConvert.SaveAs(cheminConvert, FORMAT_CLASSEUR);
                    

                Quatevia.ArcanhBase.Domaine.Etat.FichierModeleSurcharge = new System.IO.FileInfo(cheminConvert);

                // On supprime les classeurs en base pour forcer le rechargement
                new ClasseurBaseSrv().SupprimerClasseurs(null);
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ImporterModeleTemporaire");
            }
        }

        /// <summary>
        /// Supprime le modele actuel
        /// </summary>
        public void SupprimerModeleTemporaire()
        {
            try
            {
                // verif/création repertoire de sauvegarde
                string repFichierModeleSurcharge = Quatevia.ArcanhBase.Domaine.Etat.RepFichierModeleSurcharge;
                if (!System.IO.Directory.Exists(repFichierModeleSurcharge))
                {
                    System.IO.Directory.CreateDirectory(repFichierModeleSurcharge);
                }

                // Supprimer les _QUATEVIA 
                foreach (string f in System.IO.Directory.GetFiles(repFichierModeleSurcharge, "*_QUATEVIA"))
                {
                    System.IO.File.Delete(f);
                }

                // Clearing the override makes OuvrirClasseurModele go back to the bundled
                // resource.
                Quatevia.ArcanhBase.Domaine.Etat.FichierModeleSurcharge = null;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "SupprimerModeleTemporaire");
            }
        }
        #endregion
    }
}
