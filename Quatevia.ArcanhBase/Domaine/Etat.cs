using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using SpreadsheetGear;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.Outils.ParamRep;
using Quatevia.Outils.Forms;
using Quatevia.ControlIntegrite;
using Quatevia.ArcanhBase.Properties;

namespace Quatevia.ArcanhBase.Domaine
{
    /// <summary>
    /// Shared static state read across the application; the path properties are recomputed on every
    /// read from CheminArcanh and Etablissement, so they follow any later change to those two
    /// fields.
    /// </summary>
    public static class Etat
    {
        public static EnumTypeLogicel TypeLogicel = EnumTypeLogicel.RTC;      // Type du logiciel ENC ou AnalyseRTC 
        public enum EnumTypeLogicel
        {
            ENC = 1,
            RTC = 2,
            ENC_RTC = 3
        }
        public static int Annee = 0;                                          // Exercice sur lequel porte les données de type DATA_Année (RTC) ou PMSI_Année (ENC)
        public static string CheminArcanh = null;                             // Chemin d'Arcanh CH/CM
        /// <summary>
        /// Always ends with a backslash, so file names are appended directly, as
        /// CalculerSignatureProduit does.
        /// </summary>
        public static string CheminApplication =
            new FileInfo(Application.ExecutablePath).DirectoryName + @"\";    // Chemin de l'application  (rep bin)              
        public static string CheminRessources =
            CheminApplication + ConfigurationManager.AppSettings["REP_RESSOURCES"]; // Chemin des ressources de l'application                  
        public static string NomFichierEtapesComptables =
            ConfigurationManager.AppSettings["FIC_CLASSEUR"];                 // Nom du fichier "Etapes comptables.xlsx"
        public static bool ConflitUtilisateur = false;                        // Indicateur ouverture du même exercice dans 2 instances d'Arcanh
        static bool _ModifEnCours = false;                                    // Base de données modifiée
        static bool _classeurAGenerer = true;                                 // Le classeur modèle est à régénérer


        public static FileInfo FichierModeleSurcharge;                        // Fichier classeur modele provisoire pour supprimer paramétrage d'export lors de la sauvegarde
        
        #region gestion versionning

        public static string VersionProduit = null;  // version complete du produit (cf propriétés Assembly) pour titre fenetre principale    
        public static string VersionCourteProduit = null; // version courte du produit  - supprime incrément build
        public static string NomProduit = null;      // Nom du produit      
        public static string TitreProduit = null;    // = Etat.NomProduit + Etat.Version

        public static DateTime DateVersion; // obtenue à partir app setting
        #endregion
        public static Icon IconeApplication = null;

        #region Gestionnaire de base

        static GestionBase _BDD = null;
        /// <summary>
        /// Lazily opens the main database from NomBDDPrincipale on first read; CheminArcanh must be
        /// set by then, or the path starts from an empty string. Later changes to CheminArcanh do
        /// not move an instance already created.
        /// </summary>
        public static GestionBase BaseArcanh
        {
            get
            {
                if (_BDD == null)
                    _BDD = new GestionBase(new FileInfo(NomBDDPrincipale));

                return _BDD;
            }
            set
            {
                _BDD = value;
            }
        }
        #endregion

        static EtablissementBase _etablissement = null; // Etablissement en cours
        public static EtablissementBase Etablissement
        {
            get { return _etablissement; }
            set { _etablissement = value; }
        }

        #region Chemins

        /// <summary>
        /// CheminArcanh ends with a backslash (RepTravailDefaut adds one), so REP_BD and NOM_BD are
        /// simply appended.
        /// </summary>
        public static string NomBDDPrincipale
        {
            get
            {
                return CheminArcanh + ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"];
            }
        }

        public static string RepFichierModeleSurcharge
        {
            get
            {
                return CheminArcanh + @"ModeleTemp\";
            }
        }

        /// <summary>
        /// Without an establishment or with an empty Finess, every establishment path falls back to
        /// the root folder. This value has no trailing backslash, which is why the properties below
        /// add one.
        /// </summary>
        public static string CheminEtablissement
        {
            get
            {
                if (Etablissement != null && Etablissement.Finess != string.Empty)
                    return CheminArcanh + @"etab_" + Etablissement.Finess.ToString();
                else
                    return CheminArcanh;
            }
        }

        public static string CheminTravail
        {
            get
            {
                return CheminEtablissement + @"\travail\";
            }
        }

        public static string CheminEPMSI
        {
            get
            {
                return CheminEtablissement + @"\epmsi\";
            }
        }

        public static string CheminFichiers
        {
            get
            {
                return CheminEtablissement + @"\Fichiers\";
            }
        }

        public static string CheminExportAramis
        {
            get
            {
                return CheminEtablissement + ConfigurationManager.AppSettings["REP_EXPORT"];
            }
        }

