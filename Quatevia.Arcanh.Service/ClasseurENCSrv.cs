/*
 * Builds and maintains the ENC workbook of one facility and year with SpreadsheetGear.
 * GenererClasseur opens the current workbook, wraps each tab in a FEUILLE through InitVariables,
 * then runs the Phase methods in a fixed order. Those phases fill the identification cells and lay
 * out, show or hide column families copied from the model workbook, according to reference lists
 * and facility flags. The same wrappers drive the export of entered data to flat text files, the
 * import of those files into the active tab, clearing and pre-save checks. Importing another
 * workbook exports it through a temporary instance, then re-imports the files tab by tab.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Diagnostics;

using SpreadsheetGear;
using System.IO;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;


namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Classe global d'un exercice, contenant les données
    /// propre à un exercice (Finess + Année)
    /// </summary>
    public class ClasseurENCSrv : ClasseurBaseSrv
    {
        /// <summary>
        /// Each reference list below is loaded by its field initializer. Every new ClasseurENCSrv
        /// therefore queries the reference services again, including the temporary instances built
        /// by ImporterClasseur and ImporterImmo. InitVariables converts the typed lists to SABase,
        /// and the column layout helpers take those as input.
        /// </summary>
        private QuateviaList<SAC_MCO> _listeSAC_MCO = new SAC_MCOSrv().ObtenirLesSAC();
        /// <summary>
        /// Stays null until InitVariables runs. Every Phase method that reads one of the *Base
        /// lists therefore needs InitVariables to have run first on the same instance.
        /// </summary>
        private List<SABase> _listeSacMCOBase;

        private QuateviaList<SAC_SSR> _listeSAC_SSR = new SAC_SSRSrv().ObtenirLesSAC_SSR();
        private List<SABase> _listeSacSSRBase;

        private QuateviaList<SAMTPlateaux> _listePRR = new SAMTPlateauxSrv().ObtenirLesSAMTPlateaux();
        /// <summary>
        /// Starts empty. InitVariables adds to it the plateaux whose EstSABalneo is true, so they
        /// get their own PRR_BALNEO column family instead of sharing the PRR one.
        /// </summary>
        private QuateviaList<SAMTPlateaux> _listePRRBalneo = new QuateviaList<SAMTPlateaux>();
        private List<SABase> _listePRRBase;
        private List<SABase> _listePRRBalneoBase;

        private QuateviaList<SAMTMetier> _listeMET = new SAMTMetierSrv().ObtenirLesSAMTMetiers();
        private List<SABase> _listeMETBase;

        private QuateviaList<SAIntervenant> _listeINTER = new SAIntervenantSrv().ObtenirLesSAIntervenants();
        private QuateviaList<SAIntervenant> _listeINTER_TI = new QuateviaList<SAIntervenant>();

        private QuateviaList<SAMT> _listeSAMT = new SAMT_Srv().ObtenirLesSAMT();
        /// <summary>
        /// Filled by InitVariables. SAMT entries whose EstSAMT_DialsyeOURadioT is true go to
        /// _listeSamtRadioDialyse, and entries whose EstSAMT_SMUR is true go to _listeSamtSMUR. An
        /// entry with both flags goes only to the first list, because that test runs first in an
        /// if/else-if.
        /// </summary>
        private QuateviaList<SAMT> _listeSamtRadioDialyse = new QuateviaList<SAMT>();
        private QuateviaList<SAMT> _listeSamtSMUR = new QuateviaList<SAMT>();
        private List<SABase> _listeSamtBase;
        private List<SABase> _listeSamtRadioDialyseBase;
        private List<SABase> _listeSamtSMURBase;

        private List<SABase> _listeInterBase;
        private List<SABase> _listeInterTransportBase;

        /// <summary>
        /// Filled by InitVariables from the ActSpecMCO reference table. Entries whose official
        /// InfoENC, uppercased, contains "3-SA" go to the sans-imput list and all other entries go
        /// to the avec-imput list. Phase3_MIG lays out one column family from each list.
        /// </summary>
        private List<SABase> _listeMIG_MCOSansImput = new List<SABase>();
        private List<SABase> _listeMIG_MCOAvecImput = new List<SABase>();
        /// <summary>
        /// Receives the ActSpecSSR entries whose entered code begins with "9366".
        /// GererColonnesActSpecSSR_ENC keeps visible only the ACT_SPE_SSR columns whose header code
        /// matches one of these entries.
        /// </summary>
        private List<SABase> _listeActSpecSSR_ENC = new List<SABase>();

        private List<SABase> _listeMIG_SSRSansImput = new List<SABase>();
        private List<SABase> _listeMIG_SSRAvecImput = new List<SABase>();

        /// <summary>
        /// Lists read straight from reference tables and used only to decide which columns of a
        /// family stay visible: consultations for CONSULT, LM entries for LM, ActSubs for SUBS and
        /// annex budgets for CRPA.
        /// </summary>
        private List<SABase> _listeConsult = new SABAseSrv(SABAseSrv.TypeTableSAListe.ConsultSoinsExt).ObtenirLesSA();
        private List<SABase> _listeLOG = new SABAseSrv(SABAseSrv.TypeTableSAListe.LM).ObtenirLesSA();
        private List<SABase> _listeActSubs = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSubs).ObtenirLesSA();
        private List<LibelleOfficiel> _listeLOGOfficiel = new SABAseSrv(SABAseSrv.TypeTableSAListe.LM).ObtenirLibellesSAOfficiel();
        private List<SABase> _listeBudget = new SABAseSrv(SABAseSrv.TypeTableSAListe.BudgetsAnnexes).ObtenirLesSA();
        

        //Feuilles
        public const string F_0_IDENT = "Identification";
        /// <summary>
        /// Tab names of the workbook. They are used as keys into _workbook.Sheets and into the
        /// model workbook, and as case labels in every switch on the active tab name, so a renamed
        /// tab must be renamed here too. F_3_SA is also the text InitVariables searches for in
        /// InfoENC.
        /// </summary>
        public const string F_1_DA = "1-DA";
        public const string F_2_PCE = "2-PCE";
        public const string F_2_HONO = "2-hono";
        public const string F_2_CB = "2-CB";
        public const string F_3_MIG = "3-MIG";
        public const string F_3_SA = "3-SA";
        public const string F_4_PDT = "4-pdt";
        public const string F_5 = "5";
        public const string F_6_CD = "6-cd";
        public const string F_7_CHAMPS = "7-champs";
        public const string F_7_LM = "7-LM";
        public const string F_IMMO = "Immo";
        public const string F_CONTROLES = "Contrôles";

        /// <summary>
        /// Wrappers over each tab, created by InitVariables. They hold the input table bounds
        /// (TabLigneDeb/Fin, TabColDeb/Fin), the code row and column, and the column families in
        /// PlageCols that every method below reads. They are null until InitVariables has run on
        /// this instance.
        /// </summary>
        public FEUILLE _F0_Ident;
        public FEUILLE _F1_Admin;
        public FEUILLE _F2_PCE;
        public FEUILLE _F2_Hono;
        public FEUILLE _F2_CB;
        public FEUILLE _F3_MIG;
        public FEUILLE _F3_SA;
        public FEUILLE _F4;
        public FEUILLE _F5;
        public FEUILLE _F6;
        public FEUILLE _F7_Champs;
        public FEUILLE _F7_LM;
        public FEUILLE _F_Immo;
        public FEUILLE _F_Controles;
        /// <summary>
        /// Static, so every instance shares it, including the temporary instances built during an
        /// import. It is read from Etat.Etablissement when the type is initialized, read again at
        /// the start of GenererClasseur, and read again by ExporterDonneesSaisies when null. The
        /// Phase methods therefore see the facility current at generation time.
        /// </summary>
        private static EtablissementENC _etab = (EtablissementENC)Etat.Etablissement;

        private EtablissementENC _etabMCO= (EtablissementENC)Quatevia.ArcanhBase.Domaine.Etat.Etablissement;
        
       /// <summary>
       /// Flat-file exporter and importer used by ExporterDonneesSaisies and ImporterFichierPlat;
       /// every tab goes through this one instance.
       /// </summary>
       ImportFichierClasseurSrv importSrv = new ImportFichierClasseurSrv();

       /// <summary>
       /// Reads the version text from cell O9 of the Identification tab and strips the "Version "
       /// text that SetVersionClasseurENC writes there. Any exception, such as a missing tab or an
       /// empty cell whose Value is null, is swallowed, and the method then returns an empty
       /// string. Phase0_Ident never writes O9, so the value comes from the file itself.
       /// </summary>
       public override string GetVersionClasseurTexte(IWorkbook classeur)
        {
            string versionClasseur = "";
            try
            {
                versionClasseur = ((IWorksheet)classeur.Sheets[F_0_IDENT]).Cells["O9"].Value.ToString().Replace("Version ","");
 
            }
            catch
            {}

            return versionClasseur;
        }
       /// <summary>
       /// Writes the version back into O9 with the "Version " prefix, so GetVersionClasseurTexte on
       /// the same workbook returns versionMaj. It also records the version in
       /// _versionClasseurCharge. _workbook must already be set, and no lock is taken here.
       /// </summary>
       public void SetVersionClasseurENC(string versionMaj)
        {
            ((IWorksheet)_workbook.Sheets[F_0_IDENT]).Cells["O9"].Value = "Version " + versionMaj;
            _versionClasseurCharge = versionMaj;
        }
       // Propriétés
       /// <summary>
       /// Masquer le bouton partout sauf sur les feuilles où il y a un import
       /// </summary>
       public override bool BoutonImporterActif
       {
           get
           {
               // True only when the active tab is one of the twelve input tabs; Identification,
               // Contrôles and any other tab give false. The list matches the cases of
               // ImporterFichierPlat, SupprimerDonneesFeuille and
               // ControleDonneesAvantEnregistrement, so keep all four in step when a tab is added.
               return (_workbook.ActiveSheet.Name == F_1_DA
                       || _workbook.ActiveSheet.Name == F_2_PCE
                       || _workbook.ActiveSheet.Name == F_2_CB
                       || _workbook.ActiveSheet.Name == F_2_HONO
                       || _workbook.ActiveSheet.Name == F_3_MIG
                       || _workbook.ActiveSheet.Name == F_3_SA
                       || _workbook.ActiveSheet.Name == F_4_PDT
                       || _workbook.ActiveSheet.Name == F_5
                       || _workbook.ActiveSheet.Name == F_6_CD
                       || _workbook.ActiveSheet.Name == F_7_LM
                       || _workbook.ActiveSheet.Name == F_7_CHAMPS 
                       || _workbook.ActiveSheet.Name == F_IMMO
                       );
 

           }
       }
       /// <summary>
       /// Masquer le bouton partout sauf sur les feuilles où il y a un import
       /// </summary>
       public override bool BoutonSupprimerActif
       {
           get
           {
               // Uses the same twelve tabs as BoutonImporterActif. Clearing is therefore offered
               // exactly where SupprimerDonneesFeuille has a case; on any other tab that method
               // would leave the workbook untouched and return true.
               return (_workbook.ActiveSheet.Name == F_1_DA
                       || _workbook.ActiveSheet.Name == F_2_PCE
                       || _workbook.ActiveSheet.Name == F_2_CB
                       || _workbook.ActiveSheet.Name == F_2_HONO
                       || _workbook.ActiveSheet.Name == F_3_MIG
                       || _workbook.ActiveSheet.Name == F_3_SA
                       || _workbook.ActiveSheet.Name == F_4_PDT
                       || _workbook.ActiveSheet.Name == F_5
                       || _workbook.ActiveSheet.Name == F_6_CD
                       || _workbook.ActiveSheet.Name == F_7_LM
                       || _workbook.ActiveSheet.Name == F_7_CHAMPS
                       || _workbook.ActiveSheet.Name == F_IMMO
                       );


           }
       }


       public override bool BoutonImporterImmoActif
       {
           get
           {
               // The Immo import writes through ImporterFichierPlat, whose Immo case runs only
               // when the active tab is Immo. That is why this button is tied to that single tab.
               return (_workbook.ActiveSheet.Name == F_IMMO);
           }
       }
        // Méthodes


        public void InitVariables()
        {
            // Must run after _workbook is set, because every wrapper is built from
            // _workbook.Sheets looked up by tab name. It also rebuilds the *Base lists from the
            // reference lists loaded at construction, and it splits those lists into their
            // families.
            _F0_Ident = new FEUILLE((IWorksheet)_workbook.Sheets[F_0_IDENT]);
            
            _F1_Admin = new FEUILLE((IWorksheet)_workbook.Sheets[F_1_DA]);
            // MontantNegatifInterdit is set on 1-DA, 4-pdt, 5, 6-cd, 7-champs, 7-LM and Immo. PCE,
            // hono, CB, MIG, SA, Identification and Contrôles keep the FEUILLE default.
            _F1_Admin.MontantNegatifInterdit = true;
            _F2_PCE = new FEUILLE((IWorksheet)_workbook.Sheets[F_2_PCE]);
            _F2_Hono = new FEUILLE((IWorksheet)_workbook.Sheets[F_2_HONO]);
            _F2_CB = new FEUILLE((IWorksheet)_workbook.Sheets[F_2_CB]);
            _F3_MIG = new FEUILLE((IWorksheet)_workbook.Sheets[F_3_MIG]);
            _F3_SA = new FEUILLE((IWorksheet)_workbook.Sheets[F_3_SA]);
            _F4 = new FEUILLE((IWorksheet)_workbook.Sheets[F_4_PDT]);
            _F4.MontantNegatifInterdit = true;
            _F5 = new FEUILLE((IWorksheet)_workbook.Sheets[F_5]);
            _F5.MontantNegatifInterdit = true;
            _F6 = new FEUILLE((IWorksheet)_workbook.Sheets[F_6_CD]);
            _F6.MontantNegatifInterdit = true;
            _F7_Champs = new FEUILLE((IWorksheet)_workbook.Sheets[F_7_CHAMPS]);
            _F7_Champs.MontantNegatifInterdit = true;
            _F7_LM = new FEUILLE((IWorksheet)_workbook.Sheets[F_7_LM]);
            _F7_LM.MontantNegatifInterdit = true;
            _F_Immo = new FEUILLE((IWorksheet)_workbook.Sheets[F_IMMO]);
            _F_Immo.MontantNegatifInterdit = true;
            _F_Controles = new FEUILLE((IWorksheet)_workbook.Sheets[F_CONTROLES]);
            // Convertir maps each typed entry through SABAseSrv.ConvertirEnSABase into a
            // List<SABase>. The foreach loops of Phase1_DA cast these elements back to SAC_MCO,
            // SAC_SSR and the other typed classes, which throws InvalidCastException for any
            // element of another runtime type.
            _listeSacMCOBase = _listeSAC_MCO.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
            _listeSacSSRBase = _listeSAC_SSR.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
            _listeMETBase = _listeMET.Convertir<SABase>(SABAseSrv.ConvertirEnSABase); 
            _listeInterBase = _listeINTER.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);

            // Builds one transport entry per intervenant, in the same order. Each copy keeps the
            // root and official label, has TypeSA set to Transport and gets a "T" appended to the
            // entered suffix, so a suffix "01" gives "01T". These entries fill the TI family, and
            // Phase1_DA relies on this order matching _listeInterBase.
            _listeInterTransportBase = new List<SABase>();
            foreach (SABase sA in _listeInterBase)
            {
                SABase oNewSa = new SABase(sA.RacineSA, sA.SuffixeSaisi + "T", sA.LibelleSaisi);
                oNewSa.TypeSA = SABase.enumTypeSA.Transport; //est donc un matériel de transport
                oNewSa.LibOfficiel = sA.LibOfficiel;
                _listeInterTransportBase.Add(oNewSa);
            }
            
            // Plateaux with EstSABalneo set are collected in _listePRRBalneo. That list is
            // converted on its own after the loop and feeds the PRR_BALNEO column family in every
            // phase that lays out PRR.
            _listePRRBase = _listePRR.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
            foreach (SAMTPlateaux oP in _listePRR)
            {
                if (oP.EstSABalneo)
                {
                    _listePRRBase.Remove(oP);
                    _listePRRBalneo.Add(oP);
                }
            }
            _listePRRBalneoBase = _listePRRBalneo.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);

            // The converted SAMT list feeds the SAMT family. The loop below sets apart the entries
            // for the SAMT_SPECIF_MCO and SAMT_SMUR families, which are each converted on their
            // own after the loop.
            _listeSamtBase = _listeSAMT.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
            foreach (SAMT oS in _listeSAMT)
            {
                if (oS.EstSAMT_DialsyeOURadioT)
                {
                    _listeSamtBase.Remove(oS);
                    _listeSamtRadioDialyse.Add(oS);
                }
                else if (oS.EstSAMT_SMUR)
                {
                    _listeSamtBase.Remove(oS);
                    _listeSamtSMUR.Add(oS);
                }
            }
            _listeSamtRadioDialyseBase = _listeSamtRadioDialyse.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
            _listeSamtSMURBase = _listeSamtSMUR.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);

            // The ActSpecMCO table is read here through a new SABAseSrv, not by a field
            // initializer. LibOfficiel and its InfoENC are dereferenced without a null check, so
            // an entry missing either throws, and the exception reaches the caller's catch.
            foreach (SABase sACurrent in new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO).ObtenirLesSA())
            {
                if (sACurrent.LibOfficiel.InfoENC.ToUpper().Contains(F_3_SA))
                {
                    _listeMIG_MCOSansImput.Add(sACurrent);
                }
                else
                {
                    _listeMIG_MCOAvecImput.Add(sACurrent);
                }
            }
            foreach (SABase sACurrent in new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR).ObtenirLesSA())
            {
                // The code-prefix test comes first. An entry starting with "9366" therefore lands
                // in _listeActSpecSSR_ENC even when its InfoENC also contains "3-SA", and only the
                // remaining entries are split between the two SSR MIG lists.
                if (sACurrent.CodeSASaisi.StartsWith("9366"))
                {
                   _listeActSpecSSR_ENC.Add(sACurrent);
                } 
                else if (sACurrent.LibOfficiel.InfoENC.ToUpper().Contains(F_3_SA))
                {
                    _listeMIG_SSRSansImput.Add(sACurrent);
                }
                else
                {
                    _listeMIG_SSRAvecImput.Add(sACurrent);
                }
                 
            }
        }

        /// <summary>
        /// Builds the workbook shown to the user: it refreshes the shared _etab, opens the current
        /// workbook and lays out every tab. A workbook flagged as corrupted is repaired from the
        /// last Sauve_ backup folder found, when one exists; otherwise the user is told and the
        /// corrupt copy is opened outside the application. Any exception is wrapped in an
        /// ArcanhException tagged GenererClasseur, and the lock is released in every case.
        /// </summary>
        public override IWorkbook GenererClasseur(RoutineProgression progression)
        {
            _etab = (EtablissementENC)Etat.Etablissement;
            _workbook = OuvrirClasseurCourant();

            // The workbook-set lock is taken only when not already held, so that all the edits
            // below run under it; the finally block gives it back.
            if (!_workbook.WorkbookSet.HasLock)
            {
                _workbook.WorkbookSet.GetLock();
            }
            try
            {
                // Sheet protection is lifted for the whole build and restored after the phases and
                // the active-cell positioning. An exception in between skips ProtegeTout(true), so
                // the workbook stays unprotected.
                ProtegeTout(_workbook, false);
                // InitVariables has to come before the phases, which read the FEUILLE wrappers and
                // *Base lists it creates.
                InitVariables();
                
                
                //supprimer l'onglet tmp
                if (_workbook.Worksheets["Evolutions"] != null)
                {
                    // Worksheets returns null for a missing name, so the check keeps Delete from
                    // being called when the workbook has no "Evolutions" tab.
                    _workbook.Worksheets["Evolutions"].Delete();
                }


                // Phases de construction
                Phase0_Ident();
                // The phases follow tab order, with one phase per tab except 2-CB, which has none.
                // Each phase wraps its own exception with its name, and GenererClasseur wraps that
                // once more. Most phases copy columns from ClasseurBaseSrv.WorkbookModele, so the
                // model workbook must be available before generation.
                Phase1_DA();

                Phase2_PCE();
                Phase2_Hono();
                Phase3_MIG();
                Phase3_SA();

                Phase4();
                Phase5();
                Phase6();

                Phase7_Champs();
                Phase7_LM();
                Phase_Immo();
                Phase_Ctrl();
                

                // Positionner active cell
                PositionneAuto(((IWorksheet)_workbook.Sheets[ClasseurENCSrv.F_0_IDENT]), 7, 0);

                ProtegeTout(_workbook, true);

                // _classeurCorrompu is a base-class flag. The repair looks only at direct
                // subfolders of Etat.CheminSauvegarde whose names start with "Sauve_", and it
                // takes the last entry of the array Directory.GetDirectories returns. The flag is
                // cleared only after that folder's flat files have been imported.
                if (_classeurCorrompu == true)
                {
                    if (Directory.Exists(Etat.CheminSauvegarde))
                    {
                        //Recherche des sauvegarde effectuée
                        string[] arRepertoires = Directory.GetDirectories(Etat.CheminSauvegarde, "Sauve_*", SearchOption.TopDirectoryOnly);
                        if (arRepertoires.Length > 0)
                        {
                            dsControle dsRapport = new dsControle();
                            // Every visible tab that has an Onglet_<tab>.txt file in the chosen
                            // folder is cleared and refilled from it. The dsRapport filled here is
                            // local and is not shown to the user.
                            ImportToutFicherPlat(arRepertoires[arRepertoires.Length - 1], ref dsRapport);
                            _classeurCorrompu = false;

                            // The success message is shown only when a progression callback was
                            // passed; the repair itself runs either way.
                            if (progression != null)
                            {
                                Quatevia.ArcanhBase.Common.MessageEnc.MessageError("Fichier Arcanh corrompu - Réparation automatique", "la réparation automatique a été réalisée avec succès.\nCliquer sur Enregistrer afin de valider la réparation.");
                            }

                        }
                    }
                    // Reached when the backup folder is missing or has no Sauve_ subfolder, since
                    // the flag is still set in both cases.
                    if (_classeurCorrompu == true)
                    {
                        MessageEnc.MessageError("Fichier Arcanh corrompu - Réparation annulé", "Malheureusement aucune sauvegarde n'a été trouvée pour effectuer la réparation automatique.\nLe fichier corrompu va être ouvert avec Excel ce qui va vous permettre de le réparer manuellement.\nIl vous sera alors possible d'effectuer un import Excel afin de récupérer vos dernières saisies");
                        // Process.Start opens the file at Etat.CheminClasseur plus "_corrupt.xlsx"
                        // through the shell, with the application associated with that extension.
                        // If the call succeeds, the method goes on to return the workbook.
                        System.Diagnostics.Process.Start(Etat.CheminClasseur + @"_corrupt.xlsx");
                    }
                }

            }
            catch (Exception ex)
            {
                // Every failure, including those already wrapped by a phase, is wrapped again with
                // the context GenererClasseur.
                throw new ArcanhException(ex, "GenererClasseur");
            }
            finally
            {
                // The lock is released whether or not generation succeeded, even when it was
                // already held before the call.
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }


            return _workbook;
        }


        /// <summary>
        /// Dispatches on the import type, compared case-insensitively. "TEXT" imports one flat file
        /// into the active tab, "EXCEL" copies every tab of another workbook and "IMMO" copies only
        /// its Immo tab. dsRapport is passed by reference so each route can replace or extend the
        /// report.
        /// </summary>
        public override void Importer(string typeImport, string cheminFichier, ref dsControle dsRapport)
        {
            
            if (typeImport.ToUpper() == "TEXT")
            {

               
                ImporterFichierPlat(cheminFichier, ref dsRapport);
            }
            else if (typeImport.ToUpper() == "EXCEL")
            {
                

                ImporterClasseur(cheminFichier,ref dsRapport);
            }
            else if (typeImport.ToUpper() == "IMMO")
            {
                ImporterImmo(cheminFichier, ref dsRapport);
            }
            else
            {
                // Any other type, including a different spelling, throws NotImplementedException
                // with the type in the message.
                throw new NotImplementedException("typeImport non géré : " + typeImport);
            }

        }

        /// <summary>
        /// Restores every visible tab from a folder of flat files into the current workbook;
        /// GenererClasseur uses it to repair a corrupted file. Failures are rethrown as an
        /// ArcanhException carrying an import message for the user.
        /// </summary>
        private void ImportToutFicherPlat(string repFichierPlats, ref dsControle dsRapport)
        {

            try
            {
                // Guarantees exactly one trailing backslash so that file names can be appended:
                // "Sauve_1" and "Sauve_1\\" both become "Sauve_1\".
                repFichierPlats = repFichierPlats.TrimEnd('\\') + "\\";

                // The user's tab is remembered because selecting each tab in the loop changes the
                // active sheet; it is selected again once the loop ends.
                string nomOriginalFeuille = _workbook.ActiveSheet.Name;
                // The flag marks the changes that follow as coming from an import and not from
                // user entry. It is reset at the end of this method, on failure too.
                ControlerSrv.ImportClasseur = true;

                // Hidden tabs are skipped even when a file exists for them, and tabs without a
                // file keep their current data.
                foreach (IWorksheet worksheet in _workbook.Worksheets)
                {
                    // SupprimerDonneesFeuille and ImporterFichierPlat release the lock in their
                    // finally blocks, so it is taken again at the top of each pass.
                    if (!_workbook.WorkbookSet.HasLock)
                    {
                        _workbook.WorkbookSet.GetLock();
                    }

                    string txtFilePath = repFichierPlats + "Onglet_" + worksheet.Name + ".txt";
                    if (File.Exists(txtFilePath) && worksheet.Visible == SheetVisibility.Visible)
                    {
                        // Selecting makes the tab active, which is how SupprimerDonneesFeuille and
                        // ImporterFichierPlat know which tab to act on. A failed first Select is
                        // tried once more, and a second failure goes to the outer catch.
                        try
                        {
                            worksheet.Select();
                        }
                        catch
                        {
                            worksheet.Select();
                        }

                        // The tab's input range is cleared before importing, so cells absent from
                        // the file end up empty instead of keeping their old values.
                        SupprimerDonneesFeuille();
                        ImporterFichierPlat(txtFilePath, ref dsRapport);
                    }
                }
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                // The original tab is reselected by name under a fresh lock, which is then
                // released. If an exception occurs before this point, the active tab stays on the
                // last one imported.
                _workbook.Worksheets[nomOriginalFeuille].Select();
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
                ControlerSrv.ImportClasseur = false;
                 
             
            }
            catch (Exception ex)
            {
                // The flag is reset before the rethrow, so a failed repair does not leave later
                // edits marked as coming from an import.
                ControlerSrv.ImportClasseur = false;
                throw new ArcanhException(ex, "Une erreur est survenue sur l'import des données.", "Import Classeur Arcanh");
                   
            }
        
        }
        /// <summary>
        /// Writes the entries of the twelve input tabs to flat files in repExport, with one
        /// ExporterSaisiesFichier call per tab. Before each call the tab is indexed twice: row keys
        /// come from ColCodeImport between TabLigneDeb and TabLigneFin, and column keys from the
        /// LigneCodeSA row between TabColDeb and TabColFin. ImporterClasseur runs this on a
        /// temporary instance that holds another workbook.
        /// </summary>
        public override void ExporterDonneesSaisies(string repExport)
        {
            try
            { 
                // This covers the case where the method is called before GenererClasseur, in which
                // case the facility and the workbook may not be loaded yet and the sheet wrappers
                // are built on the workbook just opened.
                if (_etab == null)
                { 
                    _etab = (EtablissementENC)Etat.Etablissement;
                }
                // For the temporary instance of ImporterClasseur, _workbook is already set, so the
                // current workbook is not reopened and InitVariables is not repeated here.
                if (_workbook == null)
                 {
                     _workbook = OuvrirClasseurCourant();
                     InitVariables();
                 }
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }

                // Directory.CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(repExport))
                    Directory.CreateDirectory(repExport);

                
                // The column dictionary is reassigned for each tab. Only the Immo block passes an
                // existing dictionary back in, to add a second header row.
                Dictionary<string, int> dicLigneCodeSA;
                Dictionary<string, int> dicColCodeSA = new Dictionary<string, int>();

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F1_Admin.Sheet, _F1_Admin.ColCodeImport, _F1_Admin.TabLigneDeb, _F1_Admin.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F1_Admin.Sheet, _F1_Admin.LigneCodeSA, _F1_Admin.TabColDeb, _F1_Admin.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F1_Admin.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F2_PCE.Sheet, _F2_PCE.ColCodeImport, _F2_PCE.TabLigneDeb, _F2_PCE.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F2_PCE.Sheet, _F2_PCE.LigneCodeSA, _F2_PCE.TabColDeb, _F2_PCE.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F2_PCE.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F2_CB.Sheet, _F2_CB.ColCodeImport, _F2_CB.TabLigneDeb, _F2_CB.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F2_CB.Sheet, _F2_CB.LigneCodeSA, _F2_CB.TabColDeb, _F2_CB.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F2_CB.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F2_Hono.Sheet, _F2_Hono.ColCodeImport, _F2_Hono.TabLigneDeb, _F2_Hono.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F2_Hono.Sheet, _F2_Hono.LigneCodeSA, _F2_Hono.TabColDeb, _F2_Hono.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F2_Hono.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F3_MIG.Sheet, _F3_MIG.ColCodeImport, _F3_MIG.TabLigneDeb, _F3_MIG.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F3_MIG.Sheet, _F3_MIG.LigneCodeSA, _F3_MIG.TabColDeb, _F3_MIG.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F3_MIG.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F3_SA.Sheet, _F3_SA.ColCodeImport, _F3_SA.TabLigneDeb, _F3_SA.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F3_SA.Sheet, _F3_SA.LigneCodeSA, _F3_SA.TabColDeb, _F3_SA.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F3_SA.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F4.Sheet, _F4.ColCodeImport, _F4.TabLigneDeb, _F4.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F4.Sheet, _F4.LigneCodeSA, _F4.TabColDeb, _F4.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F4.Sheet, repExport,TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F5.Sheet, _F5.ColCodeImport, _F5.TabLigneDeb, _F5.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F5.Sheet, _F5.LigneCodeSA, _F5.TabColDeb, _F5.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F5.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F6.Sheet, _F6.ColCodeImport, _F6.TabLigneDeb, _F6.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F6.Sheet, _F6.LigneCodeSA, _F6.TabColDeb, _F6.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F6.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                
                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F7_LM.Sheet, _F7_LM.ColCodeImport, _F7_LM.TabLigneDeb, _F7_LM.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F7_LM.Sheet, _F7_LM.LigneCodeSA, _F7_LM.TabColDeb, _F7_LM.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F7_LM.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);

                dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F7_Champs.Sheet, _F7_Champs.ColCodeImport, _F7_Champs.TabLigneDeb, _F7_Champs.TabLigneFin, null, false);
                dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F7_Champs.Sheet, _F7_Champs.LigneCodeSA, _F7_Champs.TabColDeb, _F7_Champs.TabColFin, null);
                importSrv.ExporterSaisiesFichier(_F7_Champs.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
//========================Immo============================
                 dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(_F_Immo.Sheet, _F_Immo.ColCodeImport, _F_Immo.TabLigneDeb, _F_Immo.TabLigneFin, null, false);
                 // Immo has two header rows of codes. Columns are indexed first from
                 // LigneCodeSortie2, then the LigneCodeSA row is indexed with that same dictionary
                 // passed as the last argument.
                 dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F_Immo.Sheet, _F_Immo.LigneCodeSortie2, _F_Immo.TabColDeb, _F_Immo.TabColFin, null);
                 dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F_Immo.Sheet, _F_Immo.LigneCodeSA, _F_Immo.TabColDeb, _F_Immo.TabColFin, dicColCodeSA);
                
                 importSrv.ExporterSaisiesFichier(_F_Immo.Sheet, repExport, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
//==========================================================
            }
            catch (Exception ex)
            {
                // Any failure in one tab stops the export of the following tabs and is wrapped
                // with the context Exporter.
                throw new ArcanhException(ex, "Exporter");
            }
            finally
            {
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }
        }
        /// <summary>
        /// Imports one flat file into the active tab only, choosing the FEUILLE from the tab name.
        /// On Identification, Contrôles or any other tab nothing is read and dsRapport is left
        /// unchanged. The lock is taken if needed and always released, so callers that loop over
        /// tabs take it again on each pass.
        /// </summary>
        public void ImporterFichierPlat(string cheminFichier, ref dsControle dsRapport)
        {
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }

                Dictionary<string, int> dicLigneCodeSA;
                Dictionary<string, int> dicColCodeSA = new Dictionary<string, int>();
                // The dictionaries are built from the active sheet, which must be the tab that the
                // matching FEUILLE of this instance wraps. The method therefore needs
                // InitVariables on the current workbook first.
                IWorksheet oWorksheet = (IWorksheet)_workbook.ActiveSheet;


                #region Feuilles
                switch (oWorksheet.Name)
                {
                    case F_1_DA:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F1_Admin.ColCodeImport, _F1_Admin.TabLigneDeb, _F1_Admin.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F1_Admin.LigneCodeSA, _F1_Admin.TabColDeb, _F1_Admin.TabColFin, null);
                        // The report returned by ImporterFichier replaces dsRapport, and the
                        // FEUILLE itself is passed so that the import sees its bounds and
                        // settings.
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F1_Admin, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_2_PCE:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F2_PCE.ColCodeImport, _F2_PCE.TabLigneDeb, _F2_PCE.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F2_PCE.LigneCodeSA, _F2_PCE.TabColDeb, _F2_PCE.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F2_PCE, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_2_HONO:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F2_Hono.ColCodeImport, _F2_Hono.TabLigneDeb, _F2_Hono.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F2_Hono.LigneCodeSA, _F2_Hono.TabColDeb, _F2_Hono.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F2_Hono, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_2_CB:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F2_CB.ColCodeImport, _F2_CB.TabLigneDeb, _F2_CB.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F2_CB.LigneCodeSA, _F2_CB.TabColDeb, _F2_CB.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F2_CB, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_3_MIG:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F3_MIG.ColCodeImport, _F3_MIG.TabLigneDeb, _F3_MIG.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F3_MIG.LigneCodeSA, _F3_MIG.TabColDeb, _F3_MIG.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F3_MIG, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_3_SA:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F3_SA.ColCodeImport, _F3_SA.TabLigneDeb, _F3_SA.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F3_SA.LigneCodeSA, _F3_SA.TabColDeb, _F3_SA.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F3_SA, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_4_PDT:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F4.ColCodeImport, _F4.TabLigneDeb, _F4.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F4.LigneCodeSA, _F4.TabColDeb, _F4.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F4, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_5:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F5.ColCodeImport, _F5.TabLigneDeb, _F5.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F5.LigneCodeSA, _F5.TabColDeb, _F5.TabColFin, null);
                        // The 5 tab is the only one read with TYPE_FIC_ARCHADES; every other tab
                        // uses TYPE_FIC_ARCDESIGN.
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F5, cheminFichier, TYPE_FIC.TYPE_FIC_ARCHADES, dicLigneCodeSA, dicColCodeSA);
                        break;
                    case F_6_CD:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F6.ColCodeImport, _F6.TabLigneDeb, _F6.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F6.LigneCodeSA, _F6.TabColDeb, _F6.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F6, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;

                     case F_7_CHAMPS:
                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F7_Champs.ColCodeImport, _F7_Champs.TabLigneDeb, _F7_Champs.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F7_Champs.LigneCodeSA, _F7_Champs.TabColDeb, _F7_Champs.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F7_Champs, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                     case F_7_LM:

                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F7_LM.ColCodeImport, _F7_LM.TabLigneDeb, _F7_LM.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F7_LM.LigneCodeSA, _F7_LM.TabColDeb, _F7_LM.TabColFin, null);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F7_LM, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                     case F_IMMO:

                        dicLigneCodeSA = ClasseurBaseSrv.RepertorierLignes(oWorksheet, _F_Immo.ColCodeImport, _F_Immo.TabLigneDeb, _F_Immo.TabLigneFin, null);
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(oWorksheet, _F_Immo.LigneCodeSA, _F_Immo.TabColDeb, _F_Immo.TabColFin, null);
                        // As on export, the Immo columns are indexed from both header rows into
                        // one dictionary; here LigneCodeSA is read first and LigneCodeSortie2 is
                        // added to it.
                        dicColCodeSA = ClasseurBaseSrv.RepertorierColonnes(_F_Immo.Sheet, _F_Immo.LigneCodeSortie2, _F_Immo.TabColDeb, _F_Immo.TabColFin, dicColCodeSA);
                        dsRapport = importSrv.ImporterFichier(ref dsRapport, _F_Immo, cheminFichier, TYPE_FIC.TYPE_FIC_ARCDESIGN, dicLigneCodeSA, dicColCodeSA);
                        break;
                }
                #endregion

                return;
            }
            catch (Exception ex)
            {
                // Failures of any tab are wrapped with the context ImporterFichierPlat; the
                // finally block still releases the lock.
                throw new ArcanhException(ex, "ImporterFichierPlat");
            }
            finally
            {
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }

            }
        }

        /// <summary>
        /// Importer un classeur dans le classeur courant
        /// </summary>
        /// <param name="cheminClasseur"></param>
        public void ImporterClasseur(string cheminClasseur, ref dsControle dsRapport)
        {
            // Copies all entries of another workbook into the current one in three stages. First
            // the workbook is loaded into a temporary ClasseurENCSrv, then its tabs are exported
            // to text files in the Fic_export folder, then each current tab with a matching file
            // is cleared and imported. Each stage maps failures to its own user message with
            // AfficherStackTrace off.
            IWorkbook classeurImport;
            ClasseurENCSrv classeur = new ClasseurENCSrv();
            // The path is built by plain concatenation, so Etat.CheminFichiers must end with a
            // separator for Fic_export to be a subfolder.
            string repExportText = Etat.CheminFichiers + @"Fic_export\";
            bool repExportPret = false;

            try
            {
                #region Init Variables

                try
                {

                    // The temporary folder is wiped and recreated on every import, so files left
                    // by a previous import cannot be picked up. Directory.Delete with recursive
                    // set throws IOException while a file or the folder is in use; repExportPret
                    // is still false at that point, which selects the folder message below.
                    if (Directory.Exists(repExportText))
                    {
                       Directory.Delete(repExportText,true);
                    }
                    Directory.CreateDirectory(repExportText);
                    if (!Directory.Exists(repExportText))
                    {
                        Directory.CreateDirectory(repExportText);
                    }
                    repExportPret = true;
                    // Charger le fichier Classeur à imiter
                    CultureInfo cultureFrench = new CultureInfo("fr-FR");

                    // The source workbook is opened in its own workbook set, with French culture
                    // and a comma as decimal and percent separator. Being a separate set, it also
                    // has a lock of its own, independent of _workbook's.
                    cultureFrench.NumberFormat.NumberDecimalSeparator = ",";
                    cultureFrench.NumberFormat.PercentDecimalSeparator = ",";


                    IWorkbookSet workbookSet = Factory.GetWorkbookSet(cultureFrench);

                    workbookSet.Workbooks.Open(cheminClasseur);
                    classeurImport = workbookSet.Workbooks[0];
                    // Workbooks[0] is the only workbook in the new set, the one just opened. The
                    // temporary instance gets it as its _workbook, so its InitVariables and
                    // ExporterDonneesSaisies work on the source file, not on the current one.
                    classeur._workbook = classeurImport;

                    // Init Variable
                    classeur.InitVariables();
                }
                catch (IOException ex)
                {
                    // Once the temporary folder is ready, the error comes from opening the
                    // selected file (locked or unreadable), which is reported as such.
                    if (repExportPret)
                        throw new ArcanhException("Chargement impossible : le fichier sélectionné ne peut être lu.\n\n" + ex.Message, "Import Classeur Arcanh") { AfficherStackTrace = false };
                    // Reached only while the folder is not yet ready, that is, when deleting or
                    // creating it failed.
                    throw new ArcanhException("Une erreur est survenue sur la suppression du répertoire temporaire : \n" + repExportText + "\n\nPour continuer, veuillez fermer les applications ou Explorateur Windows susceptibles d'utiliser ce répertoire.", "Import Classeur Arcanh")
                    {
                        AfficherStackTrace = false
                    };

                }
                catch (System.Exception)
                {
                    // Any other failure while opening or wrapping the source is reported as not
                    // being a valid Arcanh workbook, without the technical detail.
                    throw new ArcanhException("Chargement impossible : le fichier sélectionné n'est pas un classeur Arcanh valide.", "Import Classeur Arcanh")
                    {
                        AfficherStackTrace = false
                    };
                }
                #endregion
                // Export des donnees saisies dans fichier text

                try
                {
                    // Recreated if the folder vanished between the two stages, since
                    // ExporterDonneesSaisies writes into it.
                    if (!Directory.Exists(repExportText))
                    {
                        Directory.CreateDirectory(repExportText);
                    }
                    // Set before exporting the source and again before importing; the outer
                    // finally resets it whatever the outcome.
                    ControlerSrv.ImportClasseur = true;
                    // The temporary instance shares the static _etab with this one, and it
                    // releases its own workbook set's lock when the export ends.
                    classeur.ExporterDonneesSaisies(repExportText);
                    // Nothing below uses the temporary instance, so its reference is dropped here.
                    classeur = null;
                }
                catch (System.Exception)
                {
                    throw new ArcanhException("Extraction des données impossible : le fichier sélectionné n'est pas un classeur Arcanh valide.", "Import Classeur Arcanh")
                    {
                        AfficherStackTrace = false
                    };
                }


                // Import dans le classeur courant
                try
                {
                    if (!_workbook.WorkbookSet.HasLock)
                    {
                        _workbook.WorkbookSet.GetLock();
                    }

                    // Rebuilds this instance's wrappers and lists on _workbook before the import
                    // loop reads them.
                    InitVariables();

                    ControlerSrv.ImportClasseur = true;
                    // Tabs are matched to files by name, Onglet_<tab>.txt. Unlike
                    // ImportToutFicherPlat, hidden tabs are imported too, and the originally
                    // active tab is not selected again afterwards.
                    foreach (IWorksheet oW in _workbook.Worksheets)
                    {
                        string cheminFichierTexte = repExportText + "Onglet_" + oW.Name + ".txt";
                        if (File.Exists(cheminFichierTexte))
                        {
                            if (!_workbook.WorkbookSet.HasLock)
                            {
                                _workbook.WorkbookSet.GetLock();
                            }
                            try
                            {
                                oW.Select();
                            }
                            catch
                            {
                                oW.Select();
                            }

                            // The tab is cleared first, so only the values present in the source
                            // survive. Both calls release the lock, hence the lock check at the
                            // top of each pass.
                            SupprimerDonneesFeuille();
                            ImporterFichierPlat(cheminFichierTexte, ref dsRapport);
                        }
                    }
                    if (_workbook.WorkbookSet.HasLock)
                    {
                        _workbook.WorkbookSet.ReleaseLock();
                    }
                    ControlerSrv.ImportClasseur = false;
                }
                catch (Exception ex)
                {
                    throw new ArcanhException(ex, "Une erreur est survenue sur l'import des données.", "Import Classeur Arcanh");
                }
            }
            catch (ArcanhException)
            {
                // An ArcanhException from an inner stage is rethrown unchanged, so the user sees
                // the stage-specific message rather than a generic wrapper.
                throw;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ImporterClasseur");
            }
            finally
            {
                // Cleanup runs after every outcome: the lock is released and
                // ControlerSrv.ImportClasseur is reset, even when an inner stage failed before
                // resetting it itself.
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
                ControlerSrv.ImportClasseur = false;
            }


        }
        /// <summary>
        /// Copies only the Immo tab of another workbook into the current Immo tab. The source is
        /// loaded as in ImporterClasseur, ExporterImmo writes its Immo tab to one file in the
        /// temporary folder, and ImporterFichierPlat imports that file. ImporterFichierPlat acts
        /// only when the active tab is Immo. Error messages and cleanup follow ImporterClasseur,
        /// including the wrap tag ImporterClasseur for unexpected failures.
        /// </summary>
        public void ImporterImmo(string cheminClasseur, ref dsControle dsRapport)
        {
            IWorkbook classeurImport;
            ClasseurENCSrv classeur = new ClasseurENCSrv();
            string repExportText = Etat.CheminFichiers + @"Fic_export\";
            bool repExportPret = false;
            // The temporary file has no extension and sits in the folder wiped at the start, so
            // each Immo import begins from an empty folder.
            string cheminImmoTMP = repExportText + "immo_import";

            try
            {
                #region Init Variables

                try
                {

                    if (Directory.Exists(repExportText))
                    {
                        Directory.Delete(repExportText, true);
                    }
                    Directory.CreateDirectory(repExportText);
                    if (!Directory.Exists(repExportText))
                    {
                        Directory.CreateDirectory(repExportText);
                    }
                    repExportPret = true;
            
                    CultureInfo cultureFrench = new CultureInfo("fr-FR");

                    cultureFrench.NumberFormat.NumberDecimalSeparator = ",";
                    cultureFrench.NumberFormat.PercentDecimalSeparator = ",";


                    IWorkbookSet workbookSet = Factory.GetWorkbookSet(cultureFrench);

                    workbookSet.Workbooks.Open(cheminClasseur);
                    classeurImport = workbookSet.Workbooks[0];
                    classeur._workbook = classeurImport;

                    // Init Variable
                    classeur.InitVariables();
                }
                catch (IOException ex)
                {
                    // Once the temporary folder is ready, the error comes from opening the
                    // selected file (locked or unreadable), which is reported as such.
                    if (repExportPret)
                        throw new ArcanhException("Chargement impossible : le fichier sélectionné ne peut être lu.\n\n" + ex.Message, "Import Classeur Arcanh") { AfficherStackTrace = false };
                    throw new ArcanhException("Une erreur est survenue sur la suppression du répertoire temporaire : \n" + repExportText + "\n\nPour continuer, veuillez fermer les applications ou Explorateur Windows susceptibles d'utiliser ce répertoire.", "Import Classeur Arcanh")
                    {
                        AfficherStackTrace = false
                    };

                }
                catch (System.Exception)
                {
                    throw new ArcanhException("Chargement impossible : le fichier sélectionné n'est pas un classeur Arcanh valide.", "Import Classeur Arcanh")
                    {
                        AfficherStackTrace = false
                    };
                }
                #endregion
            
                if (!Directory.Exists(repExportText))
                {
                    Directory.CreateDirectory(repExportText);
                }

                // ExporterImmo reads the source's Immo wrapper built by classeur.InitVariables.
                // Its failures already carry the invalid-workbook message and pass through as
                // ArcanhException.
                ExporterImmo(cheminImmoTMP, classeur._F_Immo);
                classeur = null;
                try
                {
                    if (!_workbook.WorkbookSet.HasLock)
                    {
                        _workbook.WorkbookSet.GetLock();
                    }

                    InitVariables();
                    ControlerSrv.ImportClasseur = true;
                    // Unlike the full-workbook import, the current tab is not cleared before this
                    // import, so Immo cells absent from the file keep their values.
                    ImporterFichierPlat(cheminImmoTMP, ref dsRapport);
                    if (_workbook.WorkbookSet.HasLock)
                    {
                        _workbook.WorkbookSet.ReleaseLock();
                    }
                }
                catch (Exception ex)
                {
                    throw new ArcanhException(ex, "Une erreur est survenue sur l'import des données.", "Import Classeur Arcanh");
                }
            }
            catch (ArcanhException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ImporterClasseur");
            }
            finally
            {
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
                ControlerSrv.ImportClasseur = false;
            }


        }
   
        /// <summary>
        /// Writes the Immo tab of the given wrapper to a semicolon-separated text file, one line
        /// per non-empty cell: row key, column code, value. Column codes come from the LigneCodeSA
        /// row to the right of ColCodeSortie, and row keys from the column two places right of
        /// ColCodeSortie. Any failure, including a repeated code or key, is reported as an
        /// extraction error from an invalid Arcanh workbook.
        /// </summary>
        public void ExporterImmo(string nomFichierTmp, FEUILLE feuilleImmo)
        {
            StreamWriter monFichierECRITURE = null;
            
            try
            {
                Dictionary<string, int> dicColCodeSA = new Dictionary<string, int>();
                Dictionary<string, int> dicLigneCodeSA = new Dictionary<string, int>();

                

                //Réperter les codes SA des en-tètes de colonnes
                for (int col = feuilleImmo.ColCodeSortie + 1; col <= feuilleImmo.TabColFin; col++)
                {
                    // Skips the ColCodeImport column when it falls within the scanned range; when
                    // ColCodeImport equals ColCodeSortie, no column is skipped.
                    if (col != feuilleImmo.ColCodeImport || feuilleImmo.ColCodeImport == feuilleImmo.ColCodeSortie)
                    {
                        string sCodeSA = feuilleImmo.Sheet.Cells[feuilleImmo.LigneCodeSA, col].Text.Trim();
                        // Blank header cells and headers reading "0" mark columns without a code
                        // and are left out.
                        if (sCodeSA != string.Empty && sCodeSA != "0")
                        {
                            // Dictionary.Add throws on a code seen twice, and the catch turns that
                            // into the invalid-workbook message.
                            dicColCodeSA.Add(sCodeSA, col);
                        }
                    }
                }
                //Répertorier les cles des lignes
                for (int lig = feuilleImmo.TabLigneDeb; lig <= feuilleImmo.TabLigneFin; lig++)
                {
                    // Merged cells in the key column are skipped, as are rows whose key text is
                    // blank.
                    if (!feuilleImmo.Sheet.Cells[lig, feuilleImmo.ColCodeSortie + 2].MergeCells)
                    {
                        string sCle = feuilleImmo.Sheet.Cells[lig, feuilleImmo.ColCodeSortie + 2].Text.Trim();
                        if (sCle != string.Empty)
                        {
                            // A key repeated on two rows throws here, just as a repeated column
                            // code does above.
                            dicLigneCodeSA.Add(sCle, lig);
                        }
                    }
                }


                // The file is overwritten, not appended to, and is written with Encoding.Default.
                monFichierECRITURE = new StreamWriter(nomFichierTmp, false, Encoding.Default);

                foreach (string sCode in dicColCodeSA.Keys)
                {
                    // The TOT_IMMO column, matched in any case, and any code containing "Ø" are
                    // not exported; nor is the CUMA_TOTAL row tested below.
                    if (sCode.ToUpper() != "TOT_IMMO" && !sCode.Contains("Ø"))
                    {
                        int colSA = dicColCodeSA[sCode];
                        foreach (string sCle in dicLigneCodeSA.Keys)
                        {
                            if (sCle.ToUpper() != "CUMA_TOTAL")
                            {
                                // Row keys are renamed on the way out, with every "CUMA" becoming
                                // "AMC". A row keyed CUMA_X under code C1 therefore yields a line
                                // starting AMC_X;C1; followed by the formatted cell value.
                                string sCleAmort = sCle.Replace("CUMA", "AMC");
                                string sValeur = TransmissionBaseSrv.FormaterValeurFichierSortie(feuilleImmo.Sheet.Cells[dicLigneCodeSA[sCle], colSA]);
                                // Empty cells and cells formatted as "0" produce no line, so the
                                // file lists only the non-zero entries.
                                if (!String.IsNullOrEmpty(sValeur) && sValeur != "0")
                                {
                                    monFichierECRITURE.WriteLine(sCleAmort + ";" + sCode + ";" + sValeur);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception )
            {
                throw new ArcanhException("Extraction des données impossible : le fichier sélectionné n'est pas un classeur Arcanh valide.", "Import Classeur Arcanh")
                {
                    AfficherStackTrace = false
                };
            }
            finally
            {
                // Closing in finally flushes and releases the file even when the loop fails, so
                // the next import can wipe the temporary folder.
                if (monFichierECRITURE != null)
                {
                    monFichierECRITURE.Close();
                }

            } 
        }

        /// <summary>
        /// Checks the input range of each of the twelve input tabs through
        /// ControlerDonneesSaisisables, in workbook tab order, and stops at the first tab that
        /// fails. It returns true only when every checked tab passed. Exceptions are not wrapped
        /// here; the finally block only releases the lock.
        /// </summary>
        public override bool ControleDonneesAvantEnregistrement()
        {
            bool estOk = true;
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                foreach (IWorksheet oWorksheet in _workbook.Sheets)
                {

                    // Once a tab has failed, the loop exits before looking at further tabs, so at
                    // most one failing tab is reported per call.
                    if (!estOk) break;
                    switch (oWorksheet.Name)
                    {
                        
                        case F_1_DA:
                            estOk = ControlerDonneesSaisisables(_F1_Admin,
                                           oWorksheet.Range[_F1_Admin.TabLigneDeb,
                                                            _F1_Admin.TabColDeb,
                                                            _F1_Admin.TabLigneFin,
                                                            _F1_Admin.TabColFin]
                                                            );
                            break;
                        case F_2_PCE:
                            estOk = ControlerDonneesSaisisables(_F2_PCE,
                                           oWorksheet.Range[_F2_PCE.TabLigneDeb,
                                                            _F2_PCE.TabColDeb,
                                                            _F2_PCE.TabLigneFin,
                                                            _F2_PCE.TabColFin]
                                                            );
                            break;
                        case F_2_HONO:
                            estOk = ControlerDonneesSaisisables(_F2_Hono,
                                           oWorksheet.Range[_F2_Hono.TabLigneDeb,
                                                            _F2_Hono.TabColDeb,
                                                            _F2_Hono.TabLigneFin,
                                                            _F2_Hono.TabColFin]
                                                            );
                            break;
                        case F_2_CB:
                            estOk = ControlerDonneesSaisisables(_F2_CB,
                                           oWorksheet.Range[_F2_CB.TabLigneDeb,
                                                            _F2_CB.TabColDeb,
                                                            _F2_CB.TabLigneFin,
                                                            _F2_CB.TabColFin]
                                                            );
                            break;
                        case F_3_MIG:
                            estOk = ControlerDonneesSaisisables(_F3_MIG,
                                           oWorksheet.Range[_F3_MIG.TabLigneDeb,
                                                            _F3_MIG.TabColDeb,
                                                            _F3_MIG.TabLigneFin,
                                                            _F3_MIG.TabColFin]
                                                            );
                            break;

                        case F_3_SA:
                            estOk = ControlerDonneesSaisisables(_F3_SA,
                                           oWorksheet.Range[_F3_SA.TabLigneDeb,
                                                            _F3_SA.TabColDeb,
                                                            _F3_SA.TabLigneFin,
                                                            _F3_SA.TabColFin]
                                                            );
                            break;
                        case F_4_PDT:
                            estOk = ControlerDonneesSaisisables(_F4,
                                           oWorksheet.Range[_F4.TabLigneDeb,
                                                            _F4.TabColDeb,
                                                            _F4.TabLigneFin,
                                                            _F4.TabColFin]
                                                            );
                            break;
                        case F_5:
                            estOk = ControlerDonneesSaisisables(_F5,
                                           oWorksheet.Range[_F5.TabLigneDeb,
                                                            _F5.TabColDeb,
                                                            _F5.TabLigneFin,
                                                            _F5.TabColFin]
                                                            );
                            break;
                        case F_6_CD:
                            estOk = ControlerDonneesSaisisables(_F6,
                                           oWorksheet.Range[_F6.TabLigneDeb,
                                                            _F6.TabColDeb,
                                                            _F6.TabLigneFin,
                                                            _F6.TabColFin]
                                                            );
                            break;
                        case F_7_CHAMPS:
                            // On 7-champs the check starts at TabColDeb + 1, leaving the table's
                            // first column out; every other tab is checked over its full table.
                            estOk = ControlerDonneesSaisisables(_F7_Champs,
                                           oWorksheet.Range[_F7_Champs.TabLigneDeb,
                                                            _F7_Champs.TabColDeb+1,
                                                            _F7_Champs.TabLigneFin,
                                                            _F7_Champs.TabColFin]
                                                            );
                            break;
                        case F_7_LM:
                            estOk = ControlerDonneesSaisisables(_F7_LM,
                                           oWorksheet.Range[_F7_LM.TabLigneDeb,
                                                            _F7_LM.TabColDeb,
                                                            _F7_LM.TabLigneFin,
                                                            _F7_LM.TabColFin]
                                                            );
                            break;
                        case F_IMMO:
                            estOk = ControlerDonneesSaisisables(_F_Immo,
                                           oWorksheet.Range[_F_Immo.TabLigneDeb,
                                                            _F_Immo.TabColDeb,
                                                            _F_Immo.TabLigneFin,
                                                            _F_Immo.TabColFin]
                                                            );
                            break;

                    }
                }

            }
            finally
            {
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }

            return estOk;
        }
        /// <summary>
        /// Clears the input range of the active tab through SupprimerDonneesSaisisables and returns
        /// its result. On a tab without a case the workbook is untouched and true is returned. The
        /// import routines select a tab and call this right before ImporterFichierPlat.
        /// </summary>
        public override bool SupprimerDonneesFeuille()
        {
            bool estOk = true;
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                IWorksheet oWorksheet = (IWorksheet)_workbook.ActiveSheet;
                FEUILLE feuilleEnc;
                switch (oWorksheet.Name)
                {

                    case F_1_DA:
                        feuilleEnc = _F1_Admin;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_2_PCE:
                        feuilleEnc = _F2_PCE;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_2_HONO:
                        feuilleEnc = _F2_Hono;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_2_CB:
                        feuilleEnc = _F2_CB;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_3_MIG:
                        feuilleEnc = _F3_MIG;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_3_SA:
                        feuilleEnc = _F3_SA;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_4_PDT:
                        feuilleEnc = _F4;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_5:
                        feuilleEnc = _F5;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_6_CD:
                        feuilleEnc = _F6;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                   
                    case F_7_CHAMPS:
                        feuilleEnc = _F7_Champs;
                        // Unlike the pre-save check, 7-champs is cleared from TabColDeb, so its
                        // first table column is included.
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_7_LM:
                        feuilleEnc = _F7_LM;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;
                    case F_IMMO:
                        feuilleEnc = _F_Immo;
                        estOk = SupprimerDonneesSaisisables(oWorksheet.Range[feuilleEnc.TabLigneDeb,
                                                                             feuilleEnc.TabColDeb,
                                                                             feuilleEnc.TabLigneFin,
                                                                             feuilleEnc.TabColFin]
                                                                             );
                        break;

                }

            }
            catch (Exception ex)
            {
                // Failures are wrapped with the context SupprimerDonneesFeuille, and the lock is
                // still released in finally.
                throw new ArcanhException(ex, "SupprimerDonneesFeuille");
            }
            finally
            {
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }
            return estOk;
        }

        #region PHASES 

        private void Phase0_Ident()
        {
            try
            {

                // Fills the Identification tab from the facility: name in O6, Finess in O7, a
                // status label in O8 and OUI/NON flags in O10 to O16. O9 holds the version and is
                // not touched here.
                IWorksheet oWorksheetIdent = (IWorksheet)_workbook.Sheets[F_0_IDENT];
                oWorksheetIdent.Cells["O6"].Value = Etat.Etablissement.RaisonSociale;
                oWorksheetIdent.Cells["O7"].Value = Etat.Etablissement.Finess;
                string adrCell = "O8";
                // Only four statuses have a label. For any other StatutEtab, O8 keeps whatever the
                // opened workbook holds.
                if (_etab.StatutEtab == EtablissementENC.EnumStatutEtab.PrivéNonLucratif)
                {
                    oWorksheetIdent.Cells[adrCell].Value = "Privé non lucratif ex-DG / DAF";
                }
                else if (_etab.StatutEtab == EtablissementENC.EnumStatutEtab.Public)
                {
                    oWorksheetIdent.Cells[adrCell].Value = "Public ex-DG / DAF";
                }
                else if (_etab.StatutEtab == EtablissementENC.EnumStatutEtab.PrivéLucratif)
                {
                    oWorksheetIdent.Cells[adrCell].Value = "Privé lucratif ex-OQN / OQN";
                }
                else if (_etab.StatutEtab == EtablissementENC.EnumStatutEtab.PrivéNonLucratifQQSS)
                {
                    oWorksheetIdent.Cells[adrCell].Value = "Privé non lucratif ex-OQN / OQN";
                }  

             
                // O10 to O13 reflect the Sanitaire flags for MCO, SSR, HAD and PSY, written as OUI
                // when the flag equals true and as NON otherwise.
                if (_etab.SanitaireMCO == true)
                {
                    oWorksheetIdent.Cells["O10"].Value = "OUI";
                }
                else
                {
                    oWorksheetIdent.Cells["O10"].Value = "NON";
                }

                if (_etab.SanitaireSSR == true)
                {
                    oWorksheetIdent.Cells["O11"].Value = "OUI";
                }
                else
                {
                    oWorksheetIdent.Cells["O11"].Value = "NON";
                }

                if (_etab.SanitaireHAD == true)
                {
                    oWorksheetIdent.Cells["O12"].Value = "OUI";
                }
                else
                {
                    oWorksheetIdent.Cells["O12"].Value = "NON";
                }

                if (_etab.SanitairePSY == true)
                {
                    oWorksheetIdent.Cells["O13"].Value = "OUI";
                }
                else
                {
                    oWorksheetIdent.Cells["O13"].Value = "NON";
                }


                // O14 to O16 reflect the Enc flags for MCO, SSR and HAD; this block has no PSY
                // line.
                if (_etab.EncMCO == true)
                {
                    oWorksheetIdent.Cells["O14"].Value = "OUI";
                }
                else
                {
                    oWorksheetIdent.Cells["O14"].Value = "NON";
                }

                if (_etab.EncSSR == true)
                {
                    oWorksheetIdent.Cells["O15"].Value = "OUI";
                }
                else
                {
                    oWorksheetIdent.Cells["O15"].Value = "NON";
                }

                if (_etab.EncHAD == true)
                {
                    oWorksheetIdent.Cells["O16"].Value = "OUI";
                }
                else
                {
                    oWorksheetIdent.Cells["O16"].Value = "NON";
                }
     }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase0_Ident");
            }
        }

        /// <summary>
        /// Phase DA
        /// </summary>
        private void Phase1_DA()
        {
            try
            {


                // Lays out each column family of 1-DA through GererColonnesVariables, then writes
                // the header rows of each column from its reference entry: row 23 the root, 24 the
                // entered suffix, 25 the official label. Columns are written left to right from
                // the family's debCol, one per list entry, in the order of the list just passed to
                // GererColonnesVariables.
                IWorksheet oWorksheet = (IWorksheet)_workbook.Sheets[F_1_DA];

                GererColonnesVariables(_F1_Admin, "SAC_MCO", _listeSacMCOBase);
              
                int col = _F1_Admin.PlageCols["SAC_MCO"].debCol;
                // The foreach casts each SABase to SAC_MCO. An element of another type throws
                // InvalidCastException, which is caught and wrapped below.
                foreach (SAC_MCO sacMCO in _listeSacMCOBase)
                {
                    oWorksheet.Cells[23, col].Value = sacMCO.RacineSA;
                    oWorksheet.Cells[24, col].Value = sacMCO.SuffixeSaisi;
                    oWorksheet.Cells[25, col].Value = sacMCO.LibOfficiel.Libelle;
                    // Row 26, the hospitalisation type, is filled only for the SAC_MCO family.
                    oWorksheet.Cells[26, col].Value = sacMCO.TypeHospitLibelle;

                    col++;

                }

                // SAC_SSR columns get rows 23 to 25 only, with no hospitalisation type.
                GererColonnesVariables(_F1_Admin, "SAC_SSR", _listeSacSSRBase);
                col = _F1_Admin.PlageCols["SAC_SSR"].debCol;
                foreach (SAC_SSR sacSSR in _listeSacSSRBase)
                {
                    oWorksheet.Cells[23, col].Value = sacSSR.RacineSA;
                    oWorksheet.Cells[24, col].Value = sacSSR.SuffixeSaisi;
                    oWorksheet.Cells[25, col].Value = sacSSR.LibOfficiel.Libelle;
                    col++;

                }
            GererColonnesVariables(_F1_Admin, "PRR", _listePRRBase);
                col = _F1_Admin.PlageCols["PRR"].debCol;
                foreach (SAMTPlateaux oSA in _listePRRBase)
                {

                    
                    oWorksheet.Cells[23, col].Value = oSA.RacineSA;
                    oWorksheet.Cells[24, col].Value = oSA.SuffixeSaisi;
                    oWorksheet.Cells[25, col].Value = oSA.LibOfficiel.Libelle;
                    col++;
                }

                // Balneo plateaux get their own family and the same three header rows as PRR.
                GererColonnesVariables(_F1_Admin, "PRR_BALNEO", _listePRRBalneoBase);
                col = _F1_Admin.PlageCols["PRR_BALNEO"].debCol;
                foreach (SAMTPlateaux oSA in _listePRRBalneoBase )
                {

                    oWorksheet.Cells[23, col].Value = oSA.RacineSA;
                    oWorksheet.Cells[24, col].Value = oSA.SuffixeSaisi;
                    oWorksheet.Cells[25, col].Value = oSA.LibOfficiel.Libelle;
                    col++;
                }


                GererColonnesVariables(_F1_Admin, "MET", _listeMETBase);
                col = _F1_Admin.PlageCols["MET"].debCol;
                foreach (SAMTMetier oMet in _listeMETBase)
                {

                    oWorksheet.Cells[23, col].Value = oMet.RacineSA;
                    oWorksheet.Cells[24, col].Value = oMet.SuffixeSaisi;
                    oWorksheet.Cells[25, col].Value = oMet.LibOfficiel.Libelle;
                    col++;
                }
 
 
                // Intervenant columns get the three header rows plus two descriptive rows, 72 and
                // 73.
                GererColonnesVariables(_F1_Admin, "INTER", _listeInterBase);
                col = _F1_Admin.PlageCols["INTER"].debCol;
                foreach (SAIntervenant oS in _listeInterBase)
                {
                    oWorksheet.Cells[23, col].Value = oS.RacineSA;
                    oWorksheet.Cells[24, col].Value = oS.SuffixeSaisi;
                    oWorksheet.Cells[25, col].Value = oS.LibOfficiel.Libelle;
                    // Row 72 gets a label for TypeIntervenant 1, 2 or 3 and row 73 a label for
                    // SuiviSejour 1 or 2. Any other value leaves the cell unchanged.
                    if (oS.TypeIntervenant == 1)
                    {
                        oWorksheet.Cells[72, col].Value = "Personnel Salarié";
                    }
                    if (oS.TypeIntervenant == 2)
                    {
                        oWorksheet.Cells[72, col].Value = "Personnel extérieur hors intérimaire";
                    }
                    if (oS.TypeIntervenant == 3)
                    {
                        oWorksheet.Cells[72, col].Value = "Personnel Intérimaire";
                    }
                    if (oS.SuiviSejour == 1)
                    {
                        oWorksheet.Cells[73, col].Value = "Suivi des minutes";
                    }
                    if (oS.SuiviSejour == 2)
                    {
                        oWorksheet.Cells[73, col].Value = "Suivi des montants";
                    }
                    col++;
                }

                // The TI family holds one transport copy per intervenant, in the same order. The
                // loop therefore walks _listeInterBase and writes only rows 72 and 73 for each TI
                // column; rows 23 to 25 are not written here.
                GererColonnesVariables(_F1_Admin, "TI", _listeInterTransportBase);
                col = _F1_Admin.PlageCols["TI"].debCol;
                foreach (SAIntervenant oS in _listeInterBase)
                {
                   
                    if (oS.TypeIntervenant == 1)
                    {
                        oWorksheet.Cells[72, col].Value = "Personnel Salarié";
                    }
                    if (oS.TypeIntervenant == 2)
                    {
                        oWorksheet.Cells[72, col].Value = "Personnel extérieur hors intérimaire";
                    }
                    if (oS.TypeIntervenant == 3)
                    {
                        oWorksheet.Cells[72, col].Value = "Personnel Intérimaire";
                    }
                    if (oS.SuiviSejour == 1)
                    {
                        oWorksheet.Cells[73, col].Value = "Suivi des minutes";
                    }
                    if (oS.SuiviSejour == 2)
                    {
                        oWorksheet.Cells[73, col].Value = "Suivi des montants";
                    }
                    col++;
                }

                // The three SAMT families are filled the same way: rows 23 to 25 as above, row 27
                // the type, row 28 the mode and row 51 the NatureUO.
                GererColonnesVariables(_F1_Admin, "SAMT", _listeSamtBase);

            col = _F1_Admin.PlageCols["SAMT"].debCol;
            foreach (SAMT samt in _listeSamtBase)
            {
                oWorksheet.Cells[23, col].Value = samt.RacineSA;
                oWorksheet.Cells[24, col].Value = samt.SuffixeSaisi;
                oWorksheet.Cells[25, col].Value = samt.LibOfficiel.Libelle;
                // Any TypeSAMT other than Ambulatoire or NonAmbulatoire is written as "Non
                // concerné".
                if (samt.TypeSAMT == SAMT.EnumTypeSAMT.Ambulatoire)
                {
                    oWorksheet.Cells[27, col].Value = "Ambulatoire";
                }
                else if (samt.TypeSAMT == SAMT.EnumTypeSAMT.NonAmbulatoire)
                {
                    oWorksheet.Cells[27, col].Value = "Non ambulatoire";
                }
                else
                {
                    oWorksheet.Cells[27, col].Value = "Non concerné";
                }

                // Any ModeSAMT other than Interne or SousTraitance is written as "Groupements".
                if (samt.ModeSAMT == SAMT.EnumModeSAMT.Interne)
                {
                    oWorksheet.Cells[28, col].Value = "Interne";
                }
                else if (samt.ModeSAMT == SAMT.EnumModeSAMT.SousTraitance)
                {
                    oWorksheet.Cells[28, col].Value = "Sous Traitance";
                }
                else
                {
                    oWorksheet.Cells[28, col].Value = "Groupements";
                } 
                oWorksheet.Cells[51, col].Value = samt.NatureUO;
                col++;
            }

            // The SMUR entries set apart in InitVariables fill the SAMT_SMUR family.
            GererColonnesVariables(_F1_Admin, "SAMT_SMUR", _listeSamtSMURBase);

            col = _F1_Admin.PlageCols["SAMT_SMUR"].debCol;
            foreach (SAMT samt in _listeSamtSMURBase)
            {
                oWorksheet.Cells[23, col].Value = samt.RacineSA;
                oWorksheet.Cells[24, col].Value = samt.SuffixeSaisi;
                oWorksheet.Cells[25, col].Value = samt.LibOfficiel.Libelle;
                if (samt.TypeSAMT == SAMT.EnumTypeSAMT.Ambulatoire)
                {
                    oWorksheet.Cells[27, col].Value = "Ambulatoire";
                }
                else if (samt.TypeSAMT == SAMT.EnumTypeSAMT.NonAmbulatoire)
                {
                    oWorksheet.Cells[27, col].Value = "Non ambulatoire";
                }
                else
                {
                    oWorksheet.Cells[27, col].Value = "Non concerné";
                }

                if (samt.ModeSAMT == SAMT.EnumModeSAMT.Interne)
                {
                    oWorksheet.Cells[28, col].Value = "Interne";
                }
                else if (samt.ModeSAMT == SAMT.EnumModeSAMT.SousTraitance)
                {
                    oWorksheet.Cells[28, col].Value = "Sous Traitance";
                }
                else
                {
                    oWorksheet.Cells[28, col].Value = "Groupements";
                }

                oWorksheet.Cells[51, col].Value = samt.NatureUO;
                col++;
            }

            // Entries with EstSAMT_DialsyeOURadioT fill the SAMT_SPECIF_MCO family.
            GererColonnesVariables(_F1_Admin, "SAMT_SPECIF_MCO", _listeSamtRadioDialyseBase);

            col = _F1_Admin.PlageCols["SAMT_SPECIF_MCO"].debCol;
            foreach (SAMT samt in _listeSamtRadioDialyseBase)
            {
                oWorksheet.Cells[23, col].Value = samt.RacineSA;
                oWorksheet.Cells[24, col].Value = samt.SuffixeSaisi;
                oWorksheet.Cells[25, col].Value = samt.LibOfficiel.Libelle;
                if (samt.TypeSAMT == SAMT.EnumTypeSAMT.Ambulatoire)
                {
                    oWorksheet.Cells[27, col].Value = "Ambulatoire";
                }
                else if (samt.TypeSAMT == SAMT.EnumTypeSAMT.NonAmbulatoire)
                {
                    oWorksheet.Cells[27, col].Value = "Non ambulatoire";
                }
                else
                {
                    oWorksheet.Cells[27, col].Value = "Non concerné";
                }

                if (samt.ModeSAMT == SAMT.EnumModeSAMT.Interne)
                {
                    oWorksheet.Cells[28, col].Value = "Interne";
                }
                else if (samt.ModeSAMT == SAMT.EnumModeSAMT.SousTraitance)
                {
                    oWorksheet.Cells[28, col].Value = "Sous Traitance";
                }
                else
                {
                    oWorksheet.Cells[28, col].Value = "Groupements";
                }
                oWorksheet.Cells[51, col].Value = samt.NatureUO;
                col++;
            }
              

            // The fixed families of 1-DA are then shown or hidden from facility flags and
            // reference lists. GererMasquageLigneChampStatut, from the base class, comes last, as
            // it does at the end of most phases.
            GererColonnesSupportHAD(_F1_Admin);
            GererColonnesActSpecSSR_ENC(_F1_Admin);
            GererMasquageLigneChampStatut(_F1_Admin);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase_DonneesAdmin");
            }
        }
        
        /// <summary>
        /// Phase PCE
        /// </summary>
        private void Phase2_PCE()
        {

            try
            {
                // 2-PCE has no variable columns; only the base-class row masking is applied.
                GererMasquageLigneChampStatut(_F2_PCE);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase2_PCE");
            }

        }   
        /// <summary>
        /// Phase Hono
        /// </summary>
        private void Phase2_Hono()
        {

            try
            {
                // As for 2-PCE, only the row masking is applied to 2-hono.
                GererMasquageLigneChampStatut(_F2_Hono);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase2_Hono");
            }
        }
        /// <summary>
        /// Phase MIG
        /// </summary>
        private void Phase3_MIG()
        {

            try
            {
                // Column formats come from the 3-MIG tab of the model workbook, while
                // UpdateFeuilleTri writes into the current workbook's tab. For each of the four
                // families, the source is the model's first family column, from the row above the
                // code row down to TabLigneFin. The target span runs from debCol to FinCol.
                IWorksheet oWorksheet = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[F_3_MIG];

                //remplir les cellules MIG avec les libellés triés ENC
                string cleDico = "MIG";
                List<SABase> listeMig = _listeMIG_MCOAvecImput;
                IRange oRangeDepart = oWorksheet.Range[_F3_MIG.LigneCodeSA - 1, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol];
                UpdateFeuilleTri(_F3_MIG.Sheet, oRangeDepart, listeMig, _F3_MIG.LigneCodeSA - 1, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.PlageCols[cleDico].FinCol);

                cleDico = "MIGsans-imput";
                listeMig = _listeMIG_MCOSansImput;
                oRangeDepart = oWorksheet.Range[_F3_MIG.LigneCodeSA - 1, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol];
                UpdateFeuilleTri(_F3_MIG.Sheet, oRangeDepart, _listeMIG_MCOSansImput, _F3_MIG.LigneCodeSA - 1, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.PlageCols[cleDico].FinCol);

                cleDico = "MIG_SSR";
                listeMig = _listeMIG_SSRAvecImput;
                oRangeDepart = oWorksheet.Range[_F3_MIG.LigneCodeSA - 1, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol];
                UpdateFeuilleTri(_F3_MIG.Sheet, oRangeDepart, listeMig, _F3_MIG.LigneCodeSA - 1, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.PlageCols[cleDico].FinCol);

                cleDico = "MIG_SSRsans-imput";
                listeMig = _listeMIG_SSRSansImput;
                oRangeDepart = oWorksheet.Range[_F3_MIG.LigneCodeSA - 1, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol];
                UpdateFeuilleTri(_F3_MIG.Sheet, oRangeDepart, listeMig, _F3_MIG.LigneCodeSA - 1, _F3_MIG.TabLigneFin, _F3_MIG.PlageCols[cleDico].debCol, _F3_MIG.PlageCols[cleDico].FinCol);

                // Row masking comes after the four MIG families have been laid out.
                GererMasquageLigneChampStatut(_F3_MIG);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase3_MIG");
            }

        }

        /// <summary>
        /// Phase SA
        /// </summary>
        private void Phase3_SA()
        {

            try
            {

                // 3-SA gets the same ten variable families as 1-DA, from the same lists. They are
                // followed by the HAD support, activity, consultation, REDEV, CRPA and SSR ENC
                // families.
                GererColonnesVariables(_F3_SA, "SAC_MCO", _listeSacMCOBase);
                GererColonnesVariables(_F3_SA, "SAC_SSR", _listeSacSSRBase);
                GererColonnesVariables(_F3_SA, "PRR", _listePRRBase);
                GererColonnesVariables(_F3_SA, "PRR_BALNEO", _listePRRBalneoBase);
                GererColonnesVariables(_F3_SA, "MET", _listeMETBase);
                GererColonnesVariables(_F3_SA, "INTER", _listeInterBase);
                GererColonnesVariables(_F3_SA, "TI", _listeInterTransportBase);
                GererColonnesVariables(_F3_SA, "SAMT", _listeSamtBase);
                GererColonnesVariables(_F3_SA, "SAMT_SMUR", _listeSamtSMURBase);
                GererColonnesVariables(_F3_SA, "SAMT_SPECIF_MCO", _listeSamtRadioDialyseBase);

                GererColonnesSupportHAD(_F3_SA);
                GererColonnesActiviteChamps(_F3_SA);
                GererColonnesConsultSoinsExternes(_F3_SA);
                GererColonneREDEV(_F3_SA);
                GererColonnesCRPA(_F3_SA);

                GererColonnesActSpecSSR_ENC(_F3_SA);
                GererMasquageLigneChampStatut(_F3_SA);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase3_SA");
            }
        }
        /// <summary>
        /// Phase 4
        /// </summary>
        private void Phase4()
        {

            try
            {

                // Phase4 applies the same set of families to 4-pdt as Phase3_SA applies to 3-SA,
                // in a slightly different order.
                GererColonnesVariables(_F4, "SAC_MCO", _listeSacMCOBase);
                GererColonnesVariables(_F4, "SAC_SSR", _listeSacSSRBase);
                GererColonnesVariables(_F4, "PRR", _listePRRBase);
                GererColonnesVariables(_F4, "PRR_BALNEO", _listePRRBalneoBase);
                GererColonnesVariables(_F4, "MET", _listeMETBase);
                GererColonnesVariables(_F4, "INTER", _listeInterBase);
                GererColonnesVariables(_F4, "TI", _listeInterTransportBase);
                GererColonnesVariables(_F4, "SAMT", _listeSamtBase);
                GererColonnesVariables(_F4, "SAMT_SMUR", _listeSamtSMURBase);
                GererColonnesVariables(_F4, "SAMT_SPECIF_MCO", _listeSamtRadioDialyseBase);
                GererColonnesSupportHAD(_F4);
                GererColonnesActiviteChamps(_F4);
                GererColonnesActSpecSSR_ENC(_F4);

                GererColonnesConsultSoinsExternes(_F4);
                GererColonneREDEV(_F4);
                GererColonnesCRPA(_F4);
                GererMasquageLigneChampStatut(_F4);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase4");
            }
        }

        /// <summary>
        /// Phase 5
        /// </summary>
        private void Phase5()
        {
            try
            {
                IWorksheet oWorksheet = (IWorksheet)_workbook.Sheets[F_5];


                // Tab 5 has only the REDEV and CRPA families, and both depend on whether the
                // facility is public.
                GererColonneREDEV(_F5);
                GererColonnesCRPA(_F5);

                GererMasquageLigneChampStatut(_F5);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase5");
            }
        }
        /// <summary>
        /// Phase 6
        /// </summary>
        private void Phase6()
        {
            try
            {
            
                IWorksheet oWorksheet_cd = (IWorksheet)_workbook.Sheets[F_6_CD];
                IWorksheet oWorksheet_CD_Modele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[F_6_CD];



                // 6-cd has no MET, INTER or TI families.
                GererColonnesVariables(_F6, "SAC_MCO", _listeSacMCOBase);
                GererColonnesVariables(_F6, "SAC_SSR", _listeSacSSRBase);
                GererColonnesVariables(_F6, "PRR", _listePRRBase);
                GererColonnesVariables(_F6, "PRR_BALNEO", _listePRRBalneoBase);

                // When the facility takes part in ENC for HAD only, the SAMT family is laid out
                // from an empty list instead of _listeSamtBase.
                if (Etat.Etablissement.EncHAD == true && Etat.Etablissement.EncMCO == false && Etat.Etablissement.EncSSR == false)
                {
                    GererColonnesVariables(_F6, "SAMT", new List<SABase>());
                }
                else
                {
                    GererColonnesVariables(_F6, "SAMT", _listeSamtBase);
                }

                GererColonnesVariables(_F6, "SAMT_SMUR", _listeSamtSMURBase);
                GererColonnesVariables(_F6, "SAMT_SPECIF_MCO", _listeSamtRadioDialyseBase);
                GererColonnesActSpecSSR_ENC(_F6);

                // CDP on 6-cd is handled by GererColonneCDP_F6 instead of GererColonnesSupportHAD,
                // so BCMSS, CS and LDP are not touched on this tab.
                GererColonneCDP_F6(_F6);
                GererMasquageLigneChampStatut(_F6);


            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, " Phase6");
            }
        }
        /// <summary>
        /// Phase 7-Champs
        /// </summary>
        private void Phase7_Champs()
        {
                var oWorksheet_7_Modele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[F_7_CHAMPS];
        }
        /// <summary>
        /// Phase 7-LM
        /// </summary>
        private void Phase7_LM()
        {
            var oWorksheet_7_Modele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[F_7_LM];

            try
            {
                // 7-LM carries the SAC, PRR, SAMT and SSR ENC families and the single HADHORSSAMT
                // column, but no MET, INTER or TI. No row masking is applied to this tab.
                GererColonnesVariables(_F7_LM, "SAC_MCO", _listeSacMCOBase);
                GererColonnesVariables(_F7_LM, "SAC_SSR", _listeSacSSRBase);
                GererColonnesVariables(_F7_LM, "PRR", _listePRRBase);
                GererColonnesVariables(_F7_LM, "PRR_BALNEO", _listePRRBalneoBase);
                GererColonnesVariables(_F7_LM, "SAMT", _listeSamtBase);
                GererColonnesVariables(_F7_LM, "SAMT_SMUR", _listeSamtSMURBase);
                GererColonnesVariables(_F7_LM, "SAMT_SPECIF_MCO", _listeSamtRadioDialyseBase);
                GererColonnesActSpecSSR_ENC(_F7_LM);
                GererColonneHADHORSSAMT_F7_LM(_F7_LM);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase7_LM");
            }
        }
        /// <summary>
        /// Phase Amort
        /// </summary>
        private void Phase_Immo()
        {
            try
            {
                // Immo gets the same ten variable families as 3-SA, plus the HAD support and SSR
                // ENC families. Activity, consultation, REDEV and CRPA columns are not handled
                // here.
                GererColonnesVariables(_F_Immo, "SAC_MCO", _listeSacMCOBase);
                GererColonnesVariables(_F_Immo, "SAC_SSR", _listeSacSSRBase);
                GererColonnesVariables(_F_Immo, "PRR", _listePRRBase);
                GererColonnesVariables(_F_Immo, "PRR_BALNEO", _listePRRBalneoBase);
                GererColonnesVariables(_F_Immo, "MET", _listeMETBase);
                GererColonnesVariables(_F_Immo, "INTER", _listeInterBase);
                GererColonnesVariables(_F_Immo, "TI", _listeInterTransportBase);

                GererColonnesSupportHAD(_F_Immo);
                GererColonnesVariables(_F_Immo, "SAMT", _listeSamtBase);
                GererColonnesVariables(_F_Immo, "SAMT_SMUR", _listeSamtSMURBase);
                GererColonnesVariables(_F_Immo, "SAMT_SPECIF_MCO", _listeSamtRadioDialyseBase);
                GererColonnesActSpecSSR_ENC(_F_Immo);
                GererMasquageLigneChampStatut(_F_Immo);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase_Immo");
            }

        }
        private void Phase_Ctrl()
        {
            try
            {
                // Contrôles only gets the base-class row masking.
                GererMasquageLigneChampStatut(_F_Controles);
                
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Phase_Controles");
            }

        }
        #endregion

        #region Internes
        /// <summary>
        /// Génére les codes SA dans les colonnes variables
        /// </summary>
        private void GererColonnesVariables(FEUILLE feuilleARC, string cleDico, List<SABase> listeSa)
        {
            try
            {
                // Lays out one family of variable columns on a tab. The source is the family's
                // first column in the model workbook's tab of the same name, from the row above
                // the code row to TabLigneFin. UpdateFeuilleTri receives that source with the list
                // and the target span debCol to FinCol. cleDico must be a key of PlageCols for the
                // tab; otherwise the indexer throws and the error is wrapped.
                IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;

                IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];
                IRange oRangeDepart = owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol];

                UpdateFeuilleTri(feuilleARC.Sheet, oRangeDepart, listeSa, feuilleARC.LigneCodeSA - 1, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].FinCol);
            }
            catch (Exception ex)
            {
                string message = "Onglet : " + feuilleARC.Nom;
                // The family key is named in the message only when the list had entries, so an
                // error on an empty family reports just the tab.
                if (listeSa != null && listeSa.Count > 0)
                {
                    message = message + " Type colonne : " + cleDico;
                }
                throw new ArcanhException(ex, message, "GererColonnesVariables");
            }
        }
        private void GererColonnesConsultSoinsExternes(FEUILLE feuilleARC)
        {
            // Shows or hides each CONSULT column on its own. A column stays visible when the code
            // in its code row matches the entered code or the CodeSACorrespNA of an entry of
            // _listeConsult. With NbCol 3, the columns debCol, debCol+1 and debCol+2 are tested.
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "CONSULT";

            for (int i = 0; i < feuilleARC.PlageCols[cleDico].NbCol; i++)
            {
                bool bAfficher = false;

                // The code is read from the target tab before the model column is copied over it,
                // so visibility follows the codes already present in the opened workbook.
                string valeur = feuilleARC.Sheet.Cells[feuilleARC.LigneCodeSA, feuilleARC.PlageCols[cleDico].debCol + i].Text.Trim();
                foreach (SABase saConsult in _listeConsult)
                {
                    if (valeur == saConsult.CodeSASaisi || valeur == saConsult.CodeSACorrespNA)
                    {
                        bAfficher = true;
                        break;
                    }
                }
                // A matched column gets CopieModeleColonne from the model and is unhidden. An
                // unmatched one gets CopieTout over the same rows and is hidden. Both branches
                // cover the rows from the one above the code row down to TabLigneFin.
                if (bAfficher)
                {
                    ClasseurBaseSrv.CopieModeleColonne(
                        owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                        feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }
                else
                {
                    ClasseurBaseSrv.CopieTout(
                       owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                       feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }


            }
        }
        private void GererColonnesActSpecSSR_ENC(FEUILLE feuilleARC)
        {
            // Same show-or-hide rule as the consultation columns, applied to the ACT_SPE_SSR
            // family against the "9366"-prefixed entries kept by InitVariables.
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "ACT_SPE_SSR";

            for (int i = 0; i < feuilleARC.PlageCols[cleDico].NbCol; i++)
            {
                bool bAfficher = false;
                string valeur = feuilleARC.Sheet.Cells[feuilleARC.LigneCodeSA, feuilleARC.PlageCols[cleDico].debCol + i].Text.Trim();
                foreach (SABase saActSpec in _listeActSpecSSR_ENC)
                {
                    if (valeur == saActSpec.CodeSASaisi || valeur == saActSpec.CodeSACorrespNA)
                    {
                        bAfficher = true;
                        break;
                     }
                }
                if (bAfficher)
                {
                    ClasseurBaseSrv.CopieModeleColonne(
                        owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                        feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }
                else
                {
                    ClasseurBaseSrv.CopieTout(
                       owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                       feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                 }


            }
        }
        private void GererColonnesLM(FEUILLE feuilleARC)
        {
            // Same show-or-hide rule, applied to the LM family against the LM reference table read
            // at construction.
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "LM";

            for (int i = 0; i < feuilleARC.PlageCols[cleDico].NbCol; i++)
            {
                bool bAfficher = false;

                string valeur = feuilleARC.Sheet.Cells[feuilleARC.LigneCodeSA, feuilleARC.PlageCols[cleDico].debCol + i].Text.Trim();
                foreach (SABase saLog in _listeLOG)
                {
                    if (valeur == saLog.CodeSASaisi || valeur == saLog.CodeSACorrespNA)
                    {
                        bAfficher = true;
                        break;
                    }
                }
                if (bAfficher)
                {
                    ClasseurBaseSrv.CopieModeleColonne(
                        owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                        feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }
                else
                {
                    ClasseurBaseSrv.CopieTout(
                       owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                       feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }
             


            }
        }
        private void GererColonnesSUBS(FEUILLE feuilleARC)
        {
            // Same show-or-hide rule, applied to the SUBS family against the ActSubs reference
            // table.
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "SUBS";

            for (int i = 0; i < feuilleARC.PlageCols[cleDico].NbCol; i++)
            {
                bool bAfficher = false;

                string valeur = feuilleARC.Sheet.Cells[feuilleARC.LigneCodeSA, feuilleARC.PlageCols[cleDico].debCol + i].Text.Trim();
                foreach (SABase saSubs in _listeActSubs)
                {
                    if (valeur == saSubs.CodeSASaisi || valeur == saSubs.CodeSACorrespNA)
                    {
                        bAfficher = true;
                        break;
                    }
                }
                if (bAfficher)
                {
                    ClasseurBaseSrv.CopieModeleColonne(
                        owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                        feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }
                else
                {
                    ClasseurBaseSrv.CopieTout(
                       owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                       feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }



            }
        }
        private void GererColonnesCRPA(FEUILLE feuilleARC)
        {
            // Shows a CRPA column only when its code equals the entered code of an annex budget
            // and the facility is public. Non-public facilities get every CRPA column hidden.
            // Unlike the other families, CodeSACorrespNA is not compared.
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "CRPA";

            for (int i = 0; i < feuilleARC.PlageCols[cleDico].NbCol; i++)
            {
                bool bAfficher = false;
                foreach (SABase saBudget in _listeBudget)
                {
                    if (feuilleARC.Sheet.Cells[feuilleARC.LigneCodeSA, feuilleARC.PlageCols[cleDico].debCol + i].Text.Trim() == saBudget.CodeSASaisi)
                    {
                        bAfficher = true;
                        break;
                    }
                }
                if (bAfficher && _etab.EtablissementPublic) 
                {
                    ClasseurBaseSrv.CopieModeleColonne(
                        owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                        feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }
                else
                {
                    ClasseurBaseSrv.CopieTout(
                       owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i],
                       feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol + i]);
                    ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol + i, feuilleARC.PlageCols[cleDico].debCol + i);
                }



            }
        }
        private void GererColonneREDEV(FEUILLE feuilleARC)
        {
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "REDEV";

            // The single REDEV column follows the opposite rule to CRPA: it is visible for
            // non-public facilities and hidden for public ones.
            if (!_etab.EtablissementPublic)
            {
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }
            else
            {
                
                ClasseurBaseSrv.CopieTout(
                   owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                   feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }



        }
        private void GererColonneCDP_F6(FEUILLE feuilleARC)
        {
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "CDP";

            // Shows the single CDP column of 6-cd when the facility takes part in ENC for HAD, and
            // hides it otherwise.
            if (_etab.EncHAD == true)
            {
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }
            else
            {

                ClasseurBaseSrv.CopieTout(
                   owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                   feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }



        }


        private void GererColonneHADHORSSAMT_F7_LM(FEUILLE feuilleARC)
        {
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            string cleDico = "HADHORSSAMT";

            // Shows the single HADHORSSAMT column of 7-LM when the facility takes part in ENC for
            // HAD, and hides it otherwise.
            if (_etab.EncHAD == true)
            {
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }
            else
            {

                ClasseurBaseSrv.CopieTout(
                   owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                   feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }



        }
        

        private void GererColonnesSupportHAD(FEUILLE feuilleARC)
        {
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];

            // With EncHAD set, the CDP, BCMSS, CS and LDP families are copied from the model and
            // shown, then the method returns. Otherwise the same four are copied with CopieTout
            // and hidden. Only BCMSS spans debCol to FinCol; the others are handled as a single
            // column.
            if (_etab.EncHAD == true)
            {
                
          
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CDP"].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CDP"].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["CDP"].debCol, feuilleARC.PlageCols["CDP"].debCol);

                // For BCMSS the model source is the family's first column while the target runs
                // from debCol to FinCol, whereas the hide branch copies the full span.
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1,feuilleARC.PlageCols["BCMSS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["BCMSS"].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["BCMSS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["BCMSS"].FinCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["BCMSS"].debCol, feuilleARC.PlageCols["BCMSS"].FinCol);
                
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CS"].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CS"].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["CS"].debCol, feuilleARC.PlageCols["CS"].debCol);
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["LDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["LDP"].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["LDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["LDP"].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["LDP"].debCol, feuilleARC.PlageCols["LDP"].debCol);
                return;

            }

            // Reached only when EncHAD is not true, so the four HAD support families end hidden.
            ClasseurBaseSrv.CopieTout(
                  owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CDP"].debCol],
                  feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CDP"].debCol]);
            ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["CDP"].debCol, feuilleARC.PlageCols["CDP"].debCol);

            ClasseurBaseSrv.CopieTout(
                  owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["BCMSS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["BCMSS"].FinCol],
                  feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["BCMSS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["BCMSS"].FinCol]);
            ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["BCMSS"].debCol, feuilleARC.PlageCols["BCMSS"].FinCol);
            ClasseurBaseSrv.CopieTout(
                  owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CS"].debCol],
                  feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["CS"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["CS"].debCol]);
            ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["CS"].debCol, feuilleARC.PlageCols["CS"].debCol);
            ClasseurBaseSrv.CopieTout(
                  owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["LDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["LDP"].debCol],
                  feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["LDP"].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols["LDP"].debCol]);
            ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["LDP"].debCol, feuilleARC.PlageCols["LDP"].debCol);
        }

        
        private void GererColonnesActiviteChamps(FEUILLE feuilleARC)
        {
            IWorkbook oWorkbookModele = ClasseurBaseSrv.WorkbookModele;
            IWorksheet owsPlageColsvariableSource = (IWorksheet)oWorkbookModele.Sheets[feuilleARC.Nom];


            string cleDico = string.Empty;


            // Toggles the four activity columns from the Sanitaire flags, not the Enc ones. The
            // MCO, HAD, SSR and PSY columns are each shown when their flag is set and hidden
            // otherwise.
            cleDico = "ACTIVITE_MCO";
            if (_etab.SanitaireMCO == true)
            {
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);

            }
            else
            {
                ClasseurBaseSrv.CopieTout(
                       owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                       feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }

            cleDico = "ACTIVITE_HAD";
            if (_etab.SanitaireHAD == true)
            {
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);

            }
            else
            {
                ClasseurBaseSrv.CopieTout(
                        owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                        feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }
            cleDico = "ACTIVITE_SSR";
            if (_etab.SanitaireSSR == true)
            {
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);

            }
            else
            {
                ClasseurBaseSrv.CopieTout(
                       owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                       feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }
            cleDico = "ACTIVITE_PSY";
            if (_etab.SanitairePSY == true)
            {
                ClasseurBaseSrv.CopieModeleColonne(
                    owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                    feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);

            }
            else
            {
                ClasseurBaseSrv.CopieTout(
                      owsPlageColsvariableSource.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol],
                      feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].debCol]);
                ClasseurBaseSrv.MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].debCol, feuilleARC.PlageCols[cleDico].debCol);
            }


        }
        
        #endregion
    }

}
