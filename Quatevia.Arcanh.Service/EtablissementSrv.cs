/*
 * Manages establishment rows in the application database and the section parameters attached to
 * each establishment. ImporterParametrage unpacks a zip into the working folder and reads activity
 * flags from Param_IDENT.txt. It then wipes the current parameters, imports each section file
 * through its own service and returns a dsControle holding two reports. Enregistrer inserts or
 * updates a row and then, through SupprimerParametrage, deletes section data that the new flags no
 * longer allow. Most writing methods open a transaction only when none is open and commit or roll
 * back only their own; DupliquerEtablissement always opens one itself.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Quatevia.ArcanhBase.Common;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Service;
using Quatevia.Outils.ZipLib;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Service for the establishment table and its dependent sections; database access goes through
    /// Etat.BaseArcanh, and the import and export work on Etat.Etablissement.
    /// </summary>
    public class EtablissementSrv :ControlerSrv
    {
        /// <summary>
        /// Returns a dsControle holding a synthesis report, with one row per section file that was
        /// imported, and a detail report, with one row per control error. An ArcanhException passes
        /// through unchanged and any other exception is wrapped, in both cases after rolling back a
        /// transaction this call opened.
        /// </summary>
        public dsControle ImporterParametrage(string nomfichierZip)
        {            
            dsControle dsControlGlobal = new dsControle();
            // Reused for each section import; it only ever holds the result of the latest section
            // before that result is copied into the two report tables.
            dsControle dsControlTempo = new dsControle();
            QuateviaZipNetLib zip = new QuateviaZipNetLib();
            // Records whether this call opened the transaction, so that the commit and the
            // rollbacks below never end a transaction owned by a caller.
            bool isTransactionLocale = false;
            StreamReader readerTxt = null;
            string ligne = "";
            try
            {
                // The working folder is deleted and recreated so that files left by an earlier
                // unzip cannot be taken as part of this archive.
                string cheminTravail = Etat.CheminTravail;
                if (Directory.Exists(cheminTravail))
                    Directory.Delete(cheminTravail, true);
                Directory.CreateDirectory(cheminTravail);
               
                zip.ZipFileName = nomfichierZip;
                zip.OutputFolder = cheminTravail;
                // Access errors propagate as they are, IO errors are reported with their message,
                // and any other unzip failure is reported as a file not produced by the
                // application.
                try
                {
                    zip.Unzip();
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw ex;
                }
                catch (IOException ex)
                {
                    throw new ArcanhException("Un problème est survenue à l'ouverture du fichier : \n" + ex.Message, "ImportArcanH - Unzipp");
                }
                catch (Exception)
                {
                    throw new ArcanhException("Ce fichier ne provient pas d'ARCAnH", "ImportArcanH - Unzipp");
                }

                // Two report tables are filled in parallel as sections are imported: the synthesis
                // table gets one status per section and the detail table gets one line per error.
                Rapport rapportSynth = new Rapport();
                rapportSynth.NumRapport = "";//Rapport synthétique
                rapportSynth.Description = "Import du paramétrage";
                DataTable dtRapportSynth = new DataTable();
                dtRapportSynth.Columns.Add("Sections et paramétrage traité");
                dtRapportSynth.Columns.Add("Résultat d'import");

                Rapport rapportDetail = new Rapport();
                rapportDetail.NumRapport = "détaillé";
                rapportDetail.Description = "Détails des sections avec erreurs";
                DataTable dtRapportDetails = new DataTable();
                dtRapportDetails.Columns.Add("Erreur");
                dtRapportDetails.Columns.Add("Ligne en erreur");
                dtRapportDetails.Columns.Add("Importée");

                // The identity file is mandatory. The message names the previous year, so with
                // Etat.Annee 2024 it reads 2023. AfficherStackTrace is turned off for this
                // expected case.
                if (!File.Exists(cheminTravail + "\\Param_IDENT.txt"))
                    throw new ArcanhException("Le fichier sélectionné n'est pas valide car il ne contient pas le paramétrage " + (Etat.Annee - 1) + ".", "Fichier de paramétrage invalide") { AfficherStackTrace = false };
                try
                {
                    readerTxt = new StreamReader(cheminTravail + "Param_IDENT.txt", Encoding.Default);
                    // Only a line that equals exactly "ACTIVITE_xxx;1" after trimming sets a flag.
                    // Flags are only set to true here, so an activity already true stays true when
                    // its line is ";0" or absent.
                    while ((ligne = readerTxt.ReadLine()) != null)
                    {
                        if (ligne != string.Empty)
                        {
                            if (ligne.Trim() == "ACTIVITE_MCO;1")
                                Etat.Etablissement.SanitaireMCO = true;
                            if (ligne.Trim() == "ACTIVITE_SSR;1")
                                Etat.Etablissement.SanitaireSSR = true;
                            if (ligne.Trim() == "ACTIVITE_HAD;1")
                                Etat.Etablissement.SanitaireHAD = true;
                            if (ligne.Trim() == "ACTIVITE_PSY;1")
                                Etat.Etablissement.SanitairePSY = true;
                        }
                    }
                }
                finally {
                    // The identity reader is closed as soon as the file is read, before any
                    // database work starts.
                    if (readerTxt != null)
                        readerTxt.Close();
                }
                

                // The cleanup, every section import and the final save all run inside this one
                // transaction, so a failure part way leaves the previous parameters in place when
                // the transaction is local.
                isTransactionLocale = !Etat.BaseArcanh.TransactionExiste();
                if (isTransactionLocale)
                    Etat.BaseArcanh.DemarrerTransaction();

                //Nettoyage pour import propre
                SupprimerParametrage((EtablissementENC)Etat.Etablissement, null, true);

                //Sections MCO
                if (File.Exists(cheminTravail + "Param_SAC_MCO.txt"))
                {
                    // Each section file is optional. When present, its service imports it and its
                    // dsControle feeds both reports. Setting EncMCO keeps the imported MCO
                    // sections from being deleted again by the cleanup that Enregistrer runs
                    // below.
                    dsControlTempo = new SAC_MCOSrv().ImporterSAC(cheminTravail + "Param_SAC_MCO.txt", true, true);
                    Etat.Etablissement.EncMCO = true;
                    GererRapportsImportParam("Sections d'hospitalisation MCO", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //Sections SSR
                if (File.Exists(cheminTravail + "Param_SAC_SSR.txt"))
                { 
                    // EncSSR set to true keeps the SSR sections, métiers, plateaux and SSR
                    // specific activities out of the EncSSR == false branch of the cleanup.
                    dsControlTempo = new SAC_SSRSrv().ImporterSAC_SSR(cheminTravail + "Param_SAC_SSR.txt", true);
                    Etat.Etablissement.EncSSR = true;
                    GererRapportsImportParam("Sections d'hospitalisation SSR", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //Sections médico-techniques
                if (File.Exists(cheminTravail + "Param_SAMT.txt"))
                { 
                    // No flag is set for this file. In the cleanup run by Enregistrer, SAMT rows
                    // are removed only when EncMCO, EncSSR and EncHAD are all false.
                    dsControlTempo = new SAMT_Srv().ImporterSAMT(cheminTravail + "Param_SAMT.txt", true, true);
                    GererRapportsImportParam("Sections médico-techniques", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //SA MT Métiers
                if (File.Exists(cheminTravail + "Param_SAMT_METIERS.txt"))
                { 
                    dsControlTempo = new SAMTMetierSrv().ImporterSAMT(cheminTravail + "Param_SAMT_METIERS.txt", true);
                    // Métiers and plateaux are deleted together with the SSR sections, so
                    // importing them also marks the establishment as taking part in SSR.
                    Etat.Etablissement.EncSSR = true;
                    GererRapportsImportParam("SAMT Métiers de RR", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //SA MT Plateaux
                if (File.Exists(cheminTravail + "Param_SAMT_PLATEAUX.txt"))
                { 
                    dsControlTempo = new SAMTPlateauxSrv().ImporterSAMT(cheminTravail + "Param_SAMT_PLATEAUX.txt", true, true);
                    Etat.Etablissement.EncSSR = true;
                    GererRapportsImportParam("SAMT Plateaux techniques SSR", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //SA Intervenant
                if (File.Exists(cheminTravail + "Param_SA_INTERV.txt"))
                { 
                    // EncHAD true keeps the imported intervenants out of the EncHAD == false
                    // deletion in the cleanup.
                    dsControlTempo = new SAIntervenantSrv().ImporterSAIntervenant(cheminTravail + "Param_SA_INTERV.txt", true, true);
                    Etat.Etablissement.EncHAD = true;
                    GererRapportsImportParam("Sections Intervenants HAD", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //Activités spécifiques MCO
                if (File.Exists(cheminTravail + "\\Param_Act_Spec_MCO.txt"))
                {
                    // The same list service handles four list types, chosen by the
                    // TypeTableSAListe value given to its constructor.
                    dsControlTempo = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO).ImporterSABaseListCheckBox(cheminTravail + "\\Param_Act_Spec_MCO.txt", true);
                    GererRapportsImportParam("Activités spécifiques MCO", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //Activités spécifiques SSR
                if (File.Exists(cheminTravail + "\\Param_Act_Spec_SSR.txt"))
                {
                    dsControlTempo = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR).ImporterSABaseListCheckBox(cheminTravail + "\\Param_Act_Spec_SSR.txt", true);
                    GererRapportsImportParam("Activités spécifiques SSR", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                    // SanitaireSSR is set only after the import succeeds; an exception in the
                    // import skips it and rolls everything back.
                    Etat.Etablissement.SanitaireSSR = true;
                }

                //Consultations externes
                if (File.Exists(cheminTravail + "\\Param_Consult_Externe.txt"))
                {
                    // Consultations are deleted by SupprimerParId but by no branch of
                    // SupprimerParametrage.
                    dsControlTempo = new SABAseSrv(SABAseSrv.TypeTableSAListe.ConsultSoinsExt).ImporterSABaseListCheckBox(cheminTravail + "\\Param_Consult_Externe.txt", true);
                    GererRapportsImportParam("Consultations et soins externes", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }

                //Budgets annexes
                if (File.Exists(cheminTravail + "\\Param_Budget_Annexe.txt") && Etat.Etablissement.EtablissementPublic)
                {
                    // Runs only for a public establishment. For a non-public one the file is
                    // skipped, no report line is added, and the cleanup removes any budgets
                    // annexes.
                    dsControlTempo = new SABAseSrv(SABAseSrv.TypeTableSAListe.BudgetsAnnexes).ImporterSABaseListCheckBox(cheminTravail + "\\Param_Budget_Annexe.txt", true);
                    GererRapportsImportParam("Budgets annexes", dsControlTempo, ref dtRapportSynth, ref dtRapportDetails);
                }
               
                // Persists the flags set above. Enregistrer sees the open transaction, so the
                // commit that follows covers the cleanup, the imports and this save together.
                Enregistrer((EtablissementENC)Etat.Etablissement);
                if (isTransactionLocale)
                    Etat.BaseArcanh.ValiderTransaction();

                //Constitution du dsControleGlobal qui sera utilisé pour affiché les rapports
                rapportSynth.DonneesRapport = dtRapportSynth;
                // The footer applies to the synthesis report only; the detail report has none.
                rapportSynth.PiedDePage = "Le paramétrage a été importé. Merci de le vérifier et de l'ajuster si nécessaire";
                // The synthesis report is added first and the detail report second; the detail
                // report is added even when its table has no rows.
                AjouterRapportDsControl(ref dsControlGlobal, rapportSynth);
                
                rapportDetail.DonneesRapport = dtRapportDetails;
                AjouterRapportDsControl(ref dsControlGlobal, rapportDetail);

            }
            catch (ArcanhException exArcanh)
            {
                // Rollback happens only when the transaction belongs to this call; otherwise the
                // caller's transaction is left for the caller to end.
                if (isTransactionLocale)
                    Etat.BaseArcanh.AnnulerTransaction();
                throw exArcanh;
            }
            catch (Exception ex)
            {
                // Any non-application exception, including failures inside the section services,
                // is wrapped with the label of this operation.
                if (isTransactionLocale)
                    Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "Import du paramétrage");
            }
            finally
            {
                // Closes the identity reader when an exception leaves it open.
                if (readerTxt != null)
                    readerTxt.Close();
            }
            // Reached only on success; every failure path rethrows.
            return dsControlGlobal;
        }

        /// <summary>
        /// Adds one synthesis row for the section, plus one detail row per ERREUR row. A section
        /// with zero blocking errors but one non-blocking ERREUR row still gets "Importé mais des
        /// alertes existent", because both counts must be zero for "Importé".
        /// </summary>
        private void GererRapportsImportParam(string nomSection, dsControle dsTemp, ref DataTable dtRapportSynth, ref DataTable dtRapportDetails)
        {
            dtRapportSynth.Rows.Add(new object[] { nomSection, (dsTemp.NombreErreurBloquante == 0 && dsTemp.ERREUR.Rows.Count == 0 ? "Importé" : "Importé mais des alertes existent") }); 
            foreach (dsControle.ERREURRow itemDS in dsTemp.ERREUR.Rows)
            {
                // The "Importée" column is "Non" for a blocking error and "Oui" otherwise, and the
                // first column is prefixed with the section name, such as "Budgets annexes - "
                // plus the control name.
                dtRapportDetails.Rows.Add(new object[] {nomSection + " - " + itemDS.NomControle, itemDS.Erreur, (itemDS.Bloquant ? "Non" : "Oui") }); 
            }
        }

        /// <summary>
        /// Obtient tous les etablissements.
        /// </summary>
        /// <returns></returns>
        public QuateviaList<EtablissementENC> ObtenirLesEtablissements()
        {
            // Stays null only if an exception occurs, and an exception is always rethrown, so
            // callers get a list, which may be empty.
            QuateviaList<EtablissementENC> etablissements = null;
            try
            {
                //On crée la table si elle n'existe pas               
                if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.ETABLISSEMENT_TABLE))
                    Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.ETABLISSEMENT_CREATE_TABLE);

                // Each row is mapped by column position, so the column order of
                // ETABLISSEMENT_SELECT must match the indexes used in TransformationEnObjetMetier.
                etablissements = TransformationListObjetMetier(Etat.BaseArcanh.Selection(RequetesArcanh.ETABLISSEMENT_SELECT));          
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirLesEtablissements");
            }
            return etablissements;
        }

        /// <summary>
        /// Retourne l'ID le plus grand d'une séquence validée.
        /// </summary>
        /// <returns></returns>
        public Int64 DerniereSequence()
        {
            // The scalar is unboxed directly to Int64, so the query must return a 64-bit integer
            // value. DupliquerEtablissement relies on this to find the row it has just inserted.
            return (Int64)Etat.BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, RequetesArcanh.ETABLISSEMENT_TABLE));
        }
        /// <summary>
        /// Enregistre un établissement
        /// </summary>
        /// <returns></returns>
        public void Enregistrer(EtablissementENC etab)
        {
            // Tracks whether this call opened the transaction; when called from
            // ImporterParametrage or DupliquerEtablissement, it joins their transaction instead of
            // committing.
            bool isTransactionLocale = false;
            try
            {
                isTransactionLocale = !Etat.BaseArcanh.TransactionExiste();
                if (isTransactionLocale)
                    Etat.BaseArcanh.DemarrerTransaction();
                // Creates the table on first use so that the lookup and the write below have a
                // table to work on.
                CreationTable();
                // The stored row, read before the update, is the state before the save.
                EtablissementENC etabAvant = etab;
                // When no stored row has this Id, as for a new row with Id -1, etabAvant stays the
                // object being saved.
                foreach (EtablissementENC item in ObtenirLesEtablissements())
                    if (item.Id == etab.Id) etabAvant = item;

                //On prépare le format de l'enregistrement
                FormatFichier f = new FormatFichier();
                string requete = "";
                // An Id of -1 marks a row not yet stored. Only the update statement gets the ID
                // field, which identifies the row to change.
                if (etab.Id == -1)
                    requete = RequetesArcanh.ETABLISSEMENT_INSERT;
                else
                {
                    requete = RequetesArcanh.ETABLISSEMENT_UPDATE;
                    f.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, etab.Id, null));
                }
                f.ChampsFormat.Add(new ChampFormat("FINESS", 0, 9, DbType.String, etab.Finess, null));
                f.ChampsFormat.Add(new ChampFormat("RaisonSociale", 0, 0, DbType.String, etab.RaisonSociale, null));
                // Enums are stored as their integer value; TransformationEnObjetMetier reads them
                // back with Convert.ToInt32 and Enum.ToObject.
                f.ChampsFormat.Add(new ChampFormat("Statut", 0, 0, DbType.String, (int)etab.StatutEtab, null));
                f.ChampsFormat.Add(new ChampFormat("Annee", 0, 0, DbType.String, etab.Annee, null));
                f.ChampsFormat.Add(new ChampFormat("SanitaireMCO", 0, 0, DbType.Boolean, etab.SanitaireMCO, null));
                f.ChampsFormat.Add(new ChampFormat("SanitaireSSR", 0, 0, DbType.Boolean, etab.SanitaireSSR, null));
                f.ChampsFormat.Add(new ChampFormat("SanitaireHAD", 0, 0, DbType.Boolean, etab.SanitaireHAD, null));
                f.ChampsFormat.Add(new ChampFormat("SanitairePSY", 0, 0, DbType.Boolean, etab.SanitairePSY, null));
                f.ChampsFormat.Add(new ChampFormat("EncMCO", 0, 0, DbType.Boolean, etab.EncMCO, null));
                f.ChampsFormat.Add(new ChampFormat("EncSSR", 0, 0, DbType.Boolean, etab.EncSSR, null));
                f.ChampsFormat.Add(new ChampFormat("EncHAD", 0, 0, DbType.Boolean, etab.EncHAD, null));
                f.ChampsFormat.Add(new ChampFormat("EnquetePSY", 0, 0, DbType.Boolean, etab.EnquetePsy, null));
                f.ChampsFormat.Add(new ChampFormat("TypeLogiciel", 0, 0, DbType.String, (int)etab.TypeLogiciel, null));
                // Insertion runs both the insert and the update statement, and a false result
                // becomes an exception that rolls back a local transaction.
                if (!Etat.BaseArcanh.Insertion(requete, f))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.ETABLISSEMENT_UPDATE));
                // The cleanup runs only for an existing row. After an insert, etab still carries
                // Id -1 in this method, so nothing is deleted.
                if(etab.Id>-1)
                    SupprimerParametrage(etab,etabAvant,false);

                if (isTransactionLocale)
                    Etat.BaseArcanh.ValiderTransaction();                        
            }
            catch (Exception ex)
            {
                if (isTransactionLocale)
                    Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "Enregistrer");
            }
        }

        /// <summary>
        /// Change le finess de l'établissement
        /// </summary>
        /// <param name="nouveauFiness">The nouveau finess.</param>
        /// <param name="etabEncours">The etab encours.</param>
        /// <returns></returns>
        public bool ModifierFiness(string nouveauFiness, EtablissementENC etabEncours)
        {
            // Returns true whenever it returns; every failure is thrown as an ArcanhException
            // instead of returning false.
            bool isModif = false;
            try
            {
                // With an empty current FINESS there is no folder name to move from, so only the
                // flag is set.
                if (etabEncours.Finess != string.Empty)
                {
                    // A folder already present under the new FINESS (another year of that
                    // establishment, or the same FINESS) is kept as it is and used from now on;
                    // the current folder is moved only when the target does not exist yet.
                    if (Directory.Exists(Etat.CheminArcanh + "etab_" + etabEncours.Finess) && !Directory.Exists(Etat.CheminArcanh + "etab_" + nouveauFiness))
                        Directory.Move(Etat.CheminArcanh + "etab_" + etabEncours.Finess, Etat.CheminArcanh + "etab_" + nouveauFiness);
                }
                isModif = true;
            }
            catch (IOException ex)
            {
                // An IOException, such as a file still open in the folder, gets a message that
                // explains the file lock.
                throw new ArcanhException("Le changement du n° Finess n'a pas abouti car un de ses fichiers est en cours d'utilisation."
                                        + "\n\nErreur : " + ex.Message, "ModifierFiness");
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ModifierFiness");
            }
            return isModif;
        }

        /// <summary>
        /// Deletes section data for etab that its flags no longer allow. With forcerTousChamp true,
        /// every family handled here is deleted and etabAvant may be null, because each test on
        /// etabAvant is short-circuited. With false, etabAvant must not be null.
        /// </summary>
        private void SupprimerParametrage(EtablissementENC etab, EtablissementENC etabAvant, bool forcerTousChamp)
        {
            try
            {
                // Budgets annexes are kept only for a public establishment, unless a full wipe is
                // forced.
                if (forcerTousChamp || !etab.EtablissementPublic)
                    new SABAseSrv(SABAseSrv.TypeTableSAListe.BudgetsAnnexes).SupprimerParIdEtablissement(etab.Id);

                // The per-section cleanup applies only when the software type is ENC. Otherwise
                // only the budgets annexes and transcoding rules apply.
                if (Etat.TypeLogicel == Etat.EnumTypeLogicel.ENC)
                {
                    // The flags are nullable, and a null flag does not equal false, so an unset
                    // EncMCO or EncHAD deletes nothing.
                    if ((forcerTousChamp) || (etab.EncMCO==false))
                        new SAC_MCOSrv().SupprimerSACParIdEtablissement(etab.Id);
                    if ((forcerTousChamp) || (etab.EncHAD==false))
                        new SAIntervenantSrv().SupprimerIntervenantsParIdEtablissement(etab.Id);

                    //Compte tenu que la dépendance est forte entre SSR et finalité SSR, il peut donc être parfois nécessaire de forcer la suppression à ces deux niveaux sur l'un ou l'autre 
                    if ((forcerTousChamp)|| (etab.EncSSR == false))
                    {
                        // SSR sections, métiers, plateaux and SSR specific activities are removed
                        // together when SSR is dropped.
                        new SAC_SSRSrv().SupprimerParIdEtablissement(etab.Id);
                        new SAMTMetierSrv().SupprimerParIdEtablissement(etab.Id);
                        new SAMTPlateauxSrv().SupprimerParIdEtablissement(etab.Id);
                        new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR).SupprimerParIdEtablissement(etab.Id);
                    }
                    else if (LibelleOfficielSrv.ListeActSpeSSRFiltre(etab).Count < LibelleOfficielSrv.ListeActSpeSSRFiltre(etabAvant).Count)
                    {
                        // With SSR kept, SSR specific activities are still cleared when the
                        // filtered official list for etab is shorter than the list for the stored
                        // row. For example, 5 entries before and 3 now clears them all.
                        new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR).SupprimerParIdEtablissement(etab.Id);
                    }

                    // Medico-technical sections are shared across MCO, SSR and HAD, so they go
                    // only when all three flags are false.
                    if (forcerTousChamp || ((etab.EncSSR == false) && (etab.EncHAD == false) && (etab.EncMCO == false)))
                        new SAMT_Srv().SupprimerSAMTParIdEtablissement(etab.Id);

                    //Compte tenu que la dépendance est forte entre MCO et CAE, il peut donc être parfois nécessaire de forcer la suppression à ces deux niveaux sur l'un ou l'autre 
                    if (forcerTousChamp || LibelleOfficielSrv.ListeActSpeMCOFiltre(etab).Count < LibelleOfficielSrv.ListeActSpeMCOFiltre(etabAvant).Count)
                        new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO).SupprimerParIdEtablissement(etab.Id);
                }

                // Transcoding links are removed when a survey field that was enrolled on the
                // stored row (etabAvant) is not enrolled on etab. For example, EncMCO true before
                // and false now triggers it.
                if (forcerTousChamp || (etabAvant.EncMCO == true && etab.EncMCO == false) || (etabAvant.EncSSR == true && etab.EncSSR == false) || (etabAvant.EncHAD == true && etab.EncHAD == false))
                    new TranscodageSrv().SupprimerCorrespAANA(etab);
                    
            }
            catch (Exception ex)
            {
                // Wraps any failure from the section services so that the calling save or import
                // rolls back.
                throw new ArcanhException(ex, "SupprimerParametrage");
            }
        }

        /// <summary>
        /// Copies an establishment and all its section data under a new year and returns the new
        /// row as read back from the table. The transaction is opened unconditionally and is
        /// committed or rolled back here.
        /// </summary>
        public EtablissementENC DupliquerEtablissement(EtablissementENC etabSource, int annee)
        {
            try
            {
                // Enregistrer and the import paths check for an existing transaction, so the save
                // below joins this one.
                Etat.BaseArcanh.DemarrerTransaction();

                // etabDest is the same object as etabSource, so the source Id is captured before
                // the Id and year are overwritten, and both rows are reloaded afterwards.
                Int64 idEtab = etabSource.Id;
                EtablissementENC etabDest = etabSource;
                etabDest.Id = -1;
                etabDest.Annee = annee;
                Enregistrer(etabDest);

                // The new row's Id is taken from the highest validated sequence value of the
                // table, read right after the insert inside the same transaction.
                Int64 idEtabNew = DerniereSequence();
                // Reloading replaces both references with fresh objects, so etabSource again has
                // its stored Id and year and etabDest has the new Id.
                foreach (EtablissementENC etab in ObtenirLesEtablissements())
                {
                    if (etab.Id == idEtab)
                        etabSource = etab;
                    else if (etab.Id == idEtabNew)
                        etabDest = etab;
                }

                //Destination
                SAC_MCOSrv sacMCOSrv = new SAC_MCOSrv();
                // Each family is read by the source Id and saved again with Id -1 and the new
                // establishment Id, so every saved item becomes a new row attached to the copy.
                QuateviaList<SAC_MCO> sacMCO = sacMCOSrv.ObtenirLesSAC(etabSource.Id);
                foreach(SAC_MCO item in sacMCO)
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    sacMCOSrv.Enregistrer(item);
                }
                SAC_SSRSrv sacSSRSrv = new SAC_SSRSrv();
                QuateviaList<SAC_SSR> sacSSR = sacSSRSrv.ObtenirLesSAC_SSR(etabSource.Id);
                foreach (SAC_SSR item in sacSSR)
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    sacSSRSrv.Enregistrer(item);
                }
                SAMT_Srv sacSAMTSrv = new SAMT_Srv();
                QuateviaList<SAMT> sacSAMT = sacSAMTSrv.ObtenirLesSAMT(etabSource.Id);
                foreach (SAMT item in sacSAMT)
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    sacSAMTSrv.Enregistrer(item);
                }
                SAMTMetierSrv sacSAMTMetierSrv = new SAMTMetierSrv();
                QuateviaList<SAMTMetier> sacSAMTMetier = sacSAMTMetierSrv.ObtenirLesSAMTMetiers(etabSource.Id);
                foreach (SAMTMetier item in sacSAMTMetier)
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    sacSAMTMetierSrv.Enregistrer(item);
                }
                SAMTPlateauxSrv sacSAMTPlateauxSrv = new SAMTPlateauxSrv();
                QuateviaList<SAMTPlateaux> sacSAMTPlateaux = sacSAMTPlateauxSrv.ObtenirLesSAMTPlateaux(etabSource.Id);
                foreach (SAMTPlateaux item in sacSAMTPlateaux)
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    sacSAMTPlateauxSrv.Enregistrer(item);
                }
                SAIntervenantSrv saIntervSrv = new SAIntervenantSrv();
                QuateviaList<SAIntervenant> saIntervs = saIntervSrv.ObtenirLesSAIntervenants(etabSource.Id);
                foreach (SAIntervenant item in saIntervs)
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    saIntervSrv.Enregistrer(item);
                }
                // The four list families are read with the whole source establishment object
                // rather than its Id.
                SABAseSrv saActSpecMCO = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO);
                foreach (SABase item in saActSpecMCO.ObtenirLesSA(etabSource))
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    saActSpecMCO.Enregistrer(item);
                }
                SABAseSrv saActSpecSSR = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR);
                foreach (SABase item in saActSpecSSR.ObtenirLesSA(etabSource))
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    saActSpecSSR.Enregistrer(item);
                }
                SABAseSrv saCAE = new SABAseSrv(SABAseSrv.TypeTableSAListe.ConsultSoinsExt);
                foreach (SABase item in saCAE.ObtenirLesSA(etabSource))
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    saCAE.Enregistrer(item);
                }
                SABAseSrv saBdgAnx = new SABAseSrv(SABAseSrv.TypeTableSAListe.BudgetsAnnexes);
                foreach (SABase item in saBdgAnx.ObtenirLesSA(etabSource))
                {
                    item.Id = -1;
                    item.IdEtab = etabDest.Id;
                    saBdgAnx.Enregistrer(item);
                }
                
                // The copy is committed only after every family has been copied; any failure rolls
                // back the new row as well.
                Etat.BaseArcanh.ValiderTransaction();
                return etabDest;
            }
            catch (Exception ex)
            {
                // Rolls back even when the transaction was opened earlier by a caller.
                Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "DupliquerEtablissement");
            }
        }
        
        /// <summary>
        /// Supprimers un établissement par id.
        /// </summary>
        /// <param name="id">The id.</param>
        public void SupprimerParId(Int64 id)
        {
            // Deletes the establishment and all of its dependent data, with dependent rows removed
            // before the establishment row.
            bool isTransactionLocale = false;
            try
            {
                isTransactionLocale = !Etat.BaseArcanh.TransactionExiste();
                if (isTransactionLocale)
                    Etat.BaseArcanh.DemarrerTransaction();
                // When the establishment table does not exist, nothing is deleted.
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.ETABLISSEMENT_TABLE))
                {
                    // A single ID parameter is reused by both the data_stream delete and the
                    // establishment delete.
                    FormatFichier f = new FormatFichier();
                    f.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, id, null));

                    // Children go first, so the establishment row is deleted last, after every
                    // table that refers to it by establishment Id.
                    new SAC_MCOSrv().SupprimerSACParIdEtablissement(id);
                    new SAC_SSRSrv().SupprimerParIdEtablissement(id);                    
                    new SAMTMetierSrv().SupprimerParIdEtablissement(id);
                    new SAMTPlateauxSrv().SupprimerParIdEtablissement(id);
                    new SAMT_Srv().SupprimerSAMTParIdEtablissement(id);
                    new SAIntervenantSrv().SupprimerIntervenantsParIdEtablissement(id);

                    new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO).SupprimerParIdEtablissement(id);
                    new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR).SupprimerParIdEtablissement(id);
                    new SABAseSrv(SABAseSrv.TypeTableSAListe.BudgetsAnnexes).SupprimerParIdEtablissement(id);
                    new SABAseSrv(SABAseSrv.TypeTableSAListe.ConsultSoinsExt).SupprimerParIdEtablissement(id);
                    // The data_stream rows are deleted only when that table exists, and a false
                    // result from the delete aborts the whole removal.
                    if (Etat.BaseArcanh.VerificationTableExist("data_stream") && !Etat.BaseArcanh.ExecuterRequete("delete from data_stream where IdEtab=@ID", f))
                        throw new Exception("Erreur à la suppression du classeur");


                    // A failed delete throws with the statement text as its message, which rolls
                    // back a local transaction.
                    if (!Etat.BaseArcanh.ExecuterRequete(RequetesArcanh.ETABLISSEMENT_DELETE, f))
                        throw new Exception(RequetesArcanh.ETABLISSEMENT_DELETE);
                }

                if (isTransactionLocale)//Valide la transaction que si cette fonction l'a locale
                    Etat.BaseArcanh.ValiderTransaction();
            }
            catch (Exception ex)
            {
                if (isTransactionLocale)
                    Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "SupprimerParId");
            }
        }

        /// <summary>
        /// Supprimers tous les établissements.
        /// </summary>
        public void SupprimerTous()
        {
            try
            {
                // Drops the whole establishment table; the section tables are not touched here.
                // The table is recreated on next use by CreationTable or ObtenirLesEtablissements.
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.ETABLISSEMENT_TABLE) && !Etat.BaseArcanh.DropTable(string.Format(Requetes.DROP_TABLE, RequetesArcanh.ETABLISSEMENT_TABLE)))
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, RequetesArcanh.ETABLISSEMENT_TABLE));
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerEtab");
            }
        }

        /// <summary>
        /// Créations les tables de la base
        /// </summary>
        private void CreationTable()
        {
            // The table is created only when missing; a false result from the creation is turned
            // into an exception.
            try
            {
                //On crée la table si elle n'existe pas               
                if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.ETABLISSEMENT_TABLE) && !Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.ETABLISSEMENT_CREATE_TABLE))
                        throw new Exception(string.Format(MessageErreur.ERR_CREATION_TABLE, RequetesArcanh.ETABLISSEMENT_TABLE));
            }
            catch (Exception ex)
            {
                // Wraps the failure with this method's label so the caller's rollback covers it.
                throw new ArcanhException(ex, "CreationTable");
            }
        }

        /// <summary>
        /// Builds an establishment from one row read by position: 0 Id, 1 FINESS, 2 name, 3 status,
        /// 4 year, 5 to 8 activity flags, 9 to 12 survey flags, 13 software type.
        /// </summary>
        private EtablissementENC TransformationEnObjetMetier(List<object> donnees)
        {
            EtablissementENC etab = new EtablissementENC();
            try
            {
                etab.Id = Convert.ToInt64(donnees[0]);
                etab.Finess = Convert.ToString(donnees[1]);
                etab.RaisonSociale = Convert.ToString(donnees[2]);
                // Enum.ToObject accepts any integer, so a stored value with no matching member
                // still yields a status.
                etab.StatutEtab = (EtablissementENC.EnumStatutEtab)Enum.ToObject(typeof(EtablissementENC.EnumStatutEtab), Convert.ToInt32(donnees[3]));
                etab.Annee = Convert.ToInt32(donnees[4]) ;
                // A DBNull flag becomes null rather than false, which matters to the == false
                // tests in SupprimerParametrage.
                etab.SanitaireMCO = donnees[5].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[5]);
                etab.SanitaireSSR = donnees[6].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[6]);
                etab.SanitaireHAD = donnees[7].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[7]);
                etab.SanitairePSY = donnees[8].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[8]);
                etab.EncMCO = donnees[9].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[9]);
                etab.EncSSR = donnees[10].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[10]);
                etab.EncHAD = donnees[11].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[11]);
                etab.EnquetePsy = donnees[12].Equals(DBNull.Value) ? null : (bool?)Convert.ToBoolean(donnees[12]);
                // The software type is stored as an integer and restored the same way as the
                // status.
                etab.TypeLogiciel = (Etat.EnumTypeLogicel)Enum.ToObject(typeof(Etat.EnumTypeLogicel), Convert.ToInt32(donnees[13]));
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformationEnObjetMetier");
            }
            return etab;
        }
       
        /// <summary>
        /// Maps each row in order; one bad row aborts the whole list with an exception.
        /// </summary>
        private QuateviaList<EtablissementENC> TransformationListObjetMetier(List<List<object>> list)
        {
            QuateviaList<EtablissementENC> etablissements = new QuateviaList<EtablissementENC>();
            try
            {
                foreach (List<object> donnees in list)
                {
                    etablissements.Add(TransformationEnObjetMetier(donnees));
                }
            }
            catch (Exception ex)
            {
                // Wraps the failure, so an error inside TransformationEnObjetMetier ends up
                // wrapped twice.
                throw new ArcanhException(ex, "TransformationListObjetMetier");
            }
            return etablissements;
        }

        /// <summary>
        /// Writes the current establishment as key;value lines in the system default encoding, the
        /// same form and encoding that ImporterParametrage reads. The file is overwritten, not
        /// appended.
        /// </summary>
        internal void GenererFichierExportParam(string nomFicExport)
        {
            // Created before the try block, so a failure to open the file propagates without
            // reaching the finally block.
            StreamWriter writer = new StreamWriter(nomFicExport, false, Encoding.Default);
            try
            {
                EtablissementENC etab = (EtablissementENC)Etat.Etablissement;
                // The year written is Etat.Annee, not the Annee stored on the establishment.
                writer.WriteLine("ANNEE;" + Etat.Annee);
                writer.WriteLine("FINESS;" + etab.Finess);
                writer.WriteLine("RAISON_SOCIALE;" + etab.RaisonSociale);
                // The status is concatenated as its enum member name, while the table stores it as
                // an integer.
                writer.WriteLine("STATUT;" + etab.StatutEtab);
                // Writes 1 only for true; false and null both give 0. These ACTIVITE lines match
                // the exact strings that ImporterParametrage looks for.
                writer.WriteLine("ACTIVITE_MCO;" + (etab.SanitaireMCO == true ? "1" : "0"));
                writer.WriteLine("ACTIVITE_SSR;" + (etab.SanitaireSSR == true ? "1" : "0"));
                writer.WriteLine("ACTIVITE_HAD;" + (etab.SanitaireHAD == true ? "1" : "0"));
                writer.WriteLine("ACTIVITE_PSY;" + (etab.SanitairePSY == true ? "1" : "0"));
                // ImporterParametrage does not read the ENC lines; it sets those flags from the
                // section files that are present instead.
                writer.WriteLine("ENC_MCO;" + (etab.EncMCO == true ? "1" : "0"));
                writer.WriteLine("ENC_SSR;" + (etab.EncSSR == true ? "1" : "0"));
                writer.WriteLine("ENC_HAD;" + (etab.EncHAD == true ? "1" : "0"));
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Flushing and closing in finally writes buffered lines even when a WriteLine
                // fails part way.
                writer.Flush();
                writer.Close();
            }
        }
    }
}
