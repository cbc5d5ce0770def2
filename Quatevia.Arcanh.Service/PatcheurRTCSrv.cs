/*
 * Brings each facility's RTC workbook and the Arcanh database up to the current software version.
 * PatcherClasseur first reads the version stored in the database. A test-build database is deleted
 * outright, and for certain Windows accounts a 2016.0.0.x database loses its reference lists and
 * mapping tables. It then loads all facilities with their workbook versions into _listeEtab and
 * runs PatchV2016_2_0_x, then PatchV2016_2_1_x. Each step opens every out-of-date workbook,
 * regenerates corrupt ones, copies ranges from the model workbook, stamps and saves the workbook,
 * then logs the outcome through MAJTablePatch. The stored software version is updated only after
 * both steps succeed.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Principal;

using SpreadsheetGear;

using Quatevia.ArcanhBase.Common;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;

#endregion

namespace Quatevia.Arcanh.Service
{
    public class PatcheurRTCSrv : PatcheurBaseSrv
    {
        #region Public constants

        /// <summary>
        /// Target workbook versions of the two patch steps. A step patches a workbook only when its
        /// version compares lower than the constant, and stamps it with the constant afterwards.
        /// </summary>
        public const string VERSION_2016_2_0 = "2016.2.0.10";
        public const string VERSION_2016_2_1 = "2016.2.1.0";

        #endregion


        #region Fields

        /// <summary>
        /// Facilities loaded by PatcherClasseur and read by both patch steps. Each step updates the
        /// in-memory VersionClasseur, which is how the second step sees the first step's result.
        /// MisesAJourListeMIGExemple reloads this field too.
        /// </summary>
        public QuateviaList<EtablissementBase> _listeEtab;

        #endregion


        #region Public members

        /// <summary>
        /// Lance le patch vers la version.
        /// </summary>
        /// <returns></returns>
        public override bool Patcher()
        {
            try
            {
                // A null argument means every facility is patched.
                return PatcherClasseur(null);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Releases the model workbook opened by the patch steps, even when patching
                // throws.
                this.FermerClasseurModele();
            }

        }

        /// <summary>
        /// Returns true after both steps succeed or after a test-build database is deleted, and
        /// step failures surface as exceptions. etabSpecifique restricts workbook patching to the
        /// facility with the same Finess, while the database-level steps still run.
        /// </summary>
        public bool PatcherClasseur(EtablissementBase etabSpecifique = null)
        {
            //Sauvegarde l'etab courant.
            EtablissementBase etabSauvegarde = Etat.Etablissement;

            try
            {
                ParamSrv srv = new ParamSrv();

                //Obtenir la version du logiciel
                System.Version versionLog;
                string version = srv.ObtenirVersionLogiciel();
                // new System.Version throws on a stored version that is not two to four dotted
                // numbers, which aborts the run before anything is changed.
                versionLog = new System.Version(version);

                //Si la versionProduit de test correspond à 2016.0.0.- et que l'QUATEVIA essaye de lancer une versionProduit superieur à 2016.0.0 on supprime les bases pour ne pas interférer avec une nouvelle versionProduit.
                if (version.StartsWith("2016.0.0."))
                {
                    // Any 2016.0.0.x database opened by an executable at 2016.0.1.0 or later is
                    // deleted. After deletion, the current product version is recorded and no
                    // workbook patch runs.
                    if (Assembly.GetEntryAssembly().GetName().Version >= new System.Version("2016.0.1.0"))
                    {
                        MessageEnc.MessageError("Version de test détectée", "La base de données en cours a été générée avec une version de test.\nLes données vont être supprimées afin de ne pas interférées avec la version officielle.");
                        // Closed first so the database file is no longer in use by the connection
                        // when it is deleted.
                        Etat.BaseArcanh.FermetureBase();
                        File.Delete(Etat.Ficher_BDD_Arcanh);
                        srv.EnregistrerVersionLogiciel(Etat.VersionProduit);
                        return true;
                    }
                }

                //tMISE à jour
                versionLog = new System.Version(version);

                // Only for Windows accounts whose name starts with QUATEVIA, a 2016.0.0.x database
                // older than the executable: reference lists and mapping tables are dropped.
                if (WindowsIdentity.GetCurrent().Name.ToUpper().StartsWith("QUATEVIA") && version.StartsWith("2016.0.0.") && versionLog < Assembly.GetEntryAssembly().GetName().Version)
                {
                    MessageEnc.MessageError("Mise à jour en version " + Assembly.GetEntryAssembly().GetName().Version + " pour RECETTE ENC", "Maj des listes + suppresion des correspondaances + suppression des classeurs enregistrés\n\nBon test les zamis !");

                    //Suppression des listes
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_SAMT;"))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAMT"));
                    }

                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_SAC_SSR;"))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAC_SSR"));
                    }

                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_SAC_MCO;"))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_DROP_TABLE, "liste_SAC_MCO"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_ActSpecMCO;"))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_DROP_TABLE, "liste_ActSpecMCO"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_ActSpecSSR;"))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_DROP_TABLE, "liste_ActSpecSSR"));
                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_ActSpecPSY;"))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_DROP_TABLE, "liste_ActSpecPSY"));

                    }
                    if (!Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS  liste_ConsultSoinsExt;"))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_DROP_TABLE, "liste_ConsultSoinsExt"));
                    }

                    //Suppression des correspondances
                    Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS CORRESP_AA_NA;");
                    // Unlike the list drops above, the results of the two mapping-table drops are
                    // not checked.
                    Etat.BaseArcanh.ExecuterRequete("DROP TABLE IF EXISTS DATA_STREAM;");
                }

                // Reloaded on every run, so the versions reflect the current database.
                _listeEtab = new EtablissementSrv().ObtenirLesEtablissements();

                foreach (EtablissementBase etab in _listeEtab)
                {
                    // Workbook versions come from the base service per facility id. A null, empty
                    // or "0" value later marks a facility with no workbook.
                    etab.VersionClasseur = _ClasseurBaseSrv.ObtenirVersionClasseur(etab.Id);
                }

                #region Patch SAE 160

                // Set only when both steps report success. A failing step throws, and in either
                // case the stored software version below is not updated.
                bool patchsReussis = false;

                // Steps run in version order. A workbook older than 2016.2.0.8 gets the full
                // first-step copies and is stamped 2016.2.0.10. Because that value is also written
                // to etab.VersionClasseur, the second step compares it with 2016.2.1.0 and patches
                // the workbook again.
                if (PatchV2016_2_0_x(etabSpecifique))
                {
                    if (PatchV2016_2_1_x(etabSpecifique))
                    {
                        patchsReussis = true;
                    }
                }

                if (!patchsReussis)
                {
                    return false;
                }

                #endregion

                //Met à jour la version du logiciel de la base de donné avec la version courante.
                srv.EnregistrerVersionLogiciel(Etat.VersionProduit);

                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The saved current facility is restored whatever the outcome; each step may have
                // left it null or pointing at the last patched facility.
                Etat.Etablissement = etabSauvegarde;
                this.FermerClasseurModele();
            }

        }


        #endregion


        #region Private members

        /// <summary>
        /// First patch step. For each selected facility whose workbook is older than
        /// VERSION_2016_2_0, it opens the workbook, copies the changed ranges from the model when
        /// the workbook predates 2016.2.0.8, then stamps and saves it. Per-facility failures are
        /// collected in messageError and the loop goes on. At the end the patch table is updated
        /// and any collected failure becomes an exception, so the method either returns true or
        /// throws.
        /// </summary>
        private bool PatchV2016_2_0_x(EtablissementBase etabSpecifique = null)
        {
            string version = VERSION_2016_2_0;
            System.Version CompVersion = new System.Version(version);
            bool isPatch = false;
            string messageError = "";
            // Patch record for this version, completed later by MAJTablePatch with the count and
            // the errors.
            Patch patch = this.InitObjectPATCH(version);

            try
            {
                int nbClasseursPatches = 0;
                foreach (EtablissementBase etab in _listeEtab)
                {
                    //Patch du classeur pour un établissement spécifique
                    if (etabSpecifique == null || etabSpecifique.Finess == etab.Finess)
                    {
                        //Si l'etab n'a jamais été active
                        if (string.IsNullOrEmpty(etab.VersionClasseur) || etab.VersionClasseur == "0")
                        {
                            //Pas de classeur pas de patch
                            continue;
                        }

                        // Parsed outside the per-facility try, so a malformed stored version
                        // aborts the whole step instead of being collected.
                        System.Version versionClasseur = new System.Version(etab.VersionClasseur);

                        // Workbooks already at or above the target are not reopened, but the
                        // disposal below still runs for them.
                        if (versionClasseur < CompVersion)
                        {
                            try
                            {
                                // The current facility is switched before ClasseurRTCSrv is
                                // created. PatcherClasseur restores the caller's facility in its
                                // finally block.
                                Etat.Etablissement = etab;
                                ClasseurRTCSrv clsrv = new ClasseurRTCSrv();
                                _classeurEtab = clsrv.OuvrirClasseurCourant(false); //false

                                // A corrupt workbook is regenerated from scratch instead of
                                // patched and counted as patched; continue skips the disposal
                                // below, so the regenerated workbook set is disposed here.
                                if (ClasseurBaseSrv.EstClasseurCorrompu)
                                {
                                    _classeurEtab = clsrv.GenererClasseur();
                                    clsrv.EnregistrerClasseur();
                                    nbClasseursPatches++;
                                    _classeurEtab.WorkbookSet.Dispose();
                                    _classeurEtab = null;
                                    continue;
                                }

                                // No workbook was opened, so nothing is patched or counted for
                                // this facility.
                                if (_classeurEtab == null)
                                {
                                    continue;
                                }

                                // Counted as soon as the workbook is open, even if a later step in
                                // this try fails.
                                nbClasseursPatches++;

                                // Protection is changed with ProtegeTout(…, false) before any
                                // range is written.
                                this._ClasseurBaseSrv.ProtegeTout(_classeurEtab, false);

                                // The workbook set lock is taken before the edits unless it is
                                // already held.
                                if (!_classeurEtab.WorkbookSet.HasLock)
                                {
                                    _classeurEtab.WorkbookSet.GetLock();
                                }


                                #region Patch classeur SAE 160


                                // Workbooks from 2016.2.0.8 up to, but not including, 2016.2.0.10
                                // skip the copies and receive only the new version stamp.
                                if (versionClasseur < System.Version.Parse("2016.2.0.8"))
                                {
                                    // Loads _classeurModele, the source of every CopieTout below.
                                    // It is closed by FermerClasseurModele when the run ends.
                                    OuvrirClasseurModele();
                                    
                                    //Mise à jour du classeur ENC
                                    ClasseurBaseSrv.CopieTout("ETPR", "I12:AJV12", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Produits par SA", "JH1", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Produits par SA", "KB1:KB202", _classeurModele, _classeurEtab);
                                    ((IWorksheet)_classeurEtab.Sheets["Produits par SA"]).Cells["KB1"].ColumnWidth = 20;
                                    ClasseurBaseSrv.CopieTout("Produits par SA", "K8:K202", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Produits par SA", "FL4:KA4", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("CN", "A6:A11", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cpte_CN", "A6:A11", _classeurModele, _classeurEtab);
                                    // Unhides rows on CN and cpte_CN between the bounds 5 and 10
                                    // as passed, after their A6:A11 cells were copied.
                                    ClasseurBaseSrv.DemasquerLignes((IWorksheet)_classeurEtab.Sheets["CN"], 5, 10);
                                    ClasseurBaseSrv.DemasquerLignes((IWorksheet)_classeurEtab.Sheets["cpte_CN"], 5, 10);
                                    ClasseurBaseSrv.CopieTout("cpte_CN", "L12:AJT12", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("CN", "L12:AJS12", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cpte_CN", "AC153:AF153", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cpte_CN", "X153", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cpte_CN", "AJU35:AJU36", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cpte_CN", "AJX35:AJX36", _classeurModele, _classeurEtab);
                                    ((IWorksheet)_classeurEtab.Sheets["cpte_CN"]).Cells["L8:AJY8"].NumberFormat = "@";
                                    ((IWorksheet)_classeurEtab.Sheets["CN"]).Cells["L8:AJY8"].NumberFormat = "@";
                                    ClasseurBaseSrv.CopieTout("cle_UO", "NS8:NS10", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cle_UO", "NR10:NR11", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cle_UO", "AJA31:AJA151", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cle_UO", "C6", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cle_UO", "F6", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("cle_UO", "AEV6:AIQ6", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("Contrôle saisie RTC", "I8:K44", _classeurModele, _classeurEtab);
                                    ClasseurBaseSrv.CopieTout("LGG sur SAMT", "J33:JY33", _classeurModele, _classeurEtab);
                                }
                                #endregion

                                //Enregistre le classeur
                                clsrv.SetVersionClasseurRTC(CompVersion.ToString());
                                // The version stamp set just before saving makes a later run skip
                                // this workbook for this step.
                                clsrv.EnregistrerClasseur(false);
                                // Keeps the in-memory version in step with the saved workbook, so
                                // PatchV2016_2_1_x compares against the new value.
                                etab.VersionClasseur = version;
                            }
                            catch (Exception e)
                            {
                                // Failures are accumulated per facility, and the loop continues
                                // with the next one.
                                messageError += "Le patch du classeur de l'établissement '" + etab.RaisonSociale + "' a échoué pour la raison suivante : " + e.Message + "\n";
                            }
                        }

                        // Runs for every selected facility, including failed and skipped ones, so
                        // no workbook set stays open from one facility to the next.
                        if (_classeurEtab != null)
                        {
                            _classeurEtab.WorkbookSet.Dispose();
                        }

                        _classeurEtab = null;
                    }
                }
                
                //Re-initialisation de l'etablissement
                if (etabSpecifique == null)
                {
                    // For a single-facility run, the last facility is left current, and
                    // PatcherClasseur still restores the saved one.
                    Etat.Etablissement = null;
                }
                
                //Mise a jour de la table des patch
                MAJTablePatch(patch, nbClasseursPatches, messageError);

                if (string.IsNullOrEmpty(messageError))
                {
                    isPatch = true;
                }
                else
                {
                    // This exception is caught by the handler below and wrapped once more with the
                    // same context.
                    throw new ArcanhException("Un ou plusieurs classeur(s) n'ont pas pu être patché(s).", "Patch V" + version);
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "Patch V" + version);
            }

            return isPatch;
        }

        /// <summary>
        /// Second step, with the same flow as PatchV2016_2_0_x. The difference is in the edits:
        /// every workbook below VERSION_2016_2_1 gets the two cpte_CN row-33 copies, with no inner
        /// version threshold.
        /// </summary>
        private bool PatchV2016_2_1_x(EtablissementBase etabSpecifique = null)
        {
            string version = VERSION_2016_2_1;
            System.Version CompVersion = new System.Version(version);
            bool isPatch = false;
            string messageError = "";
            Patch patch = this.InitObjectPATCH(version);

            try
            {
                int nbClasseursPatches = 0;
                foreach (EtablissementBase etab in _listeEtab)
                {
                    //Patch du classeur pour un établissement spécifique
                    if (etabSpecifique == null || etabSpecifique.Finess == etab.Finess)
                    {
                        //Si l'etab n'a jamais été active
                        if (string.IsNullOrEmpty(etab.VersionClasseur) || etab.VersionClasseur == "0")
                        {
                            //Pas de classeur pas de patch
                            continue;
                        }

                        System.Version versionClasseur = new System.Version(etab.VersionClasseur);

                        if (versionClasseur < CompVersion)
                        {
                            try
                            {
                                Etat.Etablissement = etab;
                                ClasseurRTCSrv clsrv = new ClasseurRTCSrv();
                                _classeurEtab = clsrv.OuvrirClasseurCourant(false); //false

                                if (ClasseurBaseSrv.EstClasseurCorrompu)
                                {
                                    _classeurEtab = clsrv.GenererClasseur();
                                    clsrv.EnregistrerClasseur();
                                    nbClasseursPatches++;
                                    _classeurEtab.WorkbookSet.Dispose();
                                    _classeurEtab = null;
                                    continue;
                                }

                                if (_classeurEtab == null)
                                {
                                    continue;
                                }

                                nbClasseursPatches++;

                                this._ClasseurBaseSrv.ProtegeTout(_classeurEtab, false);

                                if (!_classeurEtab.WorkbookSet.HasLock)
                                {
                                    _classeurEtab.WorkbookSet.GetLock();
                                }

                                #region Patch classeur SAE 161

                                OuvrirClasseurModele();
                                ClasseurBaseSrv.CopieTout("cpte_CN", "WH33:ABQ33", _classeurModele, _classeurEtab);
                                ClasseurBaseSrv.CopieTout("cpte_CN", "EJ33:FC33", _classeurModele, _classeurEtab);

                                //Enregistre le classeur SAE 161
                                clsrv.SetVersionClasseurRTC(CompVersion.ToString());
                                clsrv.EnregistrerClasseur(false);
                                // Lets later code in this run see the workbook at 2016.2.1.0.
                                etab.VersionClasseur = version;

                                #endregion Patch classeur SAE 161

                            }
                            catch (Exception e)
                            {
                                messageError += "Le patch du classeur de l'établissement '" + etab.RaisonSociale + "' a échoué pour la raison suivante : " + e.Message + "\n";
                            }
                        }

                        if (_classeurEtab != null)
                        {
                            _classeurEtab.WorkbookSet.Dispose();
                        }

                        _classeurEtab = null;
                    }
                }

                //Re-initialisation de l'etablissement
                if (etabSpecifique == null)
                {
                    Etat.Etablissement = null;
                }

                //Mise a jour de la table des patch
                MAJTablePatch(patch, nbClasseursPatches, messageError);

                if (string.IsNullOrEmpty(messageError))
                {
                    isPatch = true;
                }
                else
                {
                    throw new ArcanhException("Un ou plusieurs classeur(s) n'ont pas pu être patché(s).", "Patch V" + version);
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "Patch V" + version);
            }

            return isPatch;
        }

        /// <summary>
        /// Rebuilds the MIG reference list and reattaches every facility's entered MIGs to the new
        /// official labels by code. It runs only when the current official list has exactly 107
        /// entries. Entered MIGs whose code is missing from the reloaded list are not saved again,
        /// so they disappear with the dropped MIG table.
        /// </summary>
        private void MisesAJourListeMIGExemple()
        {
            try
            {
                SABAseSrv migSrv = new SABAseSrv(SABAseSrv.TypeTableSAListe.MigMedecine);
                List<LibelleOfficiel> listeOfficiel = migSrv.ObtenirLibellesSAOfficiel();

                if (listeOfficiel.Count == 107)
                {
                    List<SABase> listMigsSaisies = new List<SABase>();

                    // Overwrites the shared _listeEtab field with a fresh facility list.
                    _listeEtab = new EtablissementSrv().ObtenirLesEtablissements();
                    foreach (EtablissementBase etab in _listeEtab)
                    {
                        //récuperer les mig utilisées pas les établissements
                        listMigsSaisies.AddRange(migSrv.ObtenirLesSA(etab));
                    }

                    //Supprimer liste des migs
                    Etat.BaseArcanh.DropTable(String.Format(Requetes.DROP_TABLE, "LISTE_MCO_MIG"));
                    // A new service is created after the drop, so ObtenirLibellesSAOfficiel runs
                    // on a fresh instance.
                    migSrv = new SABAseSrv(SABAseSrv.TypeTableSAListe.MigMedecine);

                    listeOfficiel = migSrv.ObtenirLibellesSAOfficiel();

                    //Supprimer toutes les migs saisies
                    Etat.BaseArcanh.DropTable(String.Format(Requetes.DROP_TABLE, "MIG"));

                    // Matches each entered MIG against the reloaded labels by code, and the first
                    // match wins.
                    foreach (SABase mig in listMigsSaisies)
                    {
                        foreach (LibelleOfficiel LO in listeOfficiel)
                        {
                            if (mig.CodeSASaisi == LO.Code)
                            {
                                // Id is reset to -1 before saving because the old row went with
                                // the dropped MIG table. IdLibelle now points at the reloaded
                                // label.
                                mig.Id = -1;
                                mig.IdLibelle = LO.Id;
                                migSrv.Enregistrer(mig);
                                break;
                            }
                        }
                    }
                                       
                }                
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion
    }
}
