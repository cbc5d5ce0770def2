/*
 * Brings the stored data and each establishment's ENC workbook up to the running software version,
 * one numbered patch at a time. PatcherClasseur reads the software version saved in the parameters
 * and handles first use and test builds. For older versions it drops or updates database tables,
 * then loads every establishment with its workbook version into _listeEtab. It runs the 2016.2,
 * 2016.3, 2016.4 and 2016.5 patches in that order: each opens every workbook stamped below its
 * version, changes and restamps it, saves it, raises the in-memory stamp for the next patch and
 * records its outcome through MAJTablePatch. Etat.Etablissement is shared state, switched to each
 * establishment being patched and restored at the end.
 */
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using System;
using System.Reflection;
using SpreadsheetGear;

namespace Quatevia.Arcanh.Service
{
    //---------------------------------------------------------------------------------------
    public class PatcheurENCSrv : PatcheurBaseSrv
    //---------------------------------------------------------------------------------------
    {
        #region Constantes

        /// <summary>
        /// Four-part strings parsed with System.Version, so comparisons are numeric per component:
        /// 2016.10.0.0 counts as above 2016.2.0.0.
        /// </summary>
        public const string VERSION_2016_2_0 = "2016.2.0.0";
        public const string VERSION_2016_3_0 = "2016.3.0.0";
        public const string VERSION_2016_4_0 = "2016.4.0.0";
        public const string VERSION_2016_5_0 = "2016.5.0.0";

        #endregion

        /// <summary>
        /// Filled by PatcherClasseur with every establishment and its workbook version before any
        /// patch runs. Each patch method reads it and writes the new VersionClasseur back after a
        /// successful save, which is how one patch passes its result to the next.
        /// </summary>
        public QuateviaList<EtablissementENC> _listeEtab;

        #region Méthodes publiques

        //-----------------------------------------------------------------------------------
        public override bool Patcher()
        //-----------------------------------------------------------------------------------
        {
            // Runs the full upgrade for every establishment by passing null. Exceptions are
            // rethrown after the template is closed in finally; PatcherClasseur also closes it in
            // its own finally.
            try
            {
                return PatcherClasseur(null);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                FermerClasseurModele();
            }
        }     //fin Patcher

        //-----------------------------------------------------------------------------------
        public bool PatcherClasseur(EtablissementBase etabSpecifique)
        //-----------------------------------------------------------------------------------
        {
            // With null every establishment is patched; with an establishment, only those whose
            // Finess matches it. Every shown path either returns true or throws, so callers learn
            // about failure only through exceptions.
            try
            {
                ParamSrv ps = new ParamSrv();

                // Null means no version was ever saved. The branch below treats that as first use,
                // saves Etat.VersionProduit and skips every database change and workbook patch.
                string versionLogicielEnregistree = ps.ObtenirVersionLogiciel();

                //si version non renseignée = première utilisation = mise à jour de la version dans la table des params
                if (versionLogicielEnregistree == null)
                {
                    ps.EnregistrerVersionLogiciel(Etat.VersionProduit);

                    return true;
                }

                // A database saved by a 2016.0.0.x build and opened by 2016.0.1.0 or later is
                // deleted outright, not patched. Example: stored 2016.0.0.5 with running
                // 2016.0.1.0 takes this branch. The base is closed before it is deleted, and the
                // product version is saved before returning.
                if (versionLogicielEnregistree.StartsWith("2016.0.0.") && Assembly.GetEntryAssembly().GetName().Version >= new Version("2016.0.1.0"))
                {
                    MessageEnc.MessageError("Mise à jour en version test", "La base de données en cours a été générée avec une version de test inférieure à celle ci.\nLes classeurs ARCAnH déjà créés vont être supprimés afin de prendre en compte la dernière version.");
                    Etat.BaseArcanh.FermetureBase();
                    Etat.BaseArcanh.SuppressionBase();
                    ps.EnregistrerVersionLogiciel(Etat.VersionProduit);

                    return true;
                }


                // Parsed only after the two early returns. A stored string that is not a valid
                // four-part version throws here and leaves the method through the catch below.
                Version versionLogicEnreg = new Version(versionLogicielEnregistree);

                // Reached only when the running build is below 2016.0.1.0, since the branch above
                // returned otherwise. It covers an older 2016.0.0.x base opened by a newer
                // 2016.0.0.x build, e.g. stored 2016.0.0.3 with running 2016.0.0.7. Execution
                // continues afterwards, and such a stored version also passes the 2016.2 check
                // below.
                if (versionLogicielEnregistree.StartsWith("2016.0.0.") && versionLogicEnreg < Assembly.GetEntryAssembly().GetName().Version)
                {
                    MessageEnc.MessageError("Mise à jour en version " + Assembly.GetEntryAssembly().GetName().Version + " pour RECETTE ENC", "\nMaj des listes + suppression des correspondances\nSuppression des classeurs enregistrés pour prise en compte du dernier modèle\n\nBon test les zamis !");

                    // Each list-table drop is checked, and a failure aborts the upgrade with
                    // ERR_DROP_TABLE naming the table. The two drops that follow ignore their
                    // result.
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_SAMT;"))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAMT"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_SAC_SSR;"))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAC_SSR"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_SAC_MCO;"))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAC_MCO"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_ActSpecMCO;"))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_ActSpecMCO"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_ActSpecSSR;"))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_ActSpecSSR"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_ConsultSoinsExt;"))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_ConsultSoinsExt"));
                    }
                    Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS CORRESP_AA_NA;");
                    Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS DATA_STREAM;");

                    // The temporary template copy is deleted through the shared _ClasseurBaseSrv
                    // once the tables are gone.
                    _ClasseurBaseSrv.SupprimerModeleTemporaire();

                }

