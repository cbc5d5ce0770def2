/*
 * Manages the SA intervenant codes of an establishment, kept in the intervenant table: it reads
 * them into SAIntervenant objects linked to their official label, saves or deletes single entries,
 * exports them to a semicolon-separated file and imports them from a file. An import runs in two
 * passes: ControlerFichierIntervenant checks every line, records errors and warnings in a
 * dsControle report and copies the accepted lines to a temp file in the work folder.
 * ImporterSAIntervenant then bulk-inserts that temp file inside a transaction, first deleting the
 * establishment's rows when asked to overwrite. The official SA list is cached in
 * _listeSAOfficiel, which the reading methods reload and the import checks reuse. The table is
 * created on demand before reading or writing.
 */
namespace Quatevia.Arcanh.Service
{
    #region Using

    using Quatevia.Arcanh.Domaine;
    using Quatevia.ArcanhBase.Common;
    using Quatevia.ArcanhBase.DAL;
    using Quatevia.ArcanhBase.Domaine;
    using Quatevia.ArcanhBase.Service;
    using Quatevia.ArcanhBase.Service.ImportFichier;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;


    #endregion

    /// <summary>
    /// Service unique de la liste des SAI valide
    /// </summary>
    public class SAIntervenantSrv : ControlerSrv
    {
        /// <summary>
        /// Limit on the number of SA codes per establishment during an import. Codes already in the
        /// table count toward it unless the import overwrites them.
        /// </summary>
        public const int NB_MAX_SA = 40;

        /// <summary>
        /// Gives access to the official labels of the named reference list. It is used both for the
        /// code check at import and to attach a LibelleOfficiel to each record read.
        /// </summary>
        LibelleOfficielSrv _libelleSrv = new LibelleOfficielSrv("Liste_SA_Intervenants");

        /// <summary>
        /// Cache of the official SA list. It is filled by ObtenirLesSAIntervenants on every call,
        /// or lazily by ObtenirLibellesSA, and is then reused for each line checked during an
        /// import.
        /// </summary>
        private List<LibelleOfficiel> _listeSAOfficiel;

        #region Public

        /// <summary>
        /// Obtenir les SAI de l'établissement courant
        /// </summary>
        /// <returns></returns>
        public QuateviaList<SAIntervenant> ObtenirLesSAIntervenants()
        {
            // Delegates with the id of the establishment held in the shared state.
            return ObtenirLesSAIntervenants(Etat.Etablissement.Id);
        }