        /// <summary>
        /// Both trims stop a doubled backslash at the joins; for year 2015 the result ends in
        /// "\DATA_2015\". Annee must be set first, otherwise "DATA_0" is used.
        /// </summary>
        public static string RepTravailDefaut
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).TrimEnd('\\')
                    + ConfigurationManager.AppSettings["REP_TRAVAIL"].TrimEnd('\\')
                    + @"\DATA_" + Annee + @"\";

            }
        }

        /// <summary>
        /// Chemin du répertoire dans lequel doit être placé les sauvegarde
        /// </summary>
        public static string CheminSauvegarde
        {
            get
            {
                return CheminEtablissement + ConfigurationManager.AppSettings["REP_SAUVEGARDE"];
            }
        }

        /// <summary>
        /// Chemin du classeur du projet
        /// </summary>
        public static string CheminClasseur
        {
            get
            {
                return CheminEtablissement + "\\" + NomFichierEtapesComptables;
            }
        }

        #endregion Chemins

        #region ModifEnCours

        /// <summary>
        /// Valeurs possibles : 1/ False ce n'est pas une instance en cours de modification de donnees
        ///                     2/ True  instance en cours de modification
        /// </summary>
        public static bool ModifEnCours
        {
            get { return _ModifEnCours; }
            // Any data change marks the template workbook for regeneration; setting false leaves
            // that flag as it is.
            set
            {
                if (value) _classeurAGenerer = true;

                _ModifEnCours = value;
            }
        }

        /// <summary>
        /// Valeurs possibles : 1/ True  le modèle de classeur utilisé doit être regénéré avant de le sauvegarder : cela arrive quand l'utilisateur ajoute des GHS, ..
        ///                     2/ False Pas de regénération du classeur modèle
        /// </summary>
        public static bool ClasseurAGenerer
        {
            get { return _classeurAGenerer; }
            set { _classeurAGenerer = value; }
        }

        #endregion ModifEnCours

        #region Init

        /// <summary>
        /// Initialiser l'application
        /// </summary>
        /// <param name="typeLog">Type du logiciel ENC ou AnalyseRTC </param>
        /// <param name="anneeEnCours">Exercice sur lequel porte les données de type DATA_Année (RTC) ou PMSI_Année (ENC) </param>
        public static void InitialiserApplication(EnumTypeLogicel typeLog, int anneeEnCours)
        {
            TypeLogicel = typeLog;
            Annee = anneeEnCours;
            NomProduit = "ARCAnH ENC ";

            IconeApplication = global::Quatevia.ArcanhBase.Properties.Resources.Arcanh_unique;

            VersionProduit = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString(); // exe !
            VersionCourteProduit = VersionProduit.Substring(0, VersionProduit.LastIndexOf("."));
            TitreProduit = NomProduit + " " + VersionProduit;
            // A missing or unreadable date leaves DateVersion as DateTime.MinValue.
            DateTime.TryParse(ConfigurationManager.AppSettings["VERSIONDATE"], out DateVersion);

            NomFichierEtapesComptables = ConfigurationManager.AppSettings["FIC_CLASSEUR"];
            CheminArcanh = RepTravailDefaut;

            if (!Directory.Exists(CheminArcanh))
                Directory.CreateDirectory(CheminArcanh);

            // gestion du paramétrage du répertoire racine de travail :
            // Attention, les exe utilisant ParamRepertoire.ParamRepertoire doivent utiliser Properties.Settings.Default car elles sont partagées par tout l'assemblage Quatevia.Arcanh.Domaine 
            // et sont aussi utilisées par les dll embarquées
            new ParamRepertoire(RepTravailDefaut // représente le Dossier sélectionné pour creer la table paramétrage où se trouve la BD
             , ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"], "");
            ParamRepertoire.FichierVerifPresence = ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"];

            // With no database in the default folder, the user settings are reset and the default
            // folder is saved as the working root.
            if (!File.Exists(NomBDDPrincipale)) // Creation du repertoire data_ si le rep de travail le fichier ArcanhBD est absent
                {
                Quatevia.Outils.ParamRep.Properties.Settings.Default.Reset();   // rename les fichiers de settings utilisateurs 
                ParamRepertoire.SaveParamRepertoire(RepTravailDefaut, "", "");
            }
            else if (Assembly.GetEntryAssembly().GetName().Version.Major == Annee // gestion du settings.upgrade() pour une nouvelle version du produit
                                                                                  // !!! Les exe d'AnalyseRTC utilisent les dll chargées dans Quatevia.Arcanh.Domaine (ex ParamRepertoire.SaveParamRepertoire...)
                                                                                  // !!! => ils vont utiliser les Properties Settings de Quatevia.Arcanh.Domaine
                                                                                  //           et non pas ceux de Quatevia.Arcanh.DataAnalyserTableau 
                     && Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail == "") // chgt de version
            {
                object repertoirePrecedent = Quatevia.Outils.ParamRep.Properties.Settings.Default.GetPreviousVersion("RepertoireTravail");
                if (repertoirePrecedent != null && repertoirePrecedent.ToString() != string.Empty)
                {
                    Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail = repertoirePrecedent.ToString();
                    Quatevia.Outils.ParamRep.Properties.Settings.Default.Save();
                }
                else  // cas upgrade
                {
                    ParamRepertoire.SaveParamRepertoire(RepTravailDefaut, "", "");
                }
            }

            if (!string.IsNullOrEmpty(Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail))
            {
                CheminArcanh = Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail.TrimEnd('\\') + "\\"; // le '\' de fin peut manquer (frmParam)
            }

            // On failure a custom folder falls back to the default one; in both cases the method
            // returns early and skips the template step.
            if (!Directory.Exists(CheminArcanh))      // le répertoire Arcanh n'a pas encore été créé
            {
                try
                {
                    Directory.CreateDirectory(CheminArcanh);
                }
                catch (Exception ex)
                {
                    if (CheminArcanh != RepTravailDefaut)
                    {
                        MessageEnc.MessageError("Erreur application", "Le répertoire de travail paramétré ultérieurement ne peut plus être atteint :\n"
                        + Etat.CheminArcanh + "\n\n"
                        + "Veuillez vérifier que l'emplacement existe toujours et sélectionnez le  via le menu « Outils\\Paramétrage »"
                        );
                        CheminArcanh = RepTravailDefaut;
                    }

                    else
                    {
                        MessageEnc.MessageError("Erreur application", "Impossible d'accéder au répertoire de travail : " + CheminArcanh + "\nErreur : " + ex.Message);
                    }
                    return;
                }
            }


            #region Modification modèle Spreadsheet
              // Only under a debugger, and only for a template larger than 1100000 bytes: it
              // resets the view of each sheet, stamps the version into Identification!O9 and
              // writes the workbook both to the source Resources folder and to the template path.
              if (Debugger.IsAttached && new FileInfo(ClasseurBaseSrv.CheminModele).Length > 1100000)
            {
                SpreadsheetGear.IWorkbook wb = ClasseurBaseSrv.OuvrirClasseur(ClasseurBaseSrv.CheminModele);

                ClasseurBaseSrv.SetVersionClasseur(wb, "Identification", "O9", VersionProduit);

                foreach (SpreadsheetGear.IWorksheet ws in wb.Worksheets)
                {
                    ws.AutoFilterMode = false; // Enleve le filtre automatique dans les feuilles
                    ws.WindowInfo.FreezePanes = false;
                    ws.WindowInfo.SplitColumns = 0;
                    ws.WindowInfo.SplitRows = 0;
                    ClasseurBaseSrv.PositionneAuto(ws, 1, 13);
                    ws.WindowInfo.ScrollRow = 0;
                    ws.WindowInfo.ScrollColumn = 0;
                    ws.WindowInfo.Zoom = 100;
                }
                // Goes three folder levels up from the executing assembly's location and removes
                // the "file:\" prefix left by CodeBase.
                var CheminSourceExe = Path.GetDirectoryName(
                            Path.GetDirectoryName(
                                Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)
                            )
                    ).Replace("file:\\", "") + @"\Resources\" + Etat.NomFichierEtapesComptables;


                wb.SaveAs(CheminSourceExe, FileFormat.OpenXMLWorkbook);
                wb.SaveAs(ClasseurBaseSrv.CheminModele, FileFormat.OpenXMLWorkbook);
             
            }
            #endregion

        }

        #endregion  Init
        #region Signature du produit

        /// <summary>
        /// A non-empty environment string is returned in upper case as the signature; otherwise the
        /// signature is computed over the listed application files, so a missing file or a changed
        /// file name changes the result or makes it fail.
        /// </summary>
        public static string CalculerSignatureProduit(string environnementPMSI)
        {
            string[] param1 = null; // fichiers pour CalculerSignatureProduit
            string res;
            try
            {
                if (!string.IsNullOrEmpty(environnementPMSI)) res = environnementPMSI.ToUpper();
                else
                {
                    string exe = Assembly.GetEntryAssembly().ManifestModule.Name;
                    param1 = new string[]{CheminApplication + exe
                , CheminApplication + exe + ".config"
                , CheminApplication + "Quatevia.Arcanh.Service.dll"
                , CheminApplication + "Quatevia.Arcanh.Domaine.dll"
                , CheminApplication + "Quatevia.ArcanhBase.dll"
                , CheminApplication + "Quatevia.ePOP3.dll"
                , CheminApplication + "Quatevia.Outils.Forms.dll"
                , CheminApplication + "Quatevia.Outils.ZipLib.dll"
                , CheminApplication + "Quatevia.ControlIntegrite.dll"
                , CheminApplication + "System.Data.SQLite.dll"
                , CheminApplication + "SpreadsheetGear2012.dll"
                , CheminApplication + "ZipForge2003.dll"
                , CheminApplication + @"resources\" + NomFichierEtapesComptables
                }; // fichiers pour CalculerSignatureProduit

                    res = ControlIntegrite.ControlIntegrite.CalculVersion(param1);
                }
                return res;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the product title, and the original is kept as the
                // inner exception.
                throw new Exception("Une erreur s'est produite lors du calcul de la signature de " + TitreProduit + " : " + ex.Message, ex);
            }
            finally
            {
                param1 = null;
            }

        }

        #endregion  Signature du produit


    } // Etat
}
