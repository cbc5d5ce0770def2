using System;
using System.Collections.Generic;
using System.Text;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using SpreadsheetGear;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Service.ImportFichier;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Couche service de l'objet Classeur RTC
    /// </summary>
    public class ClasseurRTCSrv : ClasseurBaseSrv
    {
        /// <summary>
        /// Import and export helper shared by every import path: it writes each tab's entered
        /// values to a text file on export, reads such a file back into a tab, and appends report
        /// tables to the caller's dsControle.
        /// </summary>
        protected ImportFichierClasseurSrv _importSrv = new ImportFichierClasseurSrv();

        // Listes des SAC, DEF_SAMT, ACTSPE, CONSULT
        private QuateviaList<SAC_MCO> _listeSAC_MCO = new SAC_MCOSrv().ObtenirLesSAC();
        /// <summary>
        /// The reference lists are loaded by field initializers each time an instance is created,
        /// including the second instance that ImporterClasseur builds; InitVariables reads them and
        /// edits the specific-activity lists in place.
        /// </summary>
        private QuateviaList<SABase> _listeSAC_SSR = new SAC_SSRSrv().ObtenirLesSAStd();
        private QuateviaList<SABase> _listeSAC_PSY = new SAC_PSYSrv().ObtenirLesSAStd();
        private QuateviaList<SABase> _listeSAMBU_PSY = new SAMBU_PSYSrv().ObtenirLesSAStd();
        private QuateviaList<SABase> _listePRRTous = new SAMTPlateauxSrv().ObtenirLesSAStd();
        /// <summary>
        /// _listeSAMTotale holds every SAMT; the three lists after it start empty and are filled
        /// from it by InitVariables.
        /// </summary>
        private QuateviaList<SAMT> _listeSAMTotale = new SAMT_Srv().ObtenirLesSAMT();
        private QuateviaList<SAMT> _listeSAMT_DEF = new QuateviaList<SAMT>();
        private QuateviaList<SAMT> _listeSAMT_INT = new QuateviaList<SAMT>();
        private QuateviaList<SAMT> _listeSAMT_ST = new QuateviaList<SAMT>();
        /// <summary>
        /// These are plain List objects because InitVariables filters them with RemoveAll and, for
        /// SSR, appends the plateau sections, so their content after InitVariables differs from
        /// what was loaded.
        /// </summary>
        private List<SABase> _listeActSpecSSR = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR).ObtenirLesSA();
        private List<SABase> _listeActSpecPSY = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecPSY).ObtenirLesSA();
        private List<SABase> _listeConsult = new SABAseSrv(SABAseSrv.TypeTableSAListe.ConsultExtMCO).ObtenirLesSA();
        private List<SABase> _listeActSpecMCO = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO).ObtenirLesSA();
        private List<SABase> _listeLOG = new SABAseSrv(SABAseSrv.TypeTableSAListe.LogArrondi).ObtenirLesSA();
        private List<SABase> _listeActSubs = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSubs).ObtenirLesSA();
        private List<SABase> _listeStr = new SABAseSrv(SABAseSrv.TypeTableSAListe.Str).ObtenirLesSA();
        private List<LibelleOfficiel> _listeLOGOfficiel = new SABAseSrv(SABAseSrv.TypeTableSAListe.LogArrondi).ObtenirLibellesSAOfficiel();
        private List<SABase> _listeBudget = new SABAseSrv(SABAseSrv.TypeTableSAListe.Budget).ObtenirLesSA();

        /// <summary>
        /// Derived lists, all null until InitVariables fills them; the Generer_* methods and the
        /// column and row helpers read them, so generation has to follow InitVariables.
        /// </summary>
        private List<SABase> _listeSacMCOBase = null;
        private List<SABase> _listeSacSSRBase = null;
        private List<SABase> _listeSacPSYBase = null;
        private List<SABase> _listeSambuPSYBase = null;
        private List<SABase> _listeSAMT_DEF_Base = null;
        private List<SABase> _listeSAMT_INT_Base = null;
        private List<SABase> _listeSAMT_ST_Base = null;
        private List<SABase> _listeConsultSSR = null;
        private List<SABase> _listeActSpecMCO_SMUR = null;
        private List<SABase> _listeLGGBase = null;

        /// <summary>
        /// LGG settings of the current establishment, loaded by InitVariables. When none are stored
        /// it stays null: _listeLGGBase is then empty, every LGG_PARAM column and row is hidden,
        /// and Generer_CN writes no mode labels in the LGG columns.
        /// </summary>
        private LGG_RTC _lgg_RTC = null;

        /// <summary>
        /// Static, so one value is shared by every instance; it is captured when the class is first
        /// used, GenererClasseur reassigns it, ExporterDonneesSaisies sets it only when null, and
        /// several other methods read Etat.Etablissement directly instead.
        /// </summary>
        private static EtablissementBase _etab = Etat.Etablissement;

        /// <summary>
        /// Tab name to FeuilleRTC layout (table bounds, code row, import code column, named column
        /// and row ranges). A lookup by a tab name that was not registered throws
        /// KeyNotFoundException, which matters for the properties and methods that index it with
        /// the active tab.
        /// </summary>
        public Dictionary<string, FeuilleRTC> FeuillesRTC = new Dictionary<string, FeuilleRTC>();
        /// <summary>
        /// Tab names exactly as they appear in the workbook; InitVariables registers one FeuilleRTC
        /// for each of these twelve constants.
        /// </summary>
        public const string F_IDENT = "Identification";
        public const string F_CRP = "CRP";
        public const string F_CN = "CN";
        public const string F_CN_CPTE = "cpte_CN";
        public const string F_C_IND = "C_ind";
        public const string F_ETPR = "ETPR";
        public const string F_CLE_UO = "cle_UO";
        public const string F_CTRL_SAISIE = "Contrôle saisie RTC";
        public const string F_PRODUITS_SA = "Produits par SA";
        public const string F_ID_URGENCES = "ID_Urgences";
        public const string F_SAU_SMUR = "SAU_SMUR_ATU";
        public const string F_LGG_SAMT = "LGG sur SAMT";

        /// <summary>
        /// TIC workbook opened by ControlerSA_TIC and read again by ImporterTIC, so TIC_CTRL has to
        /// run before TIC_IMPORT on the same instance; ImporterTIC also uses the maps below that
        /// the control step fills.
        /// </summary>
        protected IWorkbook _classeurTIC = null;
        /// <summary>
        /// Code-to-index maps of the CN tab in use: section codes of its code row and account codes
        /// of its import column, built by ControlerSA_TIC.
        /// </summary>
        protected Dictionary<string, int> _listeSA_CN = null;
        protected Dictionary<string, int> _listeCpte_CN = null;
        /// <summary>
        /// Amounts keyed by RTC account code, then by section code; ImporterTIC rebuilds it on
        /// every call before summing the TIC rows into it.
        /// </summary>
        protected Dictionary<string, Dictionary<string, double>> _Montant_CPTE_SA = new Dictionary<string, Dictionary<string, double>>();
        /// <summary>
        /// Normalised section code to the TIC column indexes that hold it, joined by ';'. Example:
        /// TIC sections "ab" in column 12 and "AB;" in column 15 both normalise to "AB", giving the
        /// value "12;15", and AjouterMontantTICParSA adds both columns together.
        /// </summary>
        protected Dictionary<string, string> _lst_SAFORMAT_CN = new Dictionary<string, string>();

        /// <summary>
        /// Reads E8 of the Identification tab and strips the "Version " prefix, so "Version X"
        /// gives "X". Any failure, such as a missing tab or an empty cell, is swallowed and yields
        /// an empty string instead of an exception.
        /// </summary>
        public override string GetVersionClasseurTexte(IWorkbook classeur)
        {
            string version = "";
            try
            {
                version = ((IWorksheet)classeur.Sheets[F_IDENT]).Cells["E8"].Value.ToString().Replace("Version ", "");
            }
            catch
            { }
            return version;
        }
        /// <summary>
        /// Writes the version in the same "Version " form that GetVersionClasseurTexte strips and
        /// records it as the loaded version; no lock is taken here.
        /// </summary>
        public void SetVersionClasseurRTC(string versionMaj)
        {
            ((IWorksheet)_workbook.Sheets[F_IDENT]).Cells["E8"].Value = "Version " + versionMaj;
            _versionClasseurCharge = versionMaj;
        }
        /// <summary>
        /// Returns true when at least one of E15, F15 or G15 on the Identification tab is non-empty
        /// and contains '@'; nothing beyond that character is checked. The lock is taken if needed
        /// and left held on return.
        /// </summary>
        public bool ControlerAdresseEmail()
        {
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                IWorksheet feuille = (IWorksheet)_workbook.Sheets[F_IDENT];
                bool emailOk = false;
                if (!string.IsNullOrEmpty(feuille.Cells["E15"].Text) && feuille.Cells["E15"].Text.Contains("@"))
                {
                    emailOk = true;
                }
                if (!string.IsNullOrEmpty(feuille.Cells["F15"].Text) && feuille.Cells["F15"].Text.Contains("@"))
                {
                    emailOk = true;
                }
                if (!string.IsNullOrEmpty(feuille.Cells["G15"].Text) && feuille.Cells["G15"].Text.Contains("@"))
                {
                    emailOk = true;
                }
                return emailOk;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ControlerAdresseEmail");
            }
        }
        #region Methodes IVisu
        public override bool BoutonImporterActif
        {
            get
            {
                // Import is offered only on tabs whose layout has an import code column
                // (ColCodeImport > 0); an active tab not registered in FeuillesRTC makes the
                // lookup throw.
                return FeuillesRTC[_workbook.ActiveSheet.Name].ColCodeImport > 0;
            }
        }
        public override bool BoutonImporterDGFIPActif
        {
            get
            {
                // DGFIP import is offered only while CRP is the active tab, which is also the tab
                // ImporterDGFIP writes into through the TEXT path.
                return _workbook.ActiveSheet.Name == F_CRP;
            }
        }
        public override bool BoutonSupprimerActif
        {
            get
            {
                // Deletion is offered on every importable tab and also on Identification, even
                // though that tab has no import code column.
                return (FeuillesRTC[_workbook.ActiveSheet.Name].ColCodeImport > 0) || _workbook.ActiveSheet.Name == F_IDENT;
            }
        }
        #endregion Methodes IVisu
        /// <summary>
        /// Rebuilds FeuillesRTC from the current _workbook, which must already be set, and derives
        /// the working section lists. Every sheet is unprotected first and left unprotected, and
        /// the lock is left held.
        /// </summary>
        public void InitVariables()
        {
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                this.ProtegeTout(_workbook, false);
                // A fresh dictionary is needed because InitFeuilleRTC adds with Add, which throws
                // on a key that is already present when InitVariables runs again.
                FeuillesRTC = new Dictionary<string, FeuilleRTC>();
                this.InitFeuilleRTC(F_IDENT);
                this.InitFeuilleRTC(F_CRP);
                this.InitFeuilleRTC(F_CN);
                this.InitFeuilleRTC(F_CN_CPTE);
                this.InitFeuilleRTC(F_C_IND);
                this.InitFeuilleRTC(F_ETPR);
                this.InitFeuilleRTC(F_CLE_UO);
                this.InitFeuilleRTC(F_CTRL_SAISIE);
                this.InitFeuilleRTC(F_PRODUITS_SA);
                this.InitFeuilleRTC(F_ID_URGENCES);
                this.InitFeuilleRTC(F_SAU_SMUR);
                this.InitFeuilleRTC(F_LGG_SAMT);

                // Typed lists are converted to SABase lists because the column and row helpers
                // take List<SABase>.
                _listeSacMCOBase = _listeSAC_MCO.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
                _listeSacSSRBase = _listeSAC_SSR.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
                _listeSacPSYBase = _listeSAC_PSY.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
                _listeSambuPSYBase = _listeSAMBU_PSY.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);

                // Each SAMT goes into exactly one list. The dialysis, radiotherapy and emergency
                // flag comes before the internal or subcontracted mode. The lists are emptied
                // first, as InitVariables runs again on the same instance (import, export).
                _listeSAMT_DEF.Clear();
                _listeSAMT_INT.Clear();
                _listeSAMT_ST.Clear();
                foreach (SAMT sa in _listeSAMTotale)
                {
                    if (sa.EstSAMT_DialsyeRadioTUrgence)
                    {
                        _listeSAMT_DEF.Add(sa);
                    }
                    else if (sa.ModeSAMT == SAMT.EnumModeSAMT.Interne)
                    {
                        _listeSAMT_INT.Add(sa);
                    }
                    else
                    {
                        _listeSAMT_ST.Add(sa);
                    }
                }

                _listeSAMT_DEF_Base = _listeSAMT_DEF.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
                _listeSAMT_INT_Base = _listeSAMT_INT.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);
                _listeSAMT_ST_Base = _listeSAMT_ST.Convertir<SABase>(SABAseSrv.ConvertirEnSABase);

                // SMUR codes (prefix Q02) are moved to their own list. Lines marked "NE PAS ISOLER
                // LES CHARGES" are removed, so these sections get no column of their own. The SMUR
                // list is kept from the first call, after which _listeActSpecMCO holds no Q02 code.
                _listeActSpecMCO_SMUR = _listeActSpecMCO_SMUR ?? _listeActSpecMCO.FindAll(o => o.CodeSASaisi.StartsWith("Q02"));
                _listeActSpecMCO.RemoveAll(o => o.CodeSASaisi.StartsWith("Q02") || o.LibOfficiel.InfoRTC.ToUpper() == "NE PAS ISOLER LES CHARGES");

                // _listeConsultSSR is a filtered copy holding the consultation codes that start
                // with 93472; _listeConsult itself stays whole and still drives the CONSULT_MCO
                // and ACTEXT columns.
                _listeConsultSSR = _listeConsult.FindAll(o => o.CodeSASaisi.StartsWith("93472"));

                this._listeActSpecSSR.RemoveAll(o => this._listePRRTous.Contains(o) || o.LibOfficiel.InfoRTC.ToUpper() == "NE PAS ISOLER LES CHARGES");
                // The plateau sections are appended to the SSR specific activities, so they share
                // the ACTSPE_SSR columns; those appended by an earlier call were removed just above.
                this._listeActSpecSSR.AddRange(this._listePRRTous);

                // Rebuilt from _lgg_RTC on every call. Each of the three settings adds one section
                // when totally integrated, two or three split sections when partly integrated, and
                // nothing otherwise. Example: catering partly integrated, administrative and hotel
                // services totally integrated gives 93130, 93134, 93111 and 93116, four sections.
                _listeLGGBase = new List<SABase>();

                LGG_RTCSrv lgg = new LGG_RTCSrv();
                // The settings are read for Etat.Etablissement, not for the static _etab.
                _lgg_RTC = lgg.ObtenirLGG_RTC(Etat.Etablissement.Id);
                if (_lgg_RTC != null)
                {
                    if (_lgg_RTC.Rest == LGG_RTC.EnumRest.LGG000_T00_Totalementintegree)
                    {
                        SABase sa = new SABase("9313", "", "Restauration");
                        _listeLGGBase.Add(sa);
                    }
                    if (_lgg_RTC.Rest == LGG_RTC.EnumRest.LGG001_T00_Partiellementintegree)
                    {
                        SABase sa1 = new SABase("93130", "", "Restauration hors biberonnerie");
                        _listeLGGBase.Add(sa1);
                        SABase sa2 = new SABase("93134", "", "Biberonnerie");
                        _listeLGGBase.Add(sa2);
                    }
                    if (_lgg_RTC.ServiceAdmin == LGG_RTC.EnumServiceAdmin.LGG000_T00_Totalementintegree)
                    {
                        SABase sa = new SABase("93111", "", "Services adminsitratifs à caractère général");
                        _listeLGGBase.Add(sa);
                    }
                    if (_lgg_RTC.ServiceAdmin == LGG_RTC.EnumServiceAdmin.LGG001_T00_Partiellementintegree)
                    {
                        SABase sa1 = new SABase("931111", "", "Direction générale");
                        _listeLGGBase.Add(sa1);
                        SABase sa2 = new SABase("931112", "", "Finances-comptabilité");
                        _listeLGGBase.Add(sa2);
                        SABase sa3 = new SABase("931113", "", "Gestion économique");
                        _listeLGGBase.Add(sa3);
                    }
                    if (_lgg_RTC.ServiceHospit == LGG_RTC.EnumServiceHospit.LGG000_T00_Totalementintegree)
                    {
                        SABase sa = new SABase("93116", "", "Services hoteliers");
                        _listeLGGBase.Add(sa);
                    }
                    if (_lgg_RTC.ServiceHospit == LGG_RTC.EnumServiceHospit.LGG001_T00_Partiellementintegree)
                    {
                        SABase sa1 = new SABase("931160", "", "Services hoteliers hors garage");
                        _listeLGGBase.Add(sa1);
                        SABase sa2 = new SABase("931166", "", "Garage");
                        _listeLGGBase.Add(sa2);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "InitVariables");
            }
        }
        /// <summary>
        /// Wraps the named tab in a FeuilleRTC and registers it under that name; any error,
        /// including a duplicate key, is rethrown as an ArcanhException tagged InitFeuilleRTC.
        /// </summary>
        private void InitFeuilleRTC(string nomOnglet)
        {
            try
            {
                FeuilleRTC f = new FeuilleRTC((IWorksheet)_workbook.Sheets[nomOnglet]);
                FeuillesRTC.Add(nomOnglet, f);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "InitFeuilleRTC");
            }
        }
        /// <summary>
        /// Méthode de génération du classeur RTC
        /// </summary>
        public override IWorkbook GenererClasseur(RoutineProgression progression)
        {
            // The static establishment is refreshed here because Generer_Ident and GererColonneHAD
            // read _etab during generation.
            _etab = Etat.Etablissement;

            try
            {
                #region Ouvertue du classeur
                // _workbook is replaced by a newly opened current workbook; the lock taken now
                // covers the whole generation and is released in the finally block.
                _workbook = OuvrirClasseurCourant();
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }

                // A version text different from the product version runs the patcher, then the
                // workbook is reopened so the later steps act on the patched file. A failed patch
                // only shows a message, and generation still goes on with the reopened workbook.
                if (GetVersionClasseurTexte(_workbook) != Etat.VersionProduit)
                {
                    PatcheurRTCSrv patcheur = new PatcheurRTCSrv();
                    if (!patcheur.PatcherClasseur(_etab))
                    {
                        MessageEnc.MessageInfo("Mise a jour du classeur", "Une erreur est survenue durant la mise à jour du classeur. Merci de relancer sa génération. Si le problème persiste, veuillez contacter l'QUATEVIA");
                    }
                    _workbook = OuvrirClasseurCourant();
                    _versionClasseurCharge = Etat.VersionProduit;
                }
                

                // Sheets are unprotected before any cell is written; protection is put back near
                // the end of generation.
                ProtegeTout(_workbook, false);

                // InitVariables has to follow the reopen because the FeuilleRTC objects wrap
                // worksheets of the current _workbook object, and those from an earlier workbook
                // would point at the old sheets.
                InitVariables();
                #endregion Ouvertue du classeur

                // The tabs Evolutions, fichRTC and param are deleted when present; a missing one
                // is skipped.
                if (_workbook.Worksheets["Evolutions"] != null)
                {
                    _workbook.Worksheets["Evolutions"].Delete();
                }
                if (_workbook.Worksheets["fichRTC"] != null)
                {
                    _workbook.Worksheets["fichRTC"].Delete();
                }
                if (_workbook.Worksheets["param"] != null)
                {
                    _workbook.Worksheets["param"].Delete();
                }

                #region Génération
                // Identification comes first; both CN variants are then laid out, although only
                // one of them is shown afterwards.
                this.Generer_Ident();

                this.Generer_CN(F_CN);
                this.Generer_CN(F_CN_CPTE);

                // CN_CPTE is shown when amounts are by account and CN otherwise, a null option
                // included. The hidden tab's entry area is cleared, so only the shown tab keeps
                // entered amounts.
                string feuilleVisible = F_CN;
                string feuilleMasquee = F_CN_CPTE;
                if (Etat.Etablissement.MontantParCpte == true)
                {
                    feuilleVisible = F_CN_CPTE;
                    feuilleMasquee = F_CN;
                }
                _workbook.Worksheets[feuilleVisible].Visible = SheetVisibility.Visible;
                _workbook.Worksheets[feuilleMasquee].Visible = SheetVisibility.Hidden;
                SupprimerDonneesSaisisables(_workbook.Worksheets[feuilleMasquee].Range[FeuillesRTC[feuilleMasquee].TabLigneDeb, FeuillesRTC[feuilleMasquee].TabColDeb, FeuillesRTC[feuilleMasquee].TabLigneFin, FeuillesRTC[feuilleMasquee].TabColFin]);

                this.Generer_C_Ind();

                this.Generer_ETPR();

                this.Generer_Cle_UO();

                this.Generer_ProduitParSA();

                this.Generer_LGGSurSAMT();

                // The control tab is not laid out from lists; only its OPTION_CPTE rows are shown
                // or hidden according to the by-account option.
                this.GererMasquageLigneOptionParCompte(FeuillesRTC[F_CTRL_SAISIE]);

                PositionneAuto((IWorksheet)_workbook.Sheets[F_IDENT], 7, 0);

                // The loaded version is read back from E8 after generation, so it reflects any
                // patch applied above.
                _versionClasseurCharge = GetVersionClasseurTexte(_workbook);
                this.ProtegeTout(_workbook, true);
                #endregion Génération

                #region Contenu corrompu ?
                // Repair of a workbook flagged as corrupt: the backup chosen is the last Sauve_*
                // folder in the order Directory.GetDirectories returns them, and its flat files
                // are imported tab by tab into the workbook just generated. The success message is
                // shown only when a progression callback was passed.
                if (_classeurCorrompu)
                {
                    if (Directory.Exists(Etat.CheminSauvegarde))
                    {
                        string[] listeFilePath = Directory.GetDirectories(Etat.CheminSauvegarde, "Sauve_*", SearchOption.TopDirectoryOnly);
                        if (listeFilePath.Length > 0)
                        {
                            dsControle dsRapport = new dsControle();
                            // The import report goes to a local dsControle that is dropped after
                            // this call, so repair errors are not shown.
                            ImportToutFicherPlat(listeFilePath[listeFilePath.Length - 1], ref dsRapport);
                            _classeurCorrompu = false;

                            if (progression != null)
                                MessageEnc.MessageError("Fichier Arcanh corrompu - Réparation automatique", "la réparation automatique a été réalisée avec succès.\nCliquer sur Enregistrer afin de valider la réparation.");
                        }
                    }
                    // When no backup folder was found, or the backup root does not exist, the flag
                    // is still set: an error message is shown and the corrupt copy, named from the
                    // workbook path with _corrupt.xlsx appended, is opened with the default
                    // handler for that file type.
                    if (_classeurCorrompu)
                    {
                        MessageEnc.MessageError("Fichier Arcanh corrompu - Réparation annulé", "Malheureusement aucune sauvegarde n'a été trouvée pour effectuer la réparation automatique.\nLe fichier corrompu va être ouvert avec Excel ce qui va vous permettre de le réparer manuellement.\nIl vous sera alors possible d'effectuer un import Excel afin de récupérer vos dernières saisies");
                        System.Diagnostics.Process.Start(Etat.CheminClasseur + "_corrupt.xlsx");
                    }
                }
                #endregion Contenu corrompu ?
            }
            catch (ArcanhException ex)
            {
                // ArcanhException is rethrown as it is and other exceptions are wrapped with the
                // method name; the finally block releases the lock in both cases.
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GenererClasseur");
            }
            finally
            {
                if (_workbook != null && _workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }
            return _workbook;
        }
        /// <summary>
        /// Méthode de controle avant enregistrement
        /// </summary>
        public override bool ControleDonneesAvantEnregistrement()
        {
            // Checks the entry table of each registered tab that has one (TabColFin > 0), in
            // workbook order. Once a tab fails, ctrlDonneesOK stays false and the remaining tabs
            // are not checked. The current time is then written into E9 of Identification as
            // day-month-year hours:minutes, whatever the outcome, and protection is restored.
            bool ctrlDonneesOK = true;
            DateTime dtMAJ = DateTime.MinValue;
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                this.ProtegeTout(_workbook, false);

                foreach (IWorksheet feuille in _workbook.Sheets)
                {
                    if (ctrlDonneesOK && FeuillesRTC.ContainsKey(feuille.Name))
                    {
                        FeuilleRTC feuilleARC = FeuillesRTC[feuille.Name];
                        if (feuilleARC.TabColFin > 0)
                        {
                            ctrlDonneesOK = this.ControlerDonneesSaisisables(feuilleARC, feuille.Range[feuilleARC.TabLigneDeb, feuilleARC.TabColDeb, feuilleARC.TabLigneFin, feuilleARC.TabColFin]);
                        }
                    }
                }
                dtMAJ = DateTime.Now;
                ((IWorksheet)_workbook.Sheets[F_IDENT]).Cells["E9"].Formula = dtMAJ.ToString("dd-MM-yyyy HH:mm");

                this.ProtegeTout(_workbook, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }

            

            return ctrlDonneesOK;
        }
        /// <summary>
        /// Me méthode de traitements post enregistrement.
        /// </summary>
        public override bool TraitementsApresEnregistrement()
        {
            // Always returns true; nothing is done after saving.
            return true;
        }
        /// <summary>
        /// Méthode de suppression des données de l'onglet courant
        /// </summary>
        public override bool SupprimerDonneesFeuille()
        {
            // Clears the entry table of the active tab, which has to be registered in FeuillesRTC.
            // The lock is released only when this call took it, so a caller that already held it
            // keeps it. The result is always true; failures surface as an ArcanhException.
            bool suppression = true;
            bool estVerouille = false;
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                    estVerouille = true;
                }
                IWorksheet sheet = (IWorksheet)_workbook.ActiveSheet;
                FeuilleRTC feuilleARC = FeuillesRTC[sheet.Name];
                this.SupprimerDonneesSaisisables(sheet.Range[feuilleARC.TabLigneDeb, feuilleARC.TabColDeb, feuilleARC.TabLigneFin, feuilleARC.TabColFin]);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerDonneesFeuille");
            }
            finally
            {
                if (estVerouille && _workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }

            return suppression;
        }
        /// <summary>
        /// Méthode d'export des données saisies
        /// </summary>
        public override void ExporterDonneesSaisies(string repExport)
        {
            // Writes one file per registered tab that has an import code column, keyed by that
            // tab's row codes and column codes; hidden tabs are exported too. When no workbook is
            // loaded yet, the current one is opened and InitVariables runs first, and the export
            // folder is created when missing.
            try
            {
                if (_etab == null)
                {
                    _etab = Etat.Etablissement;
                }
                if (_workbook == null)
                {
                    _workbook = OuvrirClasseurCourant();
                    this.InitVariables();
                }
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }

                if (!Directory.Exists(repExport))
                {
                    Directory.CreateDirectory(repExport);
                }
                Dictionary<string, int> colonnes;
                Dictionary<string, int> lignes = new Dictionary<string, int>();

                foreach (IWorksheet feuille in _workbook.Sheets)
                {
                    if (FeuillesRTC.ContainsKey(feuille.Name))
                    {

                        FeuilleRTC feuilleARC = FeuillesRTC[feuille.Name];
                        if (feuilleARC.ColCodeImport > 0)
                        {
                            lignes = ClasseurBaseSrv.RepertorierLignes(feuille, FeuillesRTC[feuille.Name].ColCodeImport, FeuillesRTC[feuille.Name].TabLigneDeb, FeuillesRTC[feuille.Name].TabLigneFin, null, false);
                            colonnes = ClasseurBaseSrv.RepertorierColonnes(feuille, FeuillesRTC[feuille.Name].LigneCodeSA, FeuillesRTC[feuille.Name].TabColDeb, FeuillesRTC[feuille.Name].TabColFin, null);
                            _importSrv.ExporterSaisiesFichier(feuilleARC.Sheet, repExport, TYPE_FIC.RTC, lignes, colonnes);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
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
        /// Writes the finess and name in E5 and E6, a status label in E7 for the four statuses
        /// handled (any other status leaves E7 as it is), and OUI or NON in E20 for the by-account
        /// option, where null leaves E20 unchanged; the tab's OPTION_CPTE rows are then shown or
        /// hidden.
        /// </summary>
        private void Generer_Ident()
        {
            try
            {
                IWorksheet feuille = (IWorksheet)_workbook.Sheets[F_IDENT];

                feuille.Cells["E5"].Value = Etat.Etablissement.Finess;
                feuille.Cells["E6"].Value = Etat.Etablissement.RaisonSociale;

                string cell = "E7";

                if (_etab.StatutEtab == EtablissementBase.EnumStatutEtab.PSPH)
                {
                    feuille.Cells[cell].Value = "Privé non lucratif ex-DG / DAF";
                }
                else if (_etab.StatutEtab == EtablissementBase.EnumStatutEtab.APHP_APHM__PSPH)
                {
                    feuille.Cells[cell].Value = "Public ex-DG / DAF";
                }
                else if (_etab.StatutEtab == EtablissementBase.EnumStatutEtab.POSPL)
                {
                    feuille.Cells[cell].Value = "Privé lucratif ex-OQN / OQN";
                }
                else if (_etab.StatutEtab == EtablissementBase.EnumStatutEtab.POSPNL)
                {
                    feuille.Cells[cell].Value = "Privé non lucratif ex-OQN / OQN";
                }
                if (Etat.Etablissement.MontantParCpte == true)
                {
                    feuille.Cells["E20"].Value = "OUI";
                }
                else if (Etat.Etablissement.MontantParCpte == false)
                {
                    feuille.Cells["E20"].Value = "NON";
                }
                GererMasquageLigneOptionParCompte(FeuillesRTC[F_IDENT]);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Generer_Ident");
            }
        }
        /// <summary>
        /// Lays out one CN variant: LGG columns first, then each column group from its section
        /// list. Row indexes 5 to 9 (zero-based) receive the label, root, suffix, hospitalisation
        /// type and SAMT mode for the groups that get info rows.
        /// </summary>
        private void Generer_CN(string nomOnglet)
        {
            try
            {
                IWorksheet feuille = (IWorksheet)_workbook.Sheets[nomOnglet];
                FeuilleRTC feuilleARC = FeuillesRTC[nomOnglet];

                Dictionary<string, int> dicoLigneInfo = new Dictionary<string, int>();
                dicoLigneInfo.Add("LibelleOfficiel", 5);
                dicoLigneInfo.Add("RacineSA", 6);
                dicoLigneInfo.Add("SuffixeSA", 7);
                dicoLigneInfo.Add("TypeHospit", 8);
                dicoLigneInfo.Add("ModeSAMT", 9);

                IRange c;
                c = feuille.Cells[0, 0];
                // LIG_FIN_PARAM is searched from A1 by rows as whole formula text. When found,
                // GererColonnesLGG_PARAM also writes "1" or "0" in that row under each LGG_PARAM
                // column to mark whether it is used; otherwise no flag is written.
                c = feuille.Cells.Find("LIG_FIN_PARAM", c, FindLookIn.Formulas, LookAt.Whole, SearchOrder.ByRows, SearchDirection.Next, true);
                if (c != null)
                {
                    this.GererColonnesLGG_PARAM(feuilleARC, c.Row);
                }
                else
                {
                    this.GererColonnesLGG_PARAM(feuilleARC);
                }
                // Mode labels of the LGG columns: the first one takes the TypeBlanc mode; the
                // catering mode goes one column further when catering is totally integrated and
                // two columns further otherwise. Example: with LGG starting at column 20, the
                // label lands in 21 or 22. Modes other than the two sub-contracted ones read
                // "Totalement internalisée".
                if (_lgg_RTC != null)
                {
                    int colLGG = feuilleARC.PlageCols["LGG"].Debut;
                    string blanc = "Totalement internalisée";
                    if (_lgg_RTC.TypeBlanc == LGG_RTC.EnumTypeBlanc.Totalementsousttraitee)
                    {
                        blanc = "Totalement sous-traitée";
                    }
                    else if (_lgg_RTC.TypeBlanc == LGG_RTC.EnumTypeBlanc.Partiellementsousttraitee)
                    {
                        blanc = "Partiellement sous-traitée";
                    }
                    feuille.Cells[dicoLigneInfo["ModeSAMT"], colLGG].Value = blanc;
                    string resdom = "Totalement internalisée";
                    if (_lgg_RTC.TypeRest == LGG_RTC.EnumTypeRest.Totalementsousttraitee)
                    {
                        resdom = "Totalement sous-traitée";
                    }
                    else if (_lgg_RTC.TypeRest == LGG_RTC.EnumTypeRest.Partiellementsousttraitee)
                    {
                        resdom = "Partiellement sous-traitée";
                    }
                    if (_lgg_RTC.Rest == LGG_RTC.EnumRest.LGG000_T00_Totalementintegree)
                    {
                        feuille.Cells[dicoLigneInfo["ModeSAMT"], colLGG + 1].Value = resdom;
                    }
                    else
                    {
                        feuille.Cells[dicoLigneInfo["ModeSAMT"], colLGG + 2].Value = resdom;
                    }

                }
                // Each group's info rows are written right after its columns, from the same list,
                // so the columns and the info rows follow one section order.
                this.GererColonnesVariables(feuilleARC, "SAMT_INT", _listeSAMT_INT_Base);
                this.GererLigneInfoSA(feuilleARC, "SAMT_INT", _listeSAMT_INT_Base, dicoLigneInfo);

                this.GererColonnesVariables(feuilleARC, "SAMT_ST", _listeSAMT_ST_Base);
                this.GererLigneInfoSA(feuilleARC, "SAMT_ST", _listeSAMT_ST_Base, dicoLigneInfo);

                this.GererColonnesVariables(feuilleARC, "SAC_MCO", _listeSacMCOBase);
                this.GererLigneInfoSA(feuilleARC, "SAC_MCO", _listeSacMCOBase, dicoLigneInfo);

                this.GererColonnesVariables(feuilleARC, "DEF_SAMT", _listeSAMT_DEF_Base);
                this.GererLigneInfoSA(feuilleARC, "DEF_SAMT", _listeSAMT_DEF_Base, dicoLigneInfo);


                // CONSULT_MCO and ACTEXT are fixed-code groups filtered by the whole consultation
                // list; the HAD column depends only on the establishment's HAD flag.
                this.GererColonnesCodesFixes(feuilleARC, "CONSULT_MCO", _listeConsult);
                this.GererColonnesCodesFixes(feuilleARC, "ACTEXT", _listeConsult);
                this.GererColonneHAD(feuilleARC);

                this.GererColonnesVariables(feuilleARC, "SAC_SSR", _listeSacSSRBase);
                this.GererLigneInfoSA(feuilleARC, "SAC_SSR", _listeSacSSRBase, dicoLigneInfo);
                this.GererColonnesVariables(feuilleARC, "CONSULT_SSR", _listeConsultSSR);

                this.GererColonnesVariables(feuilleARC, "SAC_PSY", _listeSacPSYBase);
                this.GererLigneInfoSA(feuilleARC, "SAC_PSY", _listeSacPSYBase, dicoLigneInfo);
                this.GererColonnesVariables(feuilleARC, "CONSULT_PSY", _listeSambuPSYBase);
                this.GererLigneInfoSA(feuilleARC, "CONSULT_PSY", _listeSambuPSYBase, dicoLigneInfo);


                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO", _listeActSpecMCO);
                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO_SMUR", _listeActSpecMCO_SMUR);
                this.GererColonnesVariables(feuilleARC, "ACTSPE_SSR", _listeActSpecSSR);
                this.GererColonnesVariables(feuilleARC, "ACTSPE_PSY", _listeActSpecPSY);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Generer_CN");
            }
        }
        /// <summary>
        /// Section k of the list is written into column Debut + k of the group, so the third
        /// section lands in Debut + 2. SAMT entries also get type and mode, SAC_MCO entries the
        /// hospitalisation type. GetType() is compared exactly, so a subclass of either type gets
        /// only label, root and suffix.
        /// </summary>
        private void GererLigneInfoSA(FeuilleRTC feuilleRTC, string cleDico, List<SABase> listeSa, Dictionary<string, int> dicoLigneInfo)
        {
            try
            {
                int colonne = feuilleRTC.PlageCols[cleDico].Debut;
                IWorksheet feuille = (IWorksheet)_workbook.Sheets[feuilleRTC.Nom];
                foreach (SABase sa in listeSa)
                {
                    feuille.Cells[dicoLigneInfo["LibelleOfficiel"], colonne].Value = sa.LibelleLong;
                    feuille.Cells[dicoLigneInfo["RacineSA"], colonne].Value = sa.RacineSA;
                    feuille.Cells[dicoLigneInfo["SuffixeSA"], colonne].Value = sa.SuffixeSaisi;
                    if (sa.GetType() == typeof(SAMT))
                    {
                        feuille.Cells[dicoLigneInfo["TypeHospit"], colonne].Value = ((SAMT)sa).TypeSAMT_Affichage;
                        feuille.Cells[dicoLigneInfo["ModeSAMT"], colonne].Value = ((SAMT)sa).ModeSAMT_Affichage;
                    }
                    else if (sa.GetType() == typeof(SAC_MCO))
                    {
                        feuille.Cells[dicoLigneInfo["TypeHospit"], colonne].Value = ((SAC_MCO)sa).TypeHospitLibelle;
                    }
                    colonne++;
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererLigneInfoSA");
            }
        }
        /// <summary>
        /// C_ind is laid out by rows: LGG rows are shown or hidden from _listeLGGBase, then the
        /// SAMT internal and sub-contracted row ranges are updated from their lists starting one
        /// column right of the type column. The UO nature of each SAMT is written three columns
        /// right of the type column, one row per section from the range's first row.
        /// </summary>
        private void Generer_C_Ind()
        {
            try
            {
                IWorksheet feuille = (IWorksheet)_workbook.Sheets[F_C_IND];
                FeuilleRTC feuilleARC = FeuillesRTC[F_C_IND];

                this.GererLignesCodesFixes(feuilleARC, "LGG_PARAM",_listeLGGBase);

                this.UpdateFeuilleEnLigne(feuilleARC.Sheet, _listeSAMT_INT_Base, feuilleARC.PlageLignes["SAMT_INT"].Debut, feuilleARC.PlageLignes["SAMT_INT"].Fin, feuilleARC.ColTypeSA + 1, feuilleARC.TabColFin);
                int ligne = feuilleARC.PlageLignes["SAMT_INT"].Debut;
                int colonne = feuilleARC.ColTypeSA + 3;
                foreach (SAMT sa in _listeSAMT_INT_Base)
                {
                    feuille.Cells[ligne, colonne].Value = sa.NatureUO;
                    ligne++;
                }

                this.UpdateFeuilleEnLigne(feuilleARC.Sheet, _listeSAMT_ST_Base, feuilleARC.PlageLignes["SAMT_ST"].Debut, feuilleARC.PlageLignes["SAMT_ST"].Fin, feuilleARC.ColTypeSA + 1, feuilleARC.TabColFin);
                ligne = feuilleARC.PlageLignes["SAMT_ST"].Debut;
                foreach (SAMT sa in _listeSAMT_ST_Base)
                {
                    feuille.Cells[ligne, colonne].Value = sa.NatureUO;
                    ligne++;
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Generer_C_Ind");
            }
        }
        /// <summary>
        /// Same column groups as the CN tabs, without info rows, mode labels or an LGG flag row.
        /// </summary>
        private void Generer_ETPR()
        {
            try
            {
                FeuilleRTC feuilleARC = FeuillesRTC[F_ETPR];

                this.GererColonnesLGG_PARAM(feuilleARC);
                this.GererColonnesVariables(feuilleARC, "SAMT_INT", _listeSAMT_INT_Base);
                this.GererColonnesVariables(feuilleARC, "SAMT_ST", _listeSAMT_ST_Base);
                this.GererColonnesVariables(feuilleARC, "SAC_MCO", _listeSacMCOBase);
                this.GererColonnesVariables(feuilleARC, "DEF_SAMT", _listeSAMT_DEF_Base);

                this.GererColonnesCodesFixes(feuilleARC, "CONSULT_MCO", _listeConsult);
                this.GererColonnesCodesFixes(feuilleARC, "ACTEXT", _listeConsult);
                this.GererColonneHAD(feuilleARC);

                this.GererColonnesVariables(feuilleARC, "SAC_SSR", _listeSacSSRBase);
                this.GererColonnesVariables(feuilleARC, "CONSULT_SSR", _listeConsultSSR);

                this.GererColonnesVariables(feuilleARC, "SAC_PSY", _listeSacPSYBase);
                this.GererColonnesVariables(feuilleARC, "CONSULT_PSY", _listeSambuPSYBase);

                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO", _listeActSpecMCO);
                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO_SMUR", _listeActSpecMCO_SMUR);
                this.GererColonnesVariables(feuilleARC, "ACTSPE_SSR", _listeActSpecSSR);
                this.GererColonnesVariables(feuilleARC, "ACTSPE_PSY", _listeActSpecPSY);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Generer_ETPR");
            }
        }
        /// <summary>
        /// Row index 7 holds each column's UO nature. SAMT groups take it from the typed lists
        /// _listeSAMT_INT, _ST and _DEF, while their columns are laid out from the converted
        /// copies. Specific-activity MCO and SMUR take NatureUoRTC from the official label, SSR
        /// gets none, and SAMT row ranges are updated at the end as in C_ind.
        /// </summary>
        private void Generer_Cle_UO()
        {
            try
            {
                IWorksheet feuille = (IWorksheet)_workbook.Sheets[F_CLE_UO];
                FeuilleRTC feuilleARC = FeuillesRTC[F_CLE_UO];

                int ligneNatureUO = 7;

                this.GererColonnesVariables(feuilleARC, "SAMT_INT", _listeSAMT_INT_Base);
                int colonne = feuilleARC.PlageCols["SAMT_INT"].Debut;
                foreach (SAMT sa in _listeSAMT_INT)
                {
                    feuille.Cells[ligneNatureUO, colonne].Value = sa.NatureUO;
                    colonne++;
                }

                this.GererColonnesVariables(feuilleARC, "SAMT_ST", _listeSAMT_ST_Base);
                colonne = feuilleARC.PlageCols["SAMT_ST"].Debut;
                foreach (SAMT sa in _listeSAMT_ST)
                {
                    feuille.Cells[ligneNatureUO, colonne].Value = sa.NatureUO;
                    colonne++;
                }

                this.GererColonnesVariables(feuilleARC, "SAC_MCO", _listeSacMCOBase);

                this.GererColonnesVariables(feuilleARC, "DEF_SAMT", _listeSAMT_DEF_Base);
                colonne = feuilleARC.PlageCols["DEF_SAMT"].Debut;
                foreach (SAMT sa in _listeSAMT_DEF)
                {
                    feuille.Cells[ligneNatureUO, colonne].Value = sa.NatureUO;
                    colonne++;
                }

                this.GererColonnesCodesFixes(feuilleARC, "CONSULT_MCO", _listeConsult);
                this.GererColonnesCodesFixes(feuilleARC, "ACTEXT", _listeConsult);
                this.GererColonneHAD(feuilleARC);

                this.GererColonnesVariables(feuilleARC, "SAC_SSR", _listeSacSSRBase);
                this.GererColonnesVariables(feuilleARC, "CONSULT_SSR", _listeConsultSSR);

                this.GererColonnesVariables(feuilleARC, "SAC_PSY", _listeSacPSYBase);
                this.GererColonnesVariables(feuilleARC, "CONSULT_PSY", _listeSambuPSYBase);

                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO", _listeActSpecMCO);
                colonne = feuilleARC.PlageCols["ACTSPE_MCO"].Debut;
                foreach (SABase sa in _listeActSpecMCO)
                {
                    feuille.Cells[ligneNatureUO, colonne].Value = sa.LibOfficiel.NatureUoRTC;
                    colonne++;
                }

                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO_SMUR", _listeActSpecMCO_SMUR);
                colonne = feuilleARC.PlageCols["ACTSPE_MCO_SMUR"].Debut;
                foreach (SABase sa in _listeActSpecMCO_SMUR)
                {
                    feuille.Cells[ligneNatureUO, colonne].Value = sa.LibOfficiel.NatureUoRTC;
                    colonne++;
                }
                this.GererColonnesVariables(feuilleARC, "ACTSPE_SSR", _listeActSpecSSR);

                this.GererColonnesVariables(feuilleARC, "ACTSPE_PSY", _listeActSpecPSY);
                colonne = feuilleARC.PlageCols["ACTSPE_PSY"].Debut;
                foreach (SABase sa in _listeActSpecPSY)
                {
                    // For PSY only empty cells are filled, so a nature already present in the cell
                    // after layout is kept.
                    if (feuille.Cells[ligneNatureUO, colonne].Text == "")
                        feuille.Cells[ligneNatureUO, colonne].Value = sa.LibOfficiel.NatureUoRTC;
                    colonne++;
                }

                this.UpdateFeuilleEnLigne(feuilleARC.Sheet, _listeSAMT_INT_Base, feuilleARC.PlageLignes["SAMT_INT"].Debut, feuilleARC.PlageLignes["SAMT_INT"].Fin, feuilleARC.ColTypeSA + 1, feuilleARC.TabColFin);
                this.UpdateFeuilleEnLigne(feuilleARC.Sheet, _listeSAMT_ST_Base, feuilleARC.PlageLignes["SAMT_ST"].Debut, feuilleARC.PlageLignes["SAMT_ST"].Fin, feuilleARC.ColTypeSA + 1, feuilleARC.TabColFin);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Generer_Cle_UO");
            }
        }
        private void Generer_ProduitParSA()
        {
            try
            {
                FeuilleRTC feuilleARC = FeuillesRTC[F_PRODUITS_SA];

                // Only the specific-activity MCO and SMUR groups and the two SAMT groups are laid
                // out on the products tab.
                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO", _listeActSpecMCO);
                this.GererColonnesVariables(feuilleARC, "ACTSPE_MCO_SMUR", _listeActSpecMCO_SMUR);
                this.GererColonnesVariables(feuilleARC, "SAMT_INT", _listeSAMT_INT_Base);
                this.GererColonnesVariables(feuilleARC, "SAMT_ST", _listeSAMT_ST_Base);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Generer_ProduitParSA");
            }
        }
        private void Generer_LGGSurSAMT()
        {
            try
            {
                FeuilleRTC feuilleARC = FeuillesRTC[F_LGG_SAMT];

                // Columns follow the internal and sub-contracted SAMT lists and rows follow the
                // LGG sections, using the same row logic as C_ind.
                this.GererColonnesVariables(feuilleARC, "SAMT_INT", _listeSAMT_INT_Base);
                this.GererColonnesVariables(feuilleARC, "SAMT_ST", _listeSAMT_ST_Base);
                this.GererLignesCodesFixes(feuilleARC, "LGG_PARAM", _listeLGGBase);

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Generer_LGGSurSAMT");
            }
        }
        /// <summary>
        /// Hides each row of every registered tab whose column A text contains CACHER_EXPORT in any
        /// letter case, scanning from row index 5 to 24 rows past the table end; with TabLigneFin
        /// 100 that is rows 5 to 124. Rows are only hidden here, never shown, and the lock is left
        /// held.
        /// </summary>
        public void GererMasquageLigneAvantExport()
        {
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }

                foreach (IWorksheet feuille in _workbook.Sheets)
                {
                    if (FeuillesRTC.ContainsKey(feuille.Name))
                    {
                        FeuilleRTC feuilleARC = FeuillesRTC[feuille.Name];
                        for (int i = 5; i < (feuilleARC.TabLigneFin + 25); i++)
                        {
                            if (feuilleARC.Sheet.Cells[i, 0].Text.ToUpper().Contains("CACHER_EXPORT"))
                            {
                                MasquerLignes(feuilleARC.Sheet, i, i);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererMasquageAvantExport");
            }
        }
        /// <summary>
        /// For each row whose column A marker contains OPTION_LM, in the same scan range as the
        /// export masking, a hidden row whose marker does not contain MASQUER is restored from the
        /// template row with CopieModeleLigne and shown again.
        /// </summary>
        protected void GererMasquageLigneOptionLM(FeuilleRTC feuilleARC)
        {
            try
            {
                IWorksheet feuilleModele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[feuilleARC.Nom];
                for (int i = 5; i < (feuilleARC.TabLigneFin + 25); i++)
                {
                    if (feuilleARC.Sheet.Cells[i, 0].Text.ToUpper().Contains("OPTION_LM"))
                    {
                        int ligneDeb = i;
                        int ligneFin = i;
                        bool cacher = false;
                        if (cacher)
                        {
                            if (!feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin].EntireRow.Hidden
                                || feuilleARC.Sheet.Range[i, 0].Text.ToUpper().Contains("MASQUER"))
                            {
                                CopieTout(feuilleModele.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin], feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin]);
                                MasquerLignes(feuilleARC.Sheet, ligneDeb, ligneFin);
                            }
                        }
                        else
                        {
                            if (feuilleARC.Sheet.Range[i, 0, ligneFin, feuilleARC.TabColFin].EntireRow.Hidden
                                && !feuilleARC.Sheet.Range[i, 0].Text.ToUpper().Contains("MASQUER"))
                            {
                                CopieModeleLigne(feuilleModele.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin], feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin]);
                                DemasquerLignes(feuilleARC.Sheet, ligneDeb, ligneFin);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererMasquageLigneOptionLM");
            }
        }
        /// <summary>
        /// Scans column A from row index 5 to 49 rows past the table end. OPTION_CPTE_OUI rows are
        /// hidden when the by-account option is false, OPTION_CPTE_NON rows when it is not false;
        /// with a null option OUI rows are shown and NON rows hidden. A marker with neither suffix
        /// is always taken as a row to show.
        /// </summary>
        protected void GererMasquageLigneOptionParCompte(FeuilleRTC feuilleARC)
        {
            try
            {
                IWorksheet feuilleModele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[feuilleARC.Nom];
                for (int i = 5; i < (feuilleARC.TabLigneFin + 50); i++)
                {
                    if (feuilleARC.Sheet.Cells[i, 0].Text.ToUpper().Contains("OPTION_CPTE"))
                    {
                        bool cacher = false;
                        if (feuilleARC.Sheet.Cells[i, 0].Text.ToUpper().Contains("OPTION_CPTE_OUI"))
                        {
                            if (Etat.Etablissement.MontantParCpte == false)
                            {
                                cacher = true;
                            }
                            else
                            {
                                cacher = false;
                            }
                        }
                        else if (feuilleARC.Sheet.Cells[i, 0].Text.ToUpper().Contains("OPTION_CPTE_NON"))
                        {
                            if (Etat.Etablissement.MontantParCpte == false)
                            {
                                cacher = false;
                            }
                            else
                            {
                                cacher = true;
                            }
                        }
                        int ligneDeb = i;
                        int ligneFin = i;

                        // Each marked row is handled alone. Hiding first copies the template row
                        // with CopieTout, and is redone on a row already hidden only when its
                        // marker contains MASQUER. Showing copies the template row with
                        // CopieModeleLigne, and only for a hidden row not marked MASQUER.
                        if (cacher)
                        {
                            if (!feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin].EntireRow.Hidden
                                || feuilleARC.Sheet.Range[i, 0].Text.ToUpper().Contains("MASQUER"))
                            {
                                CopieTout(feuilleModele.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin], feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin]);
                                MasquerLignes(feuilleARC.Sheet, ligneDeb, ligneFin);
                            }
                        }
                        else
                        {
                            if (feuilleARC.Sheet.Range[i, 0, ligneFin, feuilleARC.TabColFin].EntireRow.Hidden
                                && !feuilleARC.Sheet.Range[i, 0].Text.ToUpper().Contains("MASQUER"))
                            {
                                CopieModeleLigne(feuilleModele.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin], feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, ligneFin, feuilleARC.TabColFin]);
                                DemasquerLignes(feuilleARC.Sheet, ligneDeb, ligneFin);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererMasquageLigneOptionParCompte");
            }
        }
        /// <summary>
        /// Walks the group's row range; a row belongs to the group when its type cell reads
        /// cleDico, rows of other types being left untouched. A matching row is shown and restored
        /// from the template when its code, one column right of the type, equals a section's
        /// entered code; otherwise its entry area is erased and the row hidden.
        /// </summary>
        private void GererLignesCodesFixes(FeuilleRTC feuilleARC, string cleDico, List<SABase> listeSa)
        {
            try
            {
                IWorksheet feuilleModele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[feuilleARC.Nom];
                for (int i = feuilleARC.PlageLignes[cleDico].Debut; i <= feuilleARC.PlageLignes[cleDico].Fin; i++)
                {
                    string typeSa = feuilleARC.Sheet.Cells[i, feuilleARC.ColTypeSA].Text.Trim();
                    // An empty merged type cell takes the text of its merge area's top-left cell:
                    // with A10:A12 merged, A11 reads the value stored in A10.
                    if (typeSa == "" && feuilleARC.Sheet.Cells[i, feuilleARC.ColTypeSA].MergeCells)
                    {
                        typeSa = feuilleARC.Sheet.Cells[i, feuilleARC.ColTypeSA].MergeArea[0, 0].Text;
                    }
                    if (typeSa == cleDico)
                    {
                        bool afficher = false;
                        string codeSaRTC = feuilleARC.Sheet.Cells[i, feuilleARC.ColTypeSA + 1].Text.Trim();
                        foreach (SABase sa in listeSa)
                        {
                            if (codeSaRTC == sa.CodeSASaisi)
                            {
                                afficher = true;
                                break;
                            }
                        }
                        if (!afficher)
                        {
                            this.EffaceZoneSaississable(feuilleARC.Sheet, i, i, feuilleARC.TabColDeb, feuilleARC.TabColFin);
                            MasquerLignes(feuilleARC.Sheet, i, i);
                        }
                        else
                        {
                            DemasquerLignes(feuilleARC.Sheet, i, i);
                            CopieModeleLigne(feuilleModele.Range[i, feuilleARC.TabColDeb, i, feuilleARC.TabColFin], feuilleARC.Sheet.Range[i, feuilleARC.TabColDeb, i, feuilleARC.TabColFin]);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererLignesCodesFixes");
            }
        }
        private void GererColonnesVariables(FeuilleRTC feuilleARC, string cleDico, List<SABase> listeSa)
        {
            try
            {
                // The template's first column of the group, from the row above the code row down
                // to the table end, is passed as the pattern; UpdateFeuilleTri works on the
                // group's range from PlageCols Debut to Fin of the live sheet.
                IRange plage = ((IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[feuilleARC.Nom]).Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].Debut, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].Debut];
                this.UpdateFeuilleTri(feuilleARC.Sheet, plage, listeSa, feuilleARC.LigneCodeSA - 1, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].Debut, feuilleARC.PlageCols[cleDico].Fin);
            }
            catch (Exception ex)
            {
                // The error names the tab, and names the group too only when the list is
                // non-empty.
                string details = "Onglet : " + feuilleARC.Nom;
                if (listeSa != null && listeSa.Count > 0)
                {
                    details += " Type colonne : " + cleDico;
                }
                throw new ArcanhException(ex, details, "GererColonnesVariables");
            }
        }
        private void GererColonnesCodesFixes(FeuilleRTC feuilleARC, string cleDico, List<SABase> listeSa)
        {
            try
            {
                IWorksheet feuilleModele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[feuilleARC.Nom];
                // Each column of the group whose row 0 does not contain MASQUER is shown after
                // CopieModeleColonne when its code equals a section's entered code or its
                // CodeSACorrespNA, and hidden after CopieTout otherwise. Columns marked MASQUER
                // are left as they are, and the copied range runs from the row above the code row
                // to the table end.
                for (int i = 0; i < feuilleARC.PlageCols[cleDico].NbCol; i++)
                {
                    if (!feuilleARC.Sheet.Cells[0, feuilleARC.PlageCols[cleDico].Debut + i].Text.Trim().Contains("MASQUER"))
                    {
                        bool afficher = false;
                        string codeSaRTC = feuilleARC.Sheet.Cells[feuilleARC.LigneCodeSA, feuilleARC.PlageCols[cleDico].Debut + i].Text.Trim();
                        foreach (SABase sa in listeSa)
                        {
                            if (codeSaRTC == sa.CodeSASaisi || codeSaRTC == sa.CodeSACorrespNA)
                            {
                                afficher = true;
                                break;
                            }
                        }
                        if (afficher)
                        {
                            CopieModeleColonne(feuilleModele.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].Debut + i], feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].Debut + i]);
                            DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].Debut + i, feuilleARC.PlageCols[cleDico].Debut + i);
                        }
                        else
                        {
                            CopieTout(feuilleModele.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].Debut + i], feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[cleDico].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[cleDico].Debut + i]);
                            MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[cleDico].Debut + i, feuilleARC.PlageCols[cleDico].Debut + i);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererColonnesCodesFixes");
            }
        }
        private void GererColonneHAD(FeuilleRTC feuilleARC)
        {
            try
            {
                IWorksheet feuilleModele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[feuilleARC.Nom];
                // The single HAD column is shown only when SanitaireHAD is true; false or null
                // hides it.
                if (_etab.SanitaireHAD == true)
                {
                    CopieModeleColonne(feuilleModele.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["HAD"].Debut, feuilleARC.TabLigneFin, feuilleARC.PlageCols["HAD"].Debut], feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["HAD"].Debut, feuilleARC.TabLigneFin, feuilleARC.PlageCols["HAD"].Debut]);
                    DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["HAD"].Debut, feuilleARC.PlageCols["HAD"].Debut);
                }
                else
                {
                    CopieTout(feuilleModele.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["HAD"].Debut, feuilleARC.TabLigneFin, feuilleARC.PlageCols["HAD"].Debut], feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols["HAD"].Debut, feuilleARC.TabLigneFin, feuilleARC.PlageCols["HAD"].Debut]);
                    MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols["HAD"].Debut, feuilleARC.PlageCols["HAD"].Debut);
                }

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererColonneHAD");
            }
        }
        /// <summary>
        /// Variant without a flag row, used by ETPR and by CN when LIG_FIN_PARAM is absent.
        /// </summary>
        private void GererColonnesLGG_PARAM(FeuilleRTC feuilleARC)
        {
            this.GererColonnesLGG_PARAM(feuilleARC, null);
        }
        /// <summary>
        /// Handles only LGG_PARAM columns whose type-row cell reads LGG_PARAM. A column is in use
        /// when its code equals a section's entered code or CodeSACorrespNA in _listeLGGBase.
        /// Columns marked MASQUER in row 0 keep their content and visibility but still get a flag.
        /// Example: with catering partly integrated, columns coded 93130 and 93134 get "1" and one
        /// coded 9313 gets "0".
        /// </summary>
        private void GererColonnesLGG_PARAM(FeuilleRTC feuilleARC, int? ligneInfoDecoupage)
        {
            try
            {
                IWorksheet feuilleModele = (IWorksheet)ClasseurBaseSrv.WorkbookModele.Sheets[feuilleARC.Nom];
                string nomCol = "LGG_PARAM";
                for (int i = 0; i < feuilleARC.PlageCols[nomCol].NbCol; i++)
                {
                    bool afficher = false;
                    string codeSaRTC = feuilleARC.Sheet.Cells[feuilleARC.LigneCodeSA, feuilleARC.PlageCols[nomCol].Debut + i].Text.Trim();
                    if (feuilleARC.Sheet.Cells[feuilleARC.LigneTypeSA, feuilleARC.PlageCols[nomCol].Debut + i].Text.Trim() == nomCol)
                    {
                        foreach (SABase sa in _listeLGGBase)
                        {
                            if (codeSaRTC == sa.CodeSASaisi || codeSaRTC == sa.CodeSACorrespNA)
                            {
                                afficher = true;
                                break;
                            }
                        }
                        bool cache = feuilleARC.Sheet.Cells[0, feuilleARC.PlageCols[nomCol].Debut + i].Text.Trim().Contains("MASQUER");
                        if (afficher)
                        {
                            if (!cache)
                            {
                                CopieModeleColonne(feuilleModele.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[nomCol].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[nomCol].Debut + i], feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[nomCol].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[nomCol].Debut + i]);
                                DemasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[nomCol].Debut + i, feuilleARC.PlageCols[nomCol].Debut + i);
                            }
                            if (ligneInfoDecoupage != null)
                            {
                                feuilleARC.Sheet.Range[(int)ligneInfoDecoupage, feuilleARC.PlageCols[nomCol].Debut + i].Value = "1";
                            }
                        }
                        else
                        {
                            if (!cache)
                            {
                                CopieTout(feuilleModele.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[nomCol].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[nomCol].Debut + i], feuilleARC.Sheet.Range[feuilleARC.LigneCodeSA - 1, feuilleARC.PlageCols[nomCol].Debut + i, feuilleARC.TabLigneFin, feuilleARC.PlageCols[nomCol].Debut + i]);
                                MasquerColonnes(feuilleARC.Sheet, feuilleARC.PlageCols[nomCol].Debut + i, feuilleARC.PlageCols[nomCol].Debut + i);
                            }
                            if (ligneInfoDecoupage != null)
                            {
                                feuilleARC.Sheet.Range[(int)ligneInfoDecoupage, feuilleARC.PlageCols[nomCol].Debut + i].Value = "0";
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "GererColonnesLGG_PARAM");
            }
        }
        /// <summary>
        /// Import des données / dispatch selon le type de TYPE_FIC
        /// </summary>
        public override void Importer(string typeImport, string cheminFichier, ref dsControle dsRapport)
        {
            // The import type is compared upper-cased, so "text" and "TEXT" behave alike; any
            // other value throws NotImplementedException. TIC_CTRL has to run before TIC_IMPORT,
            // which reuses the TIC workbook and the maps it leaves on this instance.
            if (typeImport.ToUpper() == "TEXT")
            {
                this.ImporterFichierPlat(cheminFichier, ref dsRapport);
            }
            else if (typeImport.ToUpper() == "EXCEL")
            {
                this.ImporterClasseur(cheminFichier, ref dsRapport);
            }
            else if (typeImport.ToUpper() == "DGFIP")
            {
                this.ImporterDGFIP(cheminFichier, ref dsRapport);
            }
            else if (typeImport.ToUpper() == "TIC_CTRL")
            {
                this.ControlerSA_TIC(cheminFichier, ref dsRapport);
            }
            else if (typeImport.ToUpper() == "TIC_IMPORT")
            {
                this.ImporterTIC(ref dsRapport);
            }
            else
            {
                throw new NotImplementedException("typeImport non géré : " + typeImport);
            }

        }
        /// <summary>
        /// First TIC step: opens the TIC workbook, reads its section codes from row index 4
        /// starting at column index 8, maps each one to a column of the CN tab in use, and reports
        /// duplicates and sections missing from that tab in a two-column table.
        /// </summary>
        private void ControlerSA_TIC(string cheminFichier, ref dsControle dsRapport)
        {
            dsControle dtContro = new dsControle();
            string nomOngletTIC;
            nomOngletTIC = "6.1 - Tab. réel CDN du RTC";
            int iCol;
            int iColMax;
            int iLigCompte;
            iCol = 8;
            iColMax = iCol;
            iLigCompte = 4;
            Dictionary<string, int> dSaModele;
            dSaModele = new Dictionary<string, int>();
            _lst_SAFORMAT_CN = new Dictionary<string, string>();

            try
            {
                Rapport rapport = new Rapport();
                rapport.NumRapport = " - Import du TIC : ";
                rapport.Description = "Comparaison des Section d'Analyses";

                DataTable dtRapport = new DataTable();
                dtRapport.Columns.Add("Sections en erreur");
                dtRapport.Columns.Add("Section du TIC");

                //lit les Section d'Analyses si classeur
                SABAseSrv listeSrv = new SABAseSrv(SABAseSrv.TypeTableSAListe.FOR_CN);
                _classeurTIC = ClasseurBaseSrv.OuvrirClasseur(cheminFichier);
                if (!_classeurTIC.WorkbookSet.HasLock)
                {
                    _classeurTIC.WorkbookSet.GetLock();
                }

                IWorksheet sheetTIC = _classeurTIC.Worksheets[nomOngletTIC];
                // A workbook without the expected tab is rejected with a message and no stack
                // trace; the finally block still releases the TIC lock.
                if (sheetTIC == null)
                {
                    throw new ArcanhException("Le classeur n'est pas valide car il ne contient pas l'onglet \"" + nomOngletTIC + "\"", "Import TIC") { AfficherStackTrace = false };
                }

                int iColVide = 0;

                // The scan stops after five consecutive empty cells or at column index 9999. A
                // repeated code keeps its first column and is reported with its column letters,
                // taken between the first two '$' of the absolute address: "$AB$5" gives "AB".
                for (iCol = 8; iCol < 10000; iCol++)
                {
                    string sSec = sheetTIC.Cells[iLigCompte, iCol].Text.Trim();
                    if (sSec == "") iColVide += 1; else iColVide = 0;
                    if (iColVide == 5) break;
                    if (sSec != string.Empty)
                    {
                        if (!dSaModele.ContainsKey(sSec))
                        {
                            dSaModele.Add(sSec, iCol);
                        }
                        else
                        {
                            string monCol = sheetTIC.Cells[iLigCompte, iCol].Address;
                            if ((monCol.Contains("$")))
                            {
                                monCol = sheetTIC.Cells[iLigCompte, iCol].Address.Split('$')[1];
                            }
                            dtRapport.Rows.Add("Section en double dans le TIC. Seul la première colonne sera prise en compte pour l'import", sSec + " en colonne " + monCol);
                        }
                        iColMax += 1;
                    }
                }


                // With no section found, this single message is reported and the method returns
                // before any CN map is built.
                if (dSaModele.Count == 0)
                {
                    dtRapport.Rows.Add("Pas de section trouvé dans le fichier TIC. Import impossible.");
                    rapport.DonneesRapport = dtRapport;
                    _importSrv.AjouterRapportDsControl(ref dsRapport, rapport);

                    return;
                }


                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                FeuilleRTC feuilleARC;
                //MontantParCpte
                feuilleARC = FeuillesRTC[F_CN];
                if (Etat.Etablissement.MontantParCpte == true)
                {
                    feuilleARC = FeuillesRTC[F_CN_CPTE];
                }

                // Both maps come from the CN tab shown for the establishment's option, keyed by
                // the codes found in its code row and in its import code column; ImporterTIC
                // reuses them.
                _listeSA_CN = ClasseurBaseSrv.RepertorierColonnes(feuilleARC.Sheet, feuilleARC.LigneCodeSA, feuilleARC.TabColDeb, feuilleARC.TabColFin, null);
                _listeCpte_CN = ClasseurBaseSrv.RepertorierLignes(feuilleARC.Sheet, feuilleARC.ColCodeImport, feuilleARC.TabLigneDeb, feuilleARC.TabLigneFin, null, true);

                // A TIC section for which ObtenirLibelleOfficiel returns a LibelleOfficiel is
                // skipped with no report. Others are normalised by removing ';' and upper-casing,
                // then recorded with their TIC column when the CN tab has that code, or reported
                // as absent with the label read one row above the code.
                foreach (string sectionTIC in dSaModele.Keys)
                {
                    string sec = sectionTIC;
                    if (!(listeSrv.ObtenirLibelleOfficiel(sectionTIC) is LibelleOfficiel))
                    {
                        sec = sec.Replace(";", "").ToUpper();
                        if (_listeSA_CN.ContainsKey(sec))
                        {
                            if (!_lst_SAFORMAT_CN.ContainsKey(sec))
                            {
                                _lst_SAFORMAT_CN.Add(sec, dSaModele[sectionTIC].ToString());
                            }
                            else
                            {
                                _lst_SAFORMAT_CN[sec] += ";" + dSaModele[sectionTIC].ToString();
                            }

                        }
                        else
                        {
                            dtRapport.Rows.Add("SA Absente dans ArcanH", sectionTIC + " - " + sheetTIC.Cells[iLigCompte - 1, dSaModele[sectionTIC]].Text);
                        }
                    }

                }

                rapport.DonneesRapport = dtRapport;
                _importSrv.AjouterRapportDsControl(ref dsRapport, rapport);

                return;
            }
            catch (ArcanhException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ControlerSA_TIC");
            }
            finally
            {
                if (_classeurTIC != null && _classeurTIC.WorkbookSet.HasLock)
                {
                    _classeurTIC.WorkbookSet.ReleaseLock();
                }
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }
        }
        /// <summary>
        /// Second TIC step: reads account codes in column index 3 from row index 5 of the TIC sheet
        /// until three consecutive empty cells or row index 9999, turns each into a CN row code,
        /// sums per section the amounts of that row's mapped TIC columns, writes non-zero totals to
        /// Import__TIC.txt, clears the shown CN tab and imports the file into it.
        /// </summary>
        private void ImporterTIC(ref dsControle dsRapport)
        {
            StreamWriter fe = null;
            dsControle dtControl = new dsControle();
            Rapport rapport = new Rapport();
            rapport.NumRapport = " - Import du TIC : ";
            rapport.Description = "Synthèse des erreurs";
            DataTable dtRapportErr = new DataTable();
            dtRapportErr.Columns.Add("Erreur");
            dtRapportErr.Columns.Add("Ligne en erreur");
            string FEUIL_DONNEE = "6.1 - Tab. réel CDN du RTC";
            int iColCompte = 3;
            int iLigCompte = 4;

            _Montant_CPTE_SA = new Dictionary<string, Dictionary<string, double>>();

            if (!_classeurTIC.WorkbookSet.HasLock)
            {
                _classeurTIC.WorkbookSet.GetLock();
            }

            IWorksheet sheetTIC = _classeurTIC.Worksheets[FEUIL_DONNEE];
            try
            {
                int nbLigVide = 0;
                string compteRTC = "";

                for (int iLig = iLigCompte + 1; iLig < 10000; iLig++)
                {
                    string cpteTIC = sheetTIC.Cells[iLig, iColCompte].Text.Trim();
                    if (cpteTIC == "") nbLigVide += 1; else nbLigVide = 0;
                    if (nbLigVide == 3) break;
                    if (cpteTIC != string.Empty)
                    {
                        // A MODIF row keeps the compteRTC of the row before, so its amounts are
                        // added to that account; a MODIF met before any account is ignored. Any
                        // other row starts from an empty code, and a leading H is kept as the RTC
                        // code only when amounts are by account: H6000 gives 6000, while 6000
                        // without H gives nothing.
                        if (cpteTIC != "MODIF")
                        {
                            compteRTC = "";
                            if (Etat.Etablissement.MontantParCpte == true
                                && cpteTIC.StartsWith("H"))
                            {
                                compteRTC = cpteTIC.TrimStart('H');
                            }
                            cpteTIC = cpteTIC.TrimStart('H');
                            if (cpteTIC == "T1PM")
                            {
                                compteRTC = "PM_REMU";
                            }
                            else if (cpteTIC == "T1PNM")
                            {
                                compteRTC = "PNM_REMU";
                            }
                            // The listed codes are grouped whatever the option: H6419 gives
                            // PT3PNMX9 with or without by-account amounts. Without by-account
                            // amounts T2 to T4 take a C prefix and P3 becomes PT, so T3 gives CT3.
                            // A row left with an empty code is ignored entirely.
                            if (cpteTIC == "6319PM" || cpteTIC == "6339PM" || cpteTIC == "6429" || cpteTIC == "64529" || cpteTIC == "64729" || cpteTIC == "6491")
                            {
                                compteRTC = "PT3PMX9";
                            }
                            if (cpteTIC == "6319PNM" || cpteTIC == "6339PNM" || cpteTIC == "6419" || cpteTIC == "64519" || cpteTIC == "64719" || cpteTIC == "6489" || cpteTIC == "6492")
                            {
                                compteRTC = "PT3PNMX9";
                            }
                            if (cpteTIC == "672121")
                            {
                                compteRTC = "6721PNM";
                            }
                            if (cpteTIC == "672122")
                            {
                                compteRTC = "6721PM";
                            }
                            if (Etat.Etablissement.MontantParCpte == false)
                            {
                                if (cpteTIC == "T2" || cpteTIC == "T3" || cpteTIC == "T4")
                                {
                                    compteRTC = "C" + cpteTIC;
                                }
                                if (cpteTIC == "P3")
                                {
                                    compteRTC = "PT";
                                }
                            }
                        }
                        // An account missing from the CN row codes is reported, but its amounts
                        // are still collected and written to the file; MODIF rows are never
                        // reported here.
                        if (compteRTC != "")
                        {
                            if (cpteTIC != "MODIF" && !_listeCpte_CN.ContainsKey(compteRTC))
                            {
                                dtRapportErr.Rows.Add("Compte TIC invalide : " + sheetTIC.Cells[iLig, iColCompte].Text, "");
                            }
                            if (!_Montant_CPTE_SA.ContainsKey(compteRTC))
                            {
                                _Montant_CPTE_SA.Add(compteRTC, new Dictionary<string, double>());
                            }
                            AjouterMontantTICParSA(ref dtRapportErr, compteRTC, sheetTIC, iLig, _lst_SAFORMAT_CN);
                        }
                    }
                }
                //écrit le fichier temporaire à importer
                string cheminRepBase = Quatevia.ArcanhBase.Domaine.Etat.CheminFichiersEtab + "Fic_export\\";
                // The Fic_export folder under the establishment's files is deleted with its
                // content and recreated, so only this run's file is there when the import reads
                // it.
                if (Directory.Exists(cheminRepBase))
                {
                    Directory.Delete(cheminRepBase, true);
                }
                Directory.CreateDirectory(cheminRepBase);
                if (!Directory.Exists(cheminRepBase))
                {
                    Directory.CreateDirectory(cheminRepBase);
                }
                fe = new StreamWriter(cheminRepBase + "Import__TIC.txt", false, Encoding.Default);
                foreach (string compte in _Montant_CPTE_SA.Keys)
                {
                    Dictionary<string, double> dicMontantSa = _Montant_CPTE_SA[compte];
                    foreach (string sa in dicMontantSa.Keys)
                    {
                        // Zero totals are left out; amounts are written with double.ToString, so
                        // the current culture decides the decimal separator.
                        if (dicMontantSa[sa] != 0.0)
                        {
                            fe.WriteLine(compte + ";" + sa + ";" + dicMontantSa[sa].ToString());
                        }
                    }
                }
                fe.Close();

                //Importer.
                string feuilRTC;
                // The target is the CN tab shown for the by-account option; it is selected because
                // SupprimerDonneesFeuille clears the active tab.
                feuilRTC = Etat.Etablissement.MontantParCpte == true ? F_CN_CPTE : F_CN;
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                try
                {
                    _workbook.Worksheets[feuilRTC].Select();
                }
                catch
                {
                    _workbook.Worksheets[feuilRTC].Select();
                }
                this.SupprimerDonneesFeuille();
                dsControle ImportTIC = new dsControle();
                ImportTIC = _importSrv.ImporterFichier(ref ImportTIC, FeuillesRTC[feuilRTC], cheminRepBase + "Import__TIC.txt", TYPE_FIC.RTC, _listeCpte_CN, _listeSA_CN);

                // Only errors coded C110 and C111 from the file import are copied into the TIC
                // report, each prefixed with the tab name.
                foreach (dsControle.ERREURRow oErr in ImportTIC.ERREUR.Rows)
                {
                    if (oErr.CodeControle == "C110" || oErr.CodeControle == "C111")
                    {
                        dtRapportErr.Rows.Add(oErr.NomControle, "Onglet : " + feuilRTC + " - " + oErr.Erreur);
                    }
                }
                rapport.DonneesRapport = dtRapportErr;
                _importSrv.AjouterRapportDsControl(ref dsRapport, rapport);

                return;
            }
            catch (ArcanhException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ImporterTIC");
            }
            finally
            {
                if (fe != null)
                {
                    fe.Close();
                }
                if (_classeurTIC.WorkbookSet.HasLock)
                {
                    _classeurTIC.WorkbookSet.ReleaseLock();
                }
                if (_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.ReleaseLock();
                }
            }
        }
        /// <summary>
        /// For each mapped section, adds the cells of row iLig in all of its TIC columns to the
        /// account's total, first creating a 0 entry so every section appears under every account.
        /// Example: section AB mapped to "12;15" holding 100 and 20 gives 120. A non-empty value
        /// that does not parse is reported and adds nothing.
        /// </summary>
        private void AjouterMontantTICParSA(ref DataTable dtRapportErr, string CompteRTC, IWorksheet sheetTIC, int iLig, Dictionary<string, string> lst_SAFORMAT_RTC)
        {
            try
            {
                Dictionary<string, double> dicMontantSa = _Montant_CPTE_SA[CompteRTC];
                foreach (string SA in lst_SAFORMAT_RTC.Keys)
                {
                    if (!dicMontantSa.ContainsKey(SA))
                    {
                        dicMontantSa.Add(SA, 0.0);
                    }
                    foreach (string inTIC in lst_SAFORMAT_RTC[SA].Split(';'))
                    {
                        IRange cel = sheetTIC.Cells[iLig, Convert.ToInt16(inTIC)];
                        if (cel.Value != null)
                        {
                            double fMont = 0;
                            if ((!double.TryParse(cel.Value.ToString(), out fMont)))
                            {

                                dtRapportErr.Rows.Add("Montant invalide : " + sheetTIC.Cells[iLig, Convert.ToInt16(inTIC)].Text, " Compte TIC/SA concerné : " + CompteRTC + "/" + SA);
                            }
                            else
                            {
                                if (fMont != 0)
                                {
                                    //retire au montant plateau le montant Dialyse si cpte 3 ou 4

                                    if (Etat.Etablissement.MontantParCpte == false && (CompteRTC == "PT3PMX9" || CompteRTC == "PT3PNMX9"))
                                    {
                                        // This requires PT to already hold the section, that is a
                                        // P3 row read earlier; with PT at 500 and a PT3PMX9 amount
                                        // of 80, PT becomes 420 and PT3PMX9 gets 80.
                                        _Montant_CPTE_SA["PT"][SA] = _Montant_CPTE_SA["PT"][SA] - fMont;
                                    }
                                    dicMontantSa[SA] = dicMontantSa[SA] + fMont;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "AjouterMontantTICParSA");
            }
        }
        /// <summary>
        /// Imports a flat file into the active tab, which has to be registered: that tab's row and
        /// column codes are listed and passed with the file to _importSrv, whose returned report
        /// replaces dsRapport. The lock is released on exit even when the caller held it.
        /// </summary>
        public void ImporterFichierPlat(string cheminFichier, ref dsControle dsRapport)
        {
            try
            {
                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }

                Dictionary<string, int> listeCpte;
                Dictionary<string, int> listeSA = new Dictionary<string, int>();
                IWorksheet feuille = (IWorksheet)_workbook.ActiveSheet;

                listeCpte = ClasseurBaseSrv.RepertorierLignes(feuille, FeuillesRTC[feuille.Name].ColCodeImport, FeuillesRTC[feuille.Name].TabLigneDeb, FeuillesRTC[feuille.Name].TabLigneFin, null);
                listeSA = ClasseurBaseSrv.RepertorierColonnes(feuille, FeuillesRTC[feuille.Name].LigneCodeSA, FeuillesRTC[feuille.Name].TabColDeb, FeuillesRTC[feuille.Name].TabColFin, null);
                dsRapport = _importSrv.ImporterFichier(ref dsRapport, FeuillesRTC[feuille.Name], cheminFichier, TYPE_FIC.RTC, listeCpte, listeSA);
            }
            catch (ArcanhException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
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
        /// Copies entered data from another workbook: the temporary folder is emptied, the source
        /// is opened, and a second instance of this class exports its tabs to flat files there;
        /// InitVariables then runs on this instance and all files are imported. Each stage has its
        /// own message, and the folder step asks to close programs that use it.
        /// </summary>
        public void ImporterClasseur(string cheminClasseur, ref dsControle dsRapport)
        {
            IWorkbook classeurImport;
            ClasseurRTCSrv classeur = new ClasseurRTCSrv();
            string cheminRepBase = Etat.CheminFichiersEtab + "Fic_export\\";
            try
            {
                try
                {
                    if (Directory.Exists(cheminRepBase))
                    {
                        Directory.Delete(cheminRepBase, true);
                    }
                    Directory.CreateDirectory(cheminRepBase);
                    if (!Directory.Exists(cheminRepBase))
                    {
                        Directory.CreateDirectory(cheminRepBase);
                    }
                }
                catch (IOException)
                {
                    throw new ArcanhException("Une erreur est survenue sur la suppression du répertoire temporaire : \n" + cheminRepBase + "\n\nPour continuer, veuillez fermer les applications ou Explorateur Windows susceptibles d'utiliser ce répertoire.", "Import Classeur Arcanh") { AfficherStackTrace = false };
                }
                try
                {
                    // The source gets its own workbook set with a French culture using ',' as
                    // decimal separator, so its lock is independent of this workbook's.
                    IWorkbookSet monWorkbookSet = Factory.GetWorkbookSet(new CultureInfo("fr-FR") { NumberFormat = { NumberDecimalSeparator = ",", PercentDecimalSeparator = "," } });
                    monWorkbookSet.Workbooks.Open(cheminClasseur);
                    classeurImport = monWorkbookSet.Workbooks[0];
                    classeur._workbook = classeurImport;
                    classeur.InitVariables();
                }
                catch (Exception)
                {
                    throw new ArcanhException("Chargement impossible : le fichier sélectionné n'est pas un classeur Arcanh valide.", "Import Classeur Arcanh") { AfficherStackTrace = false };
                }
                try
                {
                    if (!Directory.Exists(cheminRepBase))
                    {
                        Directory.CreateDirectory(cheminRepBase);
                    }
                    // ImportClasseur stays set while the source is exported and is reset in the
                    // finally block, whatever the outcome.
                    ControlerSrv.ImportClasseur = true;
                    classeur.ExporterDonneesSaisies(cheminRepBase);
                    classeur = null;
                }
                catch (IOException)
                {
                    throw new ArcanhException("Une erreur est survenue sur la suppression du répertoire temporaire : \n" + cheminRepBase + "\n\nPour continuer, veuillez fermer les applications ou Explorateur Windows susceptibles d'utiliser ce répertoire.", "Import Classeur Arcanh") { AfficherStackTrace = false };
                }
                catch (Exception)
                {
                    throw new ArcanhException("Extraction des données impossible : le fichier sélectionné n'est pas un classeur Arcanh valide.", "Import Classeur Arcanh") { AfficherStackTrace = false };
                }
                // InitVariables runs again so this instance's tab map is rebuilt from its own
                // workbook before the files are read into it.
                this.InitVariables();
                //dans fichierTMP
                ImportToutFicherPlat(cheminRepBase, ref dsRapport);
            }
            catch (ArcanhException ex)
            {
                throw ex;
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
        void ImportToutFicherPlat(string repFichierPlats, ref dsControle dsRapport)
        {
            try
            {
                // A trailing backslash is ensured, so "dir" and "dir\" lead to the same file
                // paths.
                repFichierPlats = repFichierPlats.TrimEnd(new char[] { '\\' }) + "\\";
                string nomFeuinit = _workbook.ActiveSheet.Name;
                ControlerSrv.ImportClasseur = true;
                // Imports Onglet_<tab>.txt for each visible tab that has one; hidden tabs and tabs
                // without a file are skipped. Each tab is selected first because the delete and
                // import steps act on the active tab, and the lock is taken again on every pass
                // because ImporterFichierPlat releases it. The tab active at the start is selected
                // again at the end.
                foreach (IWorksheet feuille in _workbook.Worksheets)
                {
                    if (!_workbook.WorkbookSet.HasLock)
                    {
                        _workbook.WorkbookSet.GetLock();
                    }
                    string cheminFich = repFichierPlats + "Onglet_" + feuille.Name + ".txt";

                    if (File.Exists(cheminFich))
                    {
                        if (feuille.Visible == SheetVisibility.Visible)
                        {
                            try
                            {
                                _workbook.Worksheets[feuille.Name].Select();
                            }
                            catch
                            {
                                _workbook.Worksheets[feuille.Name].Select();
                            }
                            this.SupprimerDonneesFeuille();
                            this.ImporterFichierPlat(cheminFich, ref dsRapport);
                        }
                    }
                }

                if (!_workbook.WorkbookSet.HasLock)
                {
                    _workbook.WorkbookSet.GetLock();
                }
                _workbook.Worksheets[nomFeuinit].Select();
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
        public void ImporterDGFIP(string cheminFichier, ref dsControle dsRapport)
        {
            // Converts a DGFIP file into dgfip.csv lines of account, the word montant and amount,
            // then imports it through the TEXT path into the active tab. Only accounts starting
            // with 6 or 7 are kept, and the amount is the sum of columns 10 and 11 (zero-based,
            // sheet columns K and L).
            StreamWriter fe = null;

            try
            {
                FileInfo fichier = new FileInfo(cheminFichier);
                string cheminRepBase = Quatevia.ArcanhBase.Domaine.Etat.CheminFichiersEtab + "Fic_export\\";
                if (Directory.Exists(cheminRepBase))
                {
                    Directory.Delete(cheminRepBase, true);
                }
                Directory.CreateDirectory(cheminRepBase);
                if (!Directory.Exists(cheminRepBase))
                {
                    Directory.CreateDirectory(cheminRepBase);
                }
                string cheminFic = cheminRepBase + "dgfip.csv";
                fe = new StreamWriter(cheminFic, false, Encoding.Default);

                // The extension alone decides the reader: .xls and .xlsx in any letter case are
                // read as a workbook, and anything else, .csv included, as semicolon-separated
                // text.
                if (fichier.Extension.ToLower() == ".xls" || fichier.Extension.ToLower() == ".xlsx")
                {
                    IWorkbook workFile;
                    workFile = ClasseurBaseSrv.OuvrirClasseur(fichier.FullName);
                    if (!workFile.WorkbookSet.HasLock)
                    {
                        workFile.WorkbookSet.GetLock();
                    }
                    IWorksheet sheetDGFIP = workFile.Worksheets[0];
                    int nbLigVide = 0;

                    for (int i = 0; i < 100000; i++)
                    {
                        string cpte = sheetDGFIP.Cells[i, 0].Text.Trim();

                        // A workbook is read until five consecutive empty account cells have been
                        // met. Reading also stops at row 100000.
                        if (nbLigVide >= 5)
                        {
                            break;
                        }
                        else if (string.IsNullOrEmpty(cpte))
                        {
                            nbLigVide += 1;
                            continue;
                        }
                        nbLigVide = 0;
                        if (cpte.StartsWith("6") || cpte.StartsWith("7"))
                        {
                            double mont1 = 0;
                            double mont2 = 0;
                            // Only cells holding numbers count; a text cell adds 0, so an account
                            // with 150 and a text cell gives 150.
                            if (sheetDGFIP.Cells[i, 10].ValueType == SpreadsheetGear.ValueType.Number)
                                Double.TryParse(sheetDGFIP.Cells[i, 10].Value.ToString(), out mont1);
                            if (sheetDGFIP.Cells[i, 11].ValueType == SpreadsheetGear.ValueType.Number)
                                Double.TryParse(sheetDGFIP.Cells[i, 11].Value.ToString(), out mont2);
                            double montant = mont1 + mont2;
                            fe.WriteLine(cpte + ";montant;" + montant);
                        }
                    }
                    if (workFile.WorkbookSet.HasLock)
                    {
                        workFile.WorkbookSet.ReleaseLock();
                    }
                    workFile = null;
                }
                else
                {
                    StreamReader stream = null;
                    try
                    {
                        stream = new StreamReader(fichier.FullName, Encoding.Default);
                        string strLigne = "";
                        while ((strLigne = stream.ReadLine()) != null)
                        {
                            string[] colonnes = strLigne.Split(';');
                            // Lines with fewer than 12 fields are skipped. A value that fails to
                            // parse counts as 0: "1,5" and "" give 1.5, while "1 000,5" gives 0.
                            if (colonnes.Length >= 12)
                            {
                                if (colonnes[0].StartsWith("6") || colonnes[0].StartsWith("7"))
                                {
                                    double mont1 = 0;
                                    double mont2 = 0;
                                    // The comma is replaced with a point before parsing, and
                                    // the value is read with the invariant culture, whatever the
                                    // machine settings.
                                    Double.TryParse(colonnes[10].Trim().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out mont1);
                                    Double.TryParse(colonnes[11].Trim().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out mont2);
                                    double montant = mont1 + mont2;
                                    fe.WriteLine(colonnes[0].Trim() + ";montant;" + montant);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Close();
                        }
                    }
                }
                fe.Close();

                // The TEXT import fills the active tab, which the DGFIP button only offers on CRP,
                // and replaces dsRapport with its report.
                Importer("TEXT", cheminFic, ref dsRapport);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ImporterDGFIP");
            }
            finally
            {
                if (fe != null)
                {
                    fe.Close();
                }
            }
        }
    }
}