        /// <summary>
        /// Obtenir les SAI de l'établissement en parametre
        /// </summary>
        /// <returns></returns>
        public QuateviaList<SAIntervenant> ObtenirLesSAIntervenants(long idEtab)
        {
            QuateviaList<SAIntervenant> liste = null;
            try
            {
                // The table is created if it is missing, so a first read returns an empty list
                // instead of failing. The boolean result of the creation is not checked here,
                // unlike in CreationTable.
                if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.INTERVENANT_TABLE))
                {
                    Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.INTERVENANT_CREATE_TABLE);
                }
                // Reloaded on every read so that the label lookups done while mapping rows and the
                // later import checks use the current reference list.
                _listeSAOfficiel = _libelleSrv.ObtenirLibellesOfficiels();
                FormatFichier opts = new FormatFichier();
                // The only query parameter is the establishment id, so only that establishment's
                // rows are returned.
                opts.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));
                // Each row arrives as a positional list of values and is mapped by
                // TransformationEnObjetMetier, which relies on the column order of the select
                // query.
                liste = TransformationListObjetMetier(Etat.BaseArcanh.Selection(RequetesArcanh.INTERVENANT_SELECT, opts));
            }
            catch (Exception ex)
            {
                // Any failure, including a table-creation or label-loading error, is wrapped with
                // the operation name.
                throw new ArcanhException(ex, "ObtenirLesIntervenants");
            }
            return liste;
        }

        /// <summary>
        /// Loads the official list only if no earlier call has filled the cache, so repeated calls
        /// inside the import loop do not query the reference list again.
        /// </summary>
        public List<LibelleOfficiel> ObtenirLibellesSA()
        {
            try
            {
                if (_listeSAOfficiel == null)
                {
                    _listeSAOfficiel = _libelleSrv.ObtenirLibellesOfficiels();
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirListeSAOfficiel");
            }
            return _listeSAOfficiel;
        }

        /// <summary>
        /// Lookup by code. TransformationEnObjetMetier uses it with the SA root of each row.
        /// </summary>
        public LibelleOfficiel ObtenirLibelleOfficiel(string code)
        {
            return _libelleSrv.ObtenirLibelleOfficiel(code);
        }

        public LibelleOfficiel ObtenirLibelleOfficiel(long idLib)
        {
            return _libelleSrv.ObtenirLibelleOfficiel(idLib);
        }

        /// <summary>
        /// The sequence query template is formatted with the intervenant table name, and the scalar
        /// result is cast directly to long.
        /// </summary>
        public long DerniereSequence()
        {
            return (long)Etat.BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, RequetesArcanh.INTERVENANT_TABLE));
        }

        /// <summary>
        /// Importer les SAI depuis un fichier externe
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <param name="ecraserDonnees"></param>       
        /// <returns></returns>
        public dsControle ImporterSAIntervenant(
            string nomfichier, 
            bool ecraserDonnees, 
            bool importNmoins1)
        {            
            // The report is created here, but ControlerFichierIntervenant replaces it through the
            // ref parameter, so the instance returned is the one the check filled.
            ImportFichierClasseurSrv isrv = new ImportFichierClasseurSrv();            
            dsControle datasetRapport = new dsControle();

            try
            {
                FileInfo fichierControle = null;
                // Returns null when blocking errors were found outside the prior-year mode, and
                // then nothing is inserted and only the report is returned. Otherwise it returns
                // the temp file, which holds only the accepted lines.
                fichierControle = ControlerFichierIntervenant(ref datasetRapport, nomfichier, ecraserDonnees, importNmoins1);               
                if (fichierControle != null)
                {
                    FormatFichier opts = new FormatFichier();                    
                    // The establishment id is given the index -1 and a fixed value, so it is not
                    // read from a column. The next five fields map to columns 0 to 4, which match
                    // the five columns the check copied unchanged.
                    opts.ChampsFormat.Add(new ChampFormat("idEtab", -1, 0, DbType.Int64, Etat.Etablissement.Id));
                    opts.ChampsFormat.Add(new ChampFormat("Code_Saisi", 0, 0, DbType.String));
                    opts.ChampsFormat.Add(new ChampFormat("Suffixe_Saisi", 1, 0, DbType.String));
                    opts.ChampsFormat.Add(new ChampFormat("Libelle_Saisi", 2, 0, DbType.String));
                    opts.ChampsFormat.Add(new ChampFormat("type_intervenant", 3, 0, DbType.Int32));
                    opts.ChampsFormat.Add(new ChampFormat("Suivi_Sejour", 4, 0, DbType.Int32));
                    StreamReader sr = null;
                    bool traitementTransaction = false;
                    try
                    {
                        // A transaction is opened, committed or rolled back here only if none was
                        // already open. A caller that owns a transaction keeps control of it.
                        traitementTransaction = !Etat.BaseArcanh.TransactionExiste();
                        if (traitementTransaction)
                        {
                            Etat.BaseArcanh.DemarrerTransaction();
                        }
                        // CreationTable throws if the table cannot be created, and the transaction
                        // is then rolled back.
                        CreationTable();
                        // When overwriting, the deletion runs inside the same transaction as the
                        // insert. If the insert fails and this method opened the transaction, the
                        // deleted rows are restored.
                        if (ecraserDonnees && Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.INTERVENANT_TABLE))
                        {
                            SupprimerIntervenantsParIdEtablissement(Etat.Etablissement.Id);
                        }
                        // The temp file is read with the same encoding it was written with in
                        // ControlerFichierIntervenant, so its text reads back unchanged.
                        sr = new StreamReader(fichierControle.FullName, Encoding.Default);
                        // A false result is turned into an exception, so it follows the same
                        // rollback path as a thrown error.
                        if (!Etat.BaseArcanh.InsertionParFichierParFormat(RequetesArcanh.INTERVENANT_INSERT, sr, opts))
                        {
                            throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.INTERVENANT_INSERT));
                        }
                        if (traitementTransaction)
                        {
                            Etat.BaseArcanh.ValiderTransaction();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The rollback happens before rethrowing, and only for a transaction this
                        // method started.
                        if (traitementTransaction)
                        {
                            Etat.BaseArcanh.AnnulerTransaction();
                        }
                        throw ex;
                    }
                    finally
                    {
                        // The reader is closed before the delete, which releases the handle on the
                        // temp file. The temp file is removed whether the insert succeeded or
                        // failed.
                        if (sr != null)
                        {
                            sr.Close();
                        }
                        if (fichierControle.Exists)
                        {
                            fichierControle.Delete();
                        }                        
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return datasetRapport;
        }

        /// <summary>
        /// Checks the source file line by line and writes each fully valid line to
        /// SA_IMPORT_TEMP.txt in the work folder. Every finding goes into the report with its code,
        /// message, raw line and line number; a true flag marks a blocking error and false a
        /// warning. The report is saved in the finally block, even if reading fails.
        /// </summary>
        private FileInfo ControlerFichierIntervenant(ref dsControle datasetRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            // Replaces the caller's report through the ref parameter, so the caller receives this
            // new instance.
            datasetRapport = new dsControle();
            datasetRapport.IdFichier = 1;
            bool nonConforme;
            bool erreur = false;
            int ligne = 0;
            StreamReader sr = null;
            // The temp path is built by plain concatenation, so CheminTravail must end with a
            // directory separator.
            if (!Directory.Exists(Etat.CheminTravail))
            {
                Directory.CreateDirectory(Etat.CheminTravail);
            }
            // Opened with append set to false, so the file left by a previous import is truncated.
            StreamWriter sw = new StreamWriter(Etat.CheminTravail + "SA_IMPORT_TEMP.txt", false, Encoding.Default);            
            int iSA = 0;
            int iSuffixe = 1;
            int iLibSai = 2;
            int iTypeInter = 3;
            int iSuiviSejour = 4;
            try
            {
                sr = new StreamReader(nomfichier, Encoding.Default);
                string content = null;
                ArrayList listeSA = new ArrayList();
                // When overwriting, existing codes are not loaded, because they are deleted before
                // the insert. They then count neither toward the 40-code limit nor as duplicates.
                if (!ecraserAvantImport)
                {                    
                    // This call also refreshes the cached official list used by the CC02 check
                    // below.
                    foreach (SAIntervenant sai in ObtenirLesSAIntervenants())
                    {
                        listeSA.Add(sai.CodeSASaisi);
                    }
                }
                // Every line read is counted, blank ones included. The counter gives the line
                // number in each report entry and the total passed to EnregistrerDsControl.
                while ((content = sr.ReadLine()) != null)
                {                    
                    nonConforme = false;
                    // The official code found for this line. It stays empty when no entry of the
                    // reference list matches, and CC02 tests for that.
                    ligne++;
                    string saOfficiel = "";
                    #region Controle du fichier            
                    #region CG001
                    // The CG checks validate the line's format. If either fails, the content
                    // checks below are skipped and the line gets only CG errors.
                    if (!controledelimiteur(content))
                    {
                        AjouterErreurDsControl(ref datasetRapport, "CG001", Controle.LIB_CG001, content, true, ligne);
                        nonConforme = true;
                    }
                    #endregion
                    #region CG002
                    // Five fields are expected: SA code, suffix, label, intervenant type and stay
                    // follow-up.
                    if (!controleNombreChamp(content, 5))
                    {
                        AjouterErreurDsControl(ref datasetRapport, "CG002", Controle.LIB_CG002, content, true, ligne);
                        nonConforme = true;
                    }
                    #endregion


                    // The split is always done, but decoupe is indexed up to 4 only after both
                    // format checks passed, one of which requires five fields.
                    string[] decoupe = TransformationParametre(ref content);
                    int typeInter = 0;
                    int suiviSejour = 0;
                    // Content checks run on well-formed lines only. They do not stop at the first
                    // error, so one line can report several blocking errors.
                    if (!nonConforme)
                    {                        

                        // listeSA holds the existing codes (when not overwriting) plus the codes
                        // accepted so far. For example, with 38 existing codes and three valid
                        // lines, the first two are accepted (38 then 39, reaching 40) and the
                        // third is rejected with CC11.
                        if (listeSA.Count >= NB_MAX_SA)
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC11", "Nombre maximal de SA Intervenant atteint (" + NB_MAX_SA + " max).", content, true, ligne);
                            nonConforme = true;
                        }

                        #region CC01
                        // The SA root must be filled in.
                        if (!controlChampNonNull(decoupe[iSA]))
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC01", "SA intervenant manquant", content, true, ligne);
                            nonConforme = true;
                        }
                        #endregion                        
                        #region CC02
                        // Exact comparison with each official code. The suffix is not part of this
                        // comparison.
                        foreach (LibelleOfficiel sa in ObtenirLibellesSA())
                        {
                            if (decoupe[iSA] == sa.Code)
                            {
                                saOfficiel = sa.Code;
                                break;
                            }
                        }
                        // An unknown code is a blocking error either way. Only the message
                        // differs: in prior-year mode it says the section no longer exists in the
                        // current year's tree.
                        if (saOfficiel == "")
                        {
                            if (importNmoins1)
                            {
                                AjouterErreurDsControl(ref datasetRapport, "CC02", "Cette section n'existe plus dans l'arbre analytique " + Etat.Annee, content, true, ligne);
                                nonConforme = true;
                            }
                            else
                            {  
                                AjouterErreurDsControl(ref datasetRapport, "CC02", "Code SA invalide par rapport à la liste de référence", content, true, ligne);
                                nonConforme = true;
                            }
                        }

                        #endregion
                        #region CC03
                        // An empty suffix is allowed. Otherwise it must be an integer of at most
                        // two characters, so "12" passes and "123" or "a" fails.
                        if (decoupe[iSuffixe] != string.Empty)
                        {
                            if (!controlInteger(decoupe[iSuffixe]) || decoupe[iSuffixe].Length > 2)
                            {
                                AjouterErreurDsControl(ref datasetRapport, "CC03", "Suffixe SA invalide", content, true, ligne);
                                nonConforme = true;
                            }
                        }
                        #endregion
                        #region CC04
                        // The root and suffix are joined and compared with one fixed code. A match
                        // is rejected with the reason given in the CC04 message.
                        if (decoupe[iSA] + decoupe[iSuffixe] == "935310204")
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC04", "Code SA non autorisée car spécifique aux médecins intervenants en HAD hors comptabilité d’exploitation.", content, true, ligne);
                            nonConforme = true;
                        }
                        #endregion
                        #region CC05                        
                        // The duplicate check runs only when every earlier check passed. The code
                        // is reserved only once the whole line is accepted (below), so a rejected
                        // line cannot cause a later valid line to be flagged as a duplicate.
                        if (!nonConforme)
                        {                                 
                            string codeSA = decoupe[iSA] + decoupe[iSuffixe];
                            if (listeSA.Contains(codeSA))
                            {
                                AjouterErreurDsControl(ref datasetRapport, "CC05", "Code SA déjà existante", content, true, ligne);
                                nonConforme = true;
                            }
                        }
                        #endregion
                        #region CC06
                        // The label is mandatory.
                        if (!controlChampNonNull(decoupe[iLibSai]))
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC06", "Libellé de l’intervenant obligatoire", content, true, ligne);
                            nonConforme = true;
                        }
                        #endregion
                        #region CC07
                        // If parsing fails, typeInter stays 0 and the line fails CC07. For example
                        // "abc" gives 0, which is rejected.
                        int.TryParse(decoupe[iTypeInter], out typeInter);
                        if (typeInter < 1 || typeInter > 3)
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC07", "Type intervenant invalide : 1 pour Salarié, 2 pour Personnel extérieur hors intérimaire, 3 pour Intérimaire", content, true, ligne);
                            nonConforme = true;
                        }
                        #endregion
                        #region CC12 : Préconisations sur les suffixes
                        else if (typeInter == 1 && decoupe[iSuffixe] != "1")
                        {
                            // These CC12 checks run only when the type is valid, because they
                            // chain onto the CC07 check with else-if. They pass false and leave
                            // nonConforme unchanged, so they only warn. The suffix is compared as
                            // text, so type 1 with suffix "01" still warns.
                            AjouterErreurDsControl(ref datasetRapport, "CC12", "Il est préconisé que les intervants de type « personnel salarié » doivent avoir un suffixe à « 1 »", content, false, ligne);
                        }
                        else if (typeInter == 2 && decoupe[iSuffixe] != "2")
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC12", "Il est préconisé que les intervants de type « Personnel extérieur hors intérim » doivent avoir un suffixe à « 2 »", content, false, ligne);
                        }
                        else if (typeInter == 3 && decoupe[iSuffixe] != "3")
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC12", "Il est préconisé que les intervants de type « Personnel intérimaire » doivent avoir un suffixe à « 3 »", content, false, ligne);
                        }
                        #endregion
                        #region CC08
                        // As with the type, an unparsable value leaves 0 and is rejected. Only 1
                        // and 2 are accepted.
                        int.TryParse(decoupe[iSuiviSejour], out suiviSejour);
                        if (suiviSejour < 1 || suiviSejour > 2)
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC08", "Type de suivi au séjour invalide : 1 Suivi des minutes, 2 Suivi des montants", content, true, ligne);
                            nonConforme = true;
                        }
                        #endregion

                        #region CC09
                        // Type 1 requires follow-up 1 and type 2 requires follow-up 2; type 3 may
                        // use either. For example, type 1 with follow-up 2 passes CC08 but fails
                        // CC09.
                        if (typeInter == 1 && suiviSejour != 1)
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC09", "Type de suivi au séjour égal à 1 pour les personnels salarié (type intervenant = 1)", content, true, ligne);
                            nonConforme = true;
                        }
                        #endregion

                        #region CC10
                        if (typeInter == 2 && suiviSejour != 2)
                        {
                            AjouterErreurDsControl(ref datasetRapport, "CC10", "Type de suivi au séjour égal à 2 pour les personnels extérieur hors intérimaire (type intervenant = 2)", content, true, ligne);
                            nonConforme = true;
                        }
                        #endregion

                        if (!nonConforme)
                        {
                            // Only fully valid lines go to the temp file, written exactly as read
                            // so the importer reads the same columns, and reserve their code.
                            sw.WriteLine(content);
                            listeSA.Add(decoupe[iSA] + decoupe[iSuffixe]);
                        }
                    }
                    #endregion
                    // erreur becomes true as soon as one line has a blocking error and never goes
                    // back to false. Warnings do not set it.
                    erreur |= nonConforme;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The report is saved even when reading throws, with the lines counted up to that
                // point.
                EnregistrerDsControl(datasetRapport, erreur, ligne);
                if (sr != null)
                {
                    sr.Close();
                }
                if (sw != null)
                {
                    sw.Close();
                }
            }

            // In prior-year mode, blocking errors are only reported and the valid lines are still
            // imported. Otherwise a single blocking error cancels the whole import.
            if (erreur && !importNmoins1)
            {
                return null;
            }
            else
            {
                // Returned even when no line was valid, in which case the temp file is empty.
                return new FileInfo(Etat.CheminTravail + "SA_IMPORT_TEMP.txt");
            }
        }

        public dsExport TransformerEnDataSet(QuateviaList<SAIntervenant> listeSA)
        {
            dsExport ds = new dsExport();
            try
            {
                // A null list would make this foreach throw, and the exception is wrapped with the
                // method name.
                foreach (SAIntervenant info in listeSA)
                {
                    dsExport.SA_INTERVRow row = ds.SA_INTERV.NewSA_INTERVRow();
                    row.RacineSA = info.RacineSA;
                    row.SuffixeSA = info.SuffixeSaisi;
                    row.LibelleSA = info.LibelleSaisi;
                    // TypeIntervenant and SuiviSejour are nullable. A missing value becomes an
                    // empty string through Nullable ToString.
                    row.TypeSA = info.TypeIntervenant.ToString();
                    row.SuiviSejour = info.SuiviSejour.ToString();
                    ds.SA_INTERV.Rows.Add(row);
                }
                return ds;
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformerEnDataSet");
            }
        }

        /// <summary>
        /// Permet de generer un fichier d'export avec les SA intervenants de l'établissement courant
        /// </summary>
        /// <param name="nomFicExport">chemin du fichier d'export généré</param>        
        public void GenererFichierExportParam(string nomFicExport)
        {
            // The writer is created before the try block, so a failure to open the file propagates
            // with nothing to close. An existing file is overwritten.
            StreamWriter sw = new StreamWriter(nomFicExport, false, Encoding.Default);
            try
            {
                dsExport dsResult = TransformerEnDataSet(ObtenirLesSAIntervenants());
                // Columns are written in the order of the SA_INTERV table's columns, not the order
                // in which the row fields were assigned.
                foreach (DataRow row in dsResult.Tables["SA_INTERV"].Rows)
                {
                    object[] rowValues = new object[row.ItemArray.Length];
                    string format = "";
                    // Builds a format string with semicolons between the placeholders and none
                    // after the last one. For example, three columns give "{0};{1};{2}".
                    for (int icol = 0; icol < row.ItemArray.Length; icol++)
                    {
                        rowValues[icol] = row[icol];
                        if (icol != row.ItemArray.Length - 1)
                        {
                            format += "{" + icol.ToString() + "};";
                        }
                        else
                        {
                            format += "{" + icol.ToString() + "}";
                        }
                    }
                    // Null values format as empty fields, so every line keeps the same number of
                    // separators.
                    sw.WriteLine(string.Format(format, rowValues));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Flushing and closing in the finally block also writes out the lines produced
                // before an error.
                sw.Flush();
                sw.Close();
            }
        }
        
        public void Enregistrer(SAIntervenant interv)
        {
            try
            {
                CreationTable();
                FormatFichier format = new FormatFichier();
                string requete;
                // An Id of -1 marks an entry not yet saved, which is inserted. Any other Id
                // updates the existing row.
                if (interv.Id == -1)
                {
                    requete = RequetesArcanh.INTERVENANT_INSERT;
                }
                else
                {
                    requete = RequetesArcanh.INTERVENANT_UPDATE;
                    // For an update, the ID parameter is added before the other fields.
                    format.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, interv.Id));
                }                
                format.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, interv.IdEtab));                
                format.ChampsFormat.Add(new ChampFormat("Code_Saisi", 0, 20, DbType.String, interv.RacineSA));
                format.ChampsFormat.Add(new ChampFormat("Suffixe_Saisi", 0, 5, DbType.String, interv.SuffixeSaisi));                
                format.ChampsFormat.Add(new ChampFormat("libelle_saisi", 0, 255, DbType.String, interv.LibelleSaisi));
                format.ChampsFormat.Add(new ChampFormat("type_intervenant", 0, 0, DbType.Int32, interv.TypeIntervenant));                
                format.ChampsFormat.Add(new ChampFormat("suivi_sejour", 0, 0, DbType.Int32, interv.SuiviSejour));        
                // The same Insertion call runs the insert or the update query, and a false result
                // becomes an exception.
                if (!Etat.BaseArcanh.Insertion(requete, format))
                {
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.INTERVENANT_UPDATE));
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Enregistrer");
            }
        }

        public void SupprimerParId(long id)
        {
            try
            {
                // If the table does not exist, this does nothing and raises no error.
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.INTERVENANT_TABLE))
                {
                    FormatFichier format = new FormatFichier();
                    format.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int32, id));
                    if (!Etat.BaseArcanh.ExecuterRequete(RequetesArcanh.INTERVENANT_DELETE, format))
                    {
                        throw new Exception(RequetesArcanh.INTERVENANT_DELETE);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerParId");
            }
        }

        public void SupprimerIntervenantsParIdEtablissement(long idEtab)
        {
            try
            {
                // Deletes every row of the given establishment. If the table does not exist, it
                // does nothing.
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.INTERVENANT_TABLE))
                {
                    string requete = "delete from " + RequetesArcanh.INTERVENANT_TABLE + " where IdEtab=" + idEtab;
                    if (!Etat.BaseArcanh.ExecuterRequete(requete))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, RequetesArcanh.INTERVENANT_TABLE));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Supprimer");
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// Creer la table des SA intervenants si elle n'existe pas
        /// </summary>
        private void CreationTable()
        {
            try
            {
                // Creates the table only if it is missing, so calling this before each write is
                // harmless. A failed creation becomes an exception.
                if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.INTERVENANT_TABLE))
                {
                    if (!Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.INTERVENANT_CREATE_TABLE))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_CREATION_TABLE, RequetesArcanh.INTERVENANT_TABLE));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "CreationTable");
            }
        }

        private SAIntervenant TransformationEnObjetMetier(List<object> donnees)
        {
            SAIntervenant interv = new SAIntervenant();
            try
            {
                // Reads the values by position: Id, IdEtab, root, suffix, label, type, follow-up.
                // This relies on the column order of the select query.
                interv.Id = System.Convert.ToInt64(donnees[0]);
                interv.IdEtab = System.Convert.ToInt64(donnees[1]);
                interv.RacineSA = System.Convert.ToString(donnees[2]);
                interv.SuffixeSaisi = System.Convert.ToString(donnees[3]);                
                interv.LibelleSaisi = System.Convert.ToString(donnees[4]);
                // A database null gives a null type or follow-up instead of a conversion error.
                interv.TypeIntervenant = (!donnees[5].Equals(DBNull.Value)) ? (int?)System.Convert.ToInt32(donnees[5]) : null;
                interv.SuiviSejour = (!donnees[6].Equals(DBNull.Value)) ? (int?)System.Convert.ToInt32(donnees[6]) : null;

                // One label lookup per row, using the root only. LibOfficiel is left unset when no
                // official code matches.
                LibelleOfficiel libOfficiel = ObtenirLibelleOfficiel(interv.RacineSA);
                if (libOfficiel!=null) {
                    interv.LibOfficiel = libOfficiel;
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformationEnObjetMetier");
            }
            return interv;
        }

        private QuateviaList<SAIntervenant> TransformationListObjetMetier(List<List<object>> list)
        {
            QuateviaList<SAIntervenant> liste = new QuateviaList<SAIntervenant>();
            try
            {
                // A conversion error on any row aborts the whole list, wrapped with this method's
                // name around the inner wrapper.
                foreach (List<object> donnees in list)
                {
                    liste.Add(TransformationEnObjetMetier(donnees));
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformationListObjetMetier");
            }
            return liste;
        }

        #endregion
    }
}