                // For bases saved before 2016.2.0.0, liste_SAMT is dropped. When the SAMT table
                // exists, its nature_uo values 'B/HTN' and 'B/BHN' become 'B ou euros'. A failing
                // query throws and stops the whole upgrade, workbook patches included.
                if (versionLogicEnreg < new Version(VERSION_2016_2_0))
                {
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_SAMT;"))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAMT"));
                    }

                    if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.SAMT_TABLE))
                    {
                        if (!Etat.BaseArcanh.ExecuterRequete("update SAMT set nature_uo = 'B ou euros' where nature_uo = 'B/HTN' or nature_uo = 'B/BHN';"))
                        {
                            throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAMT"));
                        }
                    }
                }

                // on enregistre l'établissement courant pour le réappliquer à la fin
                EtablissementBase etablissementSauve = Etat.Etablissement;


                // Every establishment is loaded whatever etabSpecifique is; the Finess filtering
                // happens inside each patch method.
                _listeEtab = new EtablissementSrv().ObtenirLesEtablissements();

                foreach (EtablissementENC etab in _listeEtab)
                {
                    // Each workbook version is read once here. The patch methods compare against
                    // it and raise it in memory after each successful save, so they never read it
                    // again.
                    etab.VersionClasseur = _ClasseurBaseSrv.ObtenirVersionClasseur(etab.Id);
                }

                // The && chain runs the patches in ascending order and stops at the first false.
                // Each patch method returns true or throws, so in practice all four run unless one
                // throws. An exception skips the restore of Etat.Etablissement and the version
                // save below, so the stored-version checks above run again on the next start.
                if (PatchV2016_2_0(etabSpecifique) && PatchV2016_3_0(etabSpecifique) && PatchV2016_4_0(etabSpecifique) && PatchV2016_5_0(etabSpecifique))
                {
                    Etat.Etablissement = etablissementSauve;
                }

                // The entry assembly's version is saved here, not Etat.VersionProduit as on first
                // use; the next start compares against this value.
                ps.EnregistrerVersionLogiciel(Assembly.GetEntryAssembly().GetName().Version.ToString());

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and failure alike, so the template opened by the 2016.3 to
                // 2016.5 patches is closed either way.
                FermerClasseurModele();
            }
        }     //fin PatcherClasseur(etabSpecifique)

        #endregion

        #region Méthodes privées

        //-----------------------------------------------------------------------------------
        private bool PatchV2016_2_0(EtablissementBase etabSpecifique)
        //-----------------------------------------------------------------------------------
        {
            // Only restamps workbooks: no template is opened and no cell is copied. A workbook
            // below 2016.2.0.0 just gets the new version and is saved.
            string versionEnCours = VERSION_2016_2_0;
            Version versionEnCoursObj = new Version(versionEnCours);

            bool patchSucces = false;
            string erreurPatching = "";

            // Built before the loop, so the record's Date is the start of this patch run; it is
            // saved only by MAJTablePatch.
            Patch p = InitObjectPATCH(versionEnCours);

            try
            {
                int nbClasseurPatch = 0;

                foreach (EtablissementENC etab in _listeEtab)
                {
                    // A null etabSpecifique means all establishments; otherwise every
                    // establishment sharing its Finess is patched.
                    if (etabSpecifique == null || etabSpecifique.Finess == etab.Finess)
                    {
                        // An empty or "0" workbook version counts as nothing to patch, and such an
                        // establishment is passed over without opening or disposing anything.
                        if (!string.IsNullOrEmpty(etab.VersionClasseur) && etab.VersionClasseur != "0")
                        {
                            // Parsed outside the inner try, so a malformed version string aborts
                            // the whole patch through the outer catch instead of being logged for
                            // this establishment.
                            if (new Version(etab.VersionClasseur) < versionEnCoursObj)
                            {
                                try
                                {
                                    // Switched before the service is created and
                                    // OuvrirClasseurCourant is called, since neither call is given
                                    // the establishment.
                                    Etat.Etablissement = etab;

                                    ClasseurENCSrv classeurSrv = new ClasseurENCSrv();

                                    _classeurEtab = classeurSrv.OuvrirClasseurCourant(false);

                                    if (_classeurEtab == null)
                                    {
                                        // A null workbook is passed over without being counted.
                                        continue;
                                    }

                                    nbClasseurPatch++;

                                    _ClasseurBaseSrv.ProtegeTout(_classeurEtab, false);
                                    // Stamped before EnregistrerClasseur so the new version is
                                    // part of the saved file.
                                    classeurSrv.SetVersionClasseurENC(versionEnCoursObj.ToString());

                                    classeurSrv.EnregistrerClasseur(false);

                                    // The in-memory stamp lets the next patch see this one's work.
                                    // Example: a workbook at 2016.1.0.0 becomes 2016.2.0.0 here,
                                    // and since 2016.2.0.0 < 2016.3.0.0, PatchV2016_3_0 picks it
                                    // up in the same run.
                                    etab.VersionClasseur = versionEnCours;
                                }
                                catch (Exception ex)
                                {
                                    // The failure is recorded and the loop moves to the next
                                    // establishment. Any collected message makes the method throw
                                    // after the patch record is written.
                                    erreurPatching += "Le patch du classeur de l'établissement '" + etab.RaisonSociale + "' a échoué pour la raison suivante : " + ex.Message + "\n";
                                }
                            }

                            // Reached after any attempt, successful or not, so a workbook set
                            // opened for this establishment is disposed and the field cleared
                            // before the next one.
                            if (_classeurEtab != null)
                            {
                                _classeurEtab.WorkbookSet.Dispose();
                            }

                            _classeurEtab = null;
                        }
                    }
                }

                if (etabSpecifique == null)
                {
                    // When patching all establishments the current one is cleared. With a specific
                    // establishment it is left on the last one patched; PatcherClasseur restores
                    // the saved one after the last patch.
                    Etat.Etablissement = null;
                }

                // Written before the error check below, so failures are stored with their messages
                // when at least one workbook was counted.
                MAJTablePatch(p, nbClasseurPatch, erreurPatching);

                if (string.IsNullOrEmpty(erreurPatching))
                {
                    patchSucces = true;
                }
                else
                {
                    // Caught by the catch just below and wrapped again with the same patch label.
                    throw new ArcanhException("Un ou plusieurs classeur(s) n'ont pas pu être patché(s).", "Patch V" + versionEnCours);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Patch V" + versionEnCours);
            }

            // Only reached with true, since the error path throws.
            return patchSucces;
        } //fin PatchV2016_2_0

        //-----------------------------------------------------------------------------------
        private bool PatchV2016_3_0(EtablissementBase etabSpecifique)
        //-----------------------------------------------------------------------------------
        {
            // Same loop as PatchV2016_2_0. Here the workbook also receives the listed template
            // ranges before it is restamped to 2016.3.0.0, and a corrupted workbook is regenerated
            // instead.
            string versionEnCours = VERSION_2016_3_0;
            Version versionEnCoursObj = new Version(versionEnCours);

            bool patchSucces = false;
            string erreurPatching = "";
            Patch p = InitObjectPATCH(versionEnCours);

            try
            {
                int nbClasseurPatch = 0;

                foreach (EtablissementENC etab in _listeEtab)
                {
                    if (etabSpecifique == null || etabSpecifique.Finess == etab.Finess)
                    {
                        if (!string.IsNullOrEmpty(etab.VersionClasseur) && etab.VersionClasseur != "0")
                        {

                            if (new Version(etab.VersionClasseur) < versionEnCoursObj)
                            {
                                try
                                {
                                    // Called for each workbook being patched, inside the try,
                                    // before the copies below read _classeurModele.
                                    // PatcherClasseur's finally closes it.
                                    OuvrirClasseurModele();

                                    Etat.Etablissement = etab;

                                    ClasseurENCSrv classeurSrv = new ClasseurENCSrv();

                                    _classeurEtab = classeurSrv.OuvrirClasseurCourant(false);


                                    // A workbook flagged as corrupted is rebuilt from the current
                                    // template and saved, and it counts as patched. The continue
                                    // skips the cell copies, the version stamp and the disposal at
                                    // the bottom of the loop, so the set opened above and the
                                    // rebuilt one are released here.
                                    if (ClasseurBaseSrv.EstClasseurCorrompu == true)
                                    {
                                        _classeurEtab.WorkbookSet.Dispose();
                                        _classeurEtab = classeurSrv.GenererClasseur(null);
                                        classeurSrv.EnregistrerClasseur();
                                        nbClasseurPatch++;
                                        _classeurEtab.WorkbookSet.Dispose();
                                        continue;
                                    }
                                    else if (_classeurEtab == null)
                                    {
                                        // A null workbook that is not flagged as corrupted is
                                        // passed over without being counted.
                                        continue;
                                    }

                                    nbClasseurPatch++;

                                    // Called with false before any cell of the establishment's
                                    // workbook is written.
                                    _ClasseurBaseSrv.ProtegeTout(_classeurEtab, false);

                                    // Each call passes a sheet name, an A1 range, the template and
                                    // the establishment's workbook, for sheets 3-SA, Immo and
                                    // 7-LM. If any call throws, control goes to the catch below,
                                    // so the workbook is neither restamped nor saved.
                                    ClasseurBaseSrv.CopieTout("3-SA", "AEY51", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("3-SA", "AEV51", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("3-SA", "AEY65", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("3-SA", "AEV65", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("3-SA", "AFQ35:AFQ37", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("3-SA", "AFT35:AFT37", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("3-SA", "AEX200", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("3-SA", "AET225:AFD226", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "T137:AEV138", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("Immo", "AEE54:AEI54", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEE79:AEI79", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEE104:AEI104", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("Immo", "AEL47", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEL72", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEL97", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("Immo", "AEJ53:AET53", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEJ78:AET78", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEJ103:AET103", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("Immo", "Q120:Q140", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "Q38", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "P63", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "P88", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "P113", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "P138", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("7-LM", "R25:R34", _classeurModele, _classeurEtab);

                                    // Reached only after every copy succeeded; stamped before
                                    // saving so the file carries 2016.3.0.0.
                                    classeurSrv.SetVersionClasseurENC(versionEnCoursObj.ToString());

                                    classeurSrv.EnregistrerClasseur(false);

                                    // Lets PatchV2016_4_0 treat this workbook as 2016.3.0.0 in the
                                    // same run.
                                    etab.VersionClasseur = versionEnCours;
                                }
                                catch (Exception ex)
                                {
                                    // Recorded per establishment; the loop goes on with the
                                    // others.
                                    erreurPatching += "Le patch du classeur de l'établissement '" + etab.RaisonSociale + "' a échoué pour la raison suivante : " + ex.Message + "\n";
                                }
                            }

                            // Disposes the set opened for this establishment whether the copies
                            // succeeded or threw.
                            if (_classeurEtab != null)
                            {
                                _classeurEtab.WorkbookSet.Dispose();
                            }

                            _classeurEtab = null;
                        }
                    }
                }

                if (etabSpecifique == null)
                {
                    Etat.Etablissement = null;
                }

                MAJTablePatch(p, nbClasseurPatch, erreurPatching);

                if (string.IsNullOrEmpty(erreurPatching))
                {
                    patchSucces = true;
                }
                else
                {
                    throw new ArcanhException("Un ou plusieurs classeur(s) n'ont pas pu être patché(s).", "Patch V" + versionEnCours);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Patch V" + versionEnCours);
            }

            return patchSucces;
        } //fin PatchV2016_3_0

        //-----------------------------------------------------------------------------------
        private bool PatchV2016_4_0(EtablissementBase etabSpecifique)
        //-----------------------------------------------------------------------------------
        {
            // Same flow as PatchV2016_3_0, with corrupted workbooks regenerated. Besides template
            // copies, the V column of sheet 2-PCE is changed directly.
            string versionEnCours = VERSION_2016_4_0;
            Version versionEnCoursObj = new Version(versionEnCours);

            bool patchSucces = false;
            string erreurPatching = "";
            Patch p = InitObjectPATCH(versionEnCours);

            try
            {
                int nbClasseurPatch = 0;

                foreach (EtablissementENC etab in _listeEtab)
                {
                    if (etabSpecifique == null || etabSpecifique.Finess == etab.Finess)
                    {
                        if (!string.IsNullOrEmpty(etab.VersionClasseur) && etab.VersionClasseur != "0")
                        {
                            if (new Version(etab.VersionClasseur) < versionEnCoursObj)
                            {
                                try
                                {
                                    OuvrirClasseurModele();

                                    Etat.Etablissement = etab;

                                    ClasseurENCSrv classeurSrv = new ClasseurENCSrv();

                                    _classeurEtab = classeurSrv.OuvrirClasseurCourant(false);

                                    // Handled as in PatchV2016_3_0: regenerated, saved and
                                    // counted. Neither SetVersionClasseurENC nor the in-memory
                                    // stamp is applied on this path, so etab.VersionClasseur keeps
                                    // its earlier value when PatchV2016_5_0 compares it.
                                    if (ClasseurBaseSrv.EstClasseurCorrompu == true)
                                    {
                                        _classeurEtab.WorkbookSet.Dispose();
                                        _classeurEtab = classeurSrv.GenererClasseur(null);
                                        classeurSrv.EnregistrerClasseur();
                                        nbClasseurPatch++;
                                        _classeurEtab.WorkbookSet.Dispose();
                                        continue;
                                    }
                                    else if (_classeurEtab == null)
                                    {
                                        continue;
                                    }

                                    nbClasseurPatch++;

                                    _ClasseurBaseSrv.ProtegeTout(_classeurEtab, false);

                                    // RAZ des validations sur la V19
                                    ClasseurBaseSrv.CopieTout("2-PCE", "V19", _classeurModele, _classeurEtab);

                                    // The sheet is fetched by name so its V column can be changed
                                    // directly, after V19 was taken from the template.
                                    IWorksheet onglet = (IWorksheet)_classeurEtab.Sheets["2-PCE"];

                                    // Data validation is removed from V298:V374. Then V21:V374
                                    // gets the "@" text number format, so entries there stay text
                                    // rather than being read as numbers or dates.
                                    onglet.Range["V298:V374"].Validation.Delete();
                                    onglet.Range["V21:V374"].NumberFormat = "@";

                                    // Further single cells and ranges on 3-SA and Immo are taken
                                    // from the template.
                                    ClasseurBaseSrv.CopieTout("3-SA", "AEV227", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "Q128", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("Immo", "AEX150", _classeurModele, _classeurEtab);

                                    // Correction du modèle pour avoir les bonnes plages de cellules sur l'onglet "Immo"
                                    ClasseurBaseSrv.CopieTout("Immo", "O232", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEW120:AEW123", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEW125:AEW135", _classeurModele, _classeurEtab);

                                    ClasseurBaseSrv.CopieTout("Immo", "AEL53", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEL78", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEL103", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEX212:AEX232", _classeurModele, _classeurEtab);

                                    // Only reached when every change above succeeded; an exception
                                    // leaves the file unsaved and its stamp unchanged.
                                    classeurSrv.SetVersionClasseurENC(versionEnCoursObj.ToString());

                                    classeurSrv.EnregistrerClasseur(false);

                                    // Lets PatchV2016_5_0 treat this workbook as 2016.4.0.0 in the
                                    // same run.
                                    etab.VersionClasseur = versionEnCours;
                                }
                                catch (Exception ex)
                                {
                                    erreurPatching += "Le patch du classeur de l'établissement '" + etab.RaisonSociale + "' a échoué pour la raison suivante : " + ex.Message + "\n";
                                }
                            }

                            // Disposes the set opened for this establishment on both the success
                            // and the failure path.
                            if (_classeurEtab != null)
                            {
                                _classeurEtab.WorkbookSet.Dispose();
                            }

                            _classeurEtab = null;
                        }
                    }
                }

                if (etabSpecifique == null)
                {
                    Etat.Etablissement = null;
                }

                MAJTablePatch(p, nbClasseurPatch, erreurPatching);

                if (string.IsNullOrEmpty(erreurPatching))
                {
                    patchSucces = true;
                }
                else
                {
                    throw new ArcanhException("Un ou plusieurs classeur(s) n'ont pas pu être patché(s).", "Patch V" + versionEnCours);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Patch V" + versionEnCours);
            }

            return patchSucces;
        } //fin PatchV2016_4_0

        //-----------------------------------------------------------------------------------
        private bool PatchV2016_5_0(EtablissementBase etabSpecifique)
        //-----------------------------------------------------------------------------------
        {
            // Same flow as PatchV2016_4_0. The changes touch sheets 1-DA, 4-pdt, 6-cd, 7-champs
            // and Immo.
            string versionEnCours = VERSION_2016_5_0;
            Version versionEnCoursObj = new Version(versionEnCours);

            bool patchSucces = false;
            string erreurPatching = "";
            Patch p = InitObjectPATCH(versionEnCours);

            try
            {
                int nbClasseurPatch = 0;

                foreach (EtablissementENC etab in _listeEtab)
                {
                    if (etabSpecifique == null || etabSpecifique.Finess == etab.Finess)
                    {
                        if (!string.IsNullOrEmpty(etab.VersionClasseur) && etab.VersionClasseur != "0")
                        {
                            if (new Version(etab.VersionClasseur) < versionEnCoursObj)
                            {
                                try
                                {
                                    OuvrirClasseurModele();

                                    Etat.Etablissement = etab;

                                    ClasseurENCSrv classeurSrv = new ClasseurENCSrv();

                                    _classeurEtab = classeurSrv.OuvrirClasseurCourant(false);

                                    // A workbook flagged as corrupted is regenerated, saved and
                                    // counted as in the earlier patches, and the continue skips
                                    // the changes below.
                                    if (ClasseurBaseSrv.EstClasseurCorrompu == true)
                                    {
                                        _classeurEtab.WorkbookSet.Dispose();
                                        _classeurEtab = classeurSrv.GenererClasseur(null);
                                        classeurSrv.EnregistrerClasseur();
                                        nbClasseurPatch++;
                                        _classeurEtab.WorkbookSet.Dispose();
                                        continue;
                                    }
                                    else if (_classeurEtab == null)
                                    {
                                        continue;
                                    }

                                    nbClasseurPatch++;

                                    // Called with false first. Then N56 on 1-DA is given only the
                                    // template cell's Value by direct assignment, without a
                                    // CopieTout call for that cell.
                                    _ClasseurBaseSrv.ProtegeTout(_classeurEtab, false);

                                    ((IWorksheet)_classeurEtab.Sheets["1-DA"]).Cells["N56"].Value = ((IWorksheet)_classeurModele.Sheets["1-DA"]).Cells["N56"].Value;
                                    // The remaining ranges come from the template through
                                    // CopieTout. An exception from any of them skips the restamp
                                    // and the save below, as in the earlier patches.
                                    ClasseurBaseSrv.CopieTout("1-DA", "IY88:NX88", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("4-pdt", "WH173", _classeurModele, _classeurEtab); // ajout date_fin ouverture lit technique
                                    // Correction modification non détectée
                                    ClasseurBaseSrv.CopieTout("6-cd", "P25:P100", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("7-champs", "Z76:AA76", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "L128", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "L179", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "L184", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "H179:H185", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "Q179:Q184", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "T184:AEV184", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "AEU175:AEU203", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Immo", "Q192:Q203", _classeurModele, _classeurEtab);

                                    // Stamped only after all changes succeeded, and before saving
                                    // so the file carries 2016.5.0.0.
                                    classeurSrv.SetVersionClasseurENC(versionEnCoursObj.ToString());

                                    classeurSrv.EnregistrerClasseur(false);

                                    // Last stamp in the chain; PatcherClasseur then saves the
                                    // running software version.
                                    etab.VersionClasseur = versionEnCours;
                                }
                                catch (Exception ex)
                                {
                                    erreurPatching += "Le patch du classeur de l'établissement '" + etab.RaisonSociale + "' a échoué pour la raison suivante : " + ex.Message + "\n";
                                }
                            }

                            // Disposes the workbook set opened for this establishment, then clears
                            // the field for the next one.
                            if (_classeurEtab != null)
                            {
                                _classeurEtab.WorkbookSet.Dispose();
                            }

                            _classeurEtab = null;
                        }
                    }
                }

                if (etabSpecifique == null)
                {
                    Etat.Etablissement = null;
                }

                MAJTablePatch(p, nbClasseurPatch, erreurPatching);

                if (string.IsNullOrEmpty(erreurPatching))
                {
                    patchSucces = true;
                }
                else
                {
                    throw new ArcanhException("Un ou plusieurs classeur(s) n'ont pas pu être patché(s).", "Patch V" + versionEnCours);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Patch V" + versionEnCours);
            }

            return patchSucces;
        } //fin PatchV2016_5_0

        //-----------------------------------------------------------------------------------
        private Patch InitObjectPATCH(string patchEncours)
        //-----------------------------------------------------------------------------------
        {
            // Builds the record for one patch run: name and description from the version string,
            // Date at creation, and Fait false until MAJTablePatch sets it.
            return new Patch()
            {
                NomPatch = "Patch classeur v" + patchEncours,
                Version = patchEncours,
                Date = DateTime.Now,
                Fait = false,
                Description = "Patch " + patchEncours
            };
        } //fin InitObjectPATCH

        //-----------------------------------------------------------------------------------
        private void MAJTablePatch(Patch p, int nbClasseurPatch, string erreurPatching)
        //-----------------------------------------------------------------------------------
        {
            try
            {
                // Nothing is saved when no workbook was counted, so a run that patched nothing
                // leaves no record. So does a run whose only failures came before the count, e.g.
                // OuvrirClasseurCourant throwing.
                if (nbClasseurPatch > 0)
                {
                    if (!string.IsNullOrEmpty(erreurPatching))
                    {
                        // Example: with errors the description becomes "Patch 2016.3.0.0 - ERREUR
                        // : " followed by the collected messages, and Fait stays false.
                        p.Description += " - ERREUR : " + erreurPatching;
                        p.Fait = false;
                    }
                    else
                    {
                        // Example: three workbooks and no error give "Patch 2016.3.0.0 - 3
                        // classeur(s) patché(s)" with Fait true.
                        p.Description += " - " + nbClasseurPatch + " classeur(s) patché(s)";
                        p.Fait = true;
                    }

                    // Persisted through the base class's Enregistrer.
                    base.Enregistrer(p);
                }
            }
            catch (Exception ex)
            {
                // Any failure, Enregistrer included, is wrapped with the method name and passed to
                // the calling patch, whose outer catch wraps it again.
                throw new ArcanhException(ex, "MAJTablePatch");
            }
        } //fin MAJTablePatch

        #endregion

    } //fin classe PatcheurENCSrv
} //fin namespace
