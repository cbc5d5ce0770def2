/*
 * Stores and maintains the SAMT métier entries of each establishment in one database table,
 * reached through Etat.BaseArcanh. Every write path first calls CreationTableSAMTMetiers, while
 * reads and deletes check that the table exists and otherwise return an empty list or do nothing.
 * Reading rebuilds entries from raw rows and attaches the official label that matches each code.
 * Import runs in two stages: ControlerFichierSAMT checks every line, records errors in a
 * dsControle report and copies accepted lines to a temporary file. ImporterSAMT then bulk-inserts
 * that file only when no line failed, inside a transaction it opens only if none is open. Export
 * writes each entry back out as a semicolon-separated line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;
using Quatevia.Arcanh.Domaine;
using System.Data;
using DAL = Quatevia.ArcanhBase.DAL;

namespace Quatevia.Arcanh.Service
{
    public class SAMTMetierSrv : ControlerSrv
    {
        #region Attributs
        /// <summary>
        /// Limit on the keys counted during import: the establishment's existing keys when not
        /// overwriting, plus the lines accepted so far in the file.
        /// </summary>
        public const int NB_MAX_SA = 40;
        /// <summary>
        /// Label service behind the reference codes checked during import and the official label
        /// attached to each entry that is read.
        /// </summary>
        private LibelleOfficielSrv _libelleSrv = new LibelleOfficielSrv("liste_SA_metRR");
        /// <summary>
        /// Last fetched official labels; each call to ObtenirLesSAMTMetiers or ObtenirLibellesSA
        /// overwrites it.
        /// </summary>
        private List<LibelleOfficiel> _listeSAOfficiel;
        private dsControle _dsControl = new dsControle();
        #endregion
        #region Propriétés publiques
        public dsControle DsControl
        {
            get { return _dsControl; }
            set { _dsControl = value; }
        }
        #endregion
        #region IBaseSrv Membres
        /// <summary>
        /// An Id of -1 selects the insert query; any other Id selects the update and adds the ID
        /// parameter ahead of the other fields. A false result from Insertion becomes an exception,
        /// and every failure is rethrown wrapped in ArcanhException.
        /// </summary>
        public void Enregistrer(SAMTMetier sa)
        {



            try
            {
                // Creating the table on demand lets the first save work against a database that
                // has no table yet.
                CreationTableSAMTMetiers();
                FormatFichier ligne = new FormatFichier();
                String requeteInsertion = "";

                if (sa.Id == -1)
                    requeteInsertion = RequetesArcanh.INSERTION_SAMTM;
                else
                {
                    requeteInsertion = RequetesArcanh.UPDATE_SAMTM;
                    ligne.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, sa.Id));
                }

                ligne.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, sa.RacineSA));
                ligne.ChampsFormat.Add(new ChampFormat("Suffixe", 0, 0, DbType.String, sa.SuffixeSaisi));
                ligne.ChampsFormat.Add(new ChampFormat("Libelle", 0, 0, DbType.String, sa.LibelleSaisi));

                ligne.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, sa.IdEtab));

                if (!Etat.BaseArcanh.Insertion(requeteInsertion, ligne))
                {
                    throw new Exception(string.Format(DAL.MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.TABLE_SAMTM));
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Enregistrer");
            }
        }
        /// <summary>
        /// Replaces the whole set for the current establishment by deleting every row and then
        /// inserting each entry again. Because one transaction covers both steps, a failed insert
        /// rolls back the delete as well. The passed objects are changed in place: afterwards their
        /// Id is -1 and their IdEtab is the current establishment.
        /// </summary>
        public void Enregistrer(QuateviaList<SAMTMetier> lstSAMT)
        {
            try
            {
                Etat.BaseArcanh.DemarrerTransaction();
                this.CreationTableSAMTMetiers();
                this.SupprimerParIdEtablissement(Etat.Etablissement.Id);


                foreach (SAMTMetier sa in lstSAMT)
                {
                    // Every row of the establishment was deleted above, so each entry, even one
                    // read from the database (which carries no IdEtab), is inserted again for it.
                    sa.Id = -1;
                    sa.IdEtab = Etat.Etablissement.Id;
                    this.Enregistrer(sa);
                }
                Etat.BaseArcanh.ValiderTransaction();
            }
            catch (Exception ex)
            {
                Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "EnregistrerListeSAMTMetier");
            }
        }

        public QuateviaList<SAMTMetier> ObtenirLesSAMTMetiers()
        {

            // Reads the entries of the establishment held in Etat.
            return ObtenirLesSAMTMetiers(Etat.Etablissement.Id);
        }

        /// <summary>
        /// Refreshes the official label cache first. If the table does not exist yet, the result is
        /// an empty list; the table is not created here and null is not returned. Rows are limited
        /// to IdEtab by the query parameter.
        /// </summary>
        public QuateviaList<SAMTMetier> ObtenirLesSAMTMetiers(long IdEtab)
        {
            QuateviaList<SAMTMetier> lstSAMTM = null;
            try
            {
                _listeSAOfficiel = this._libelleSrv.ObtenirLibellesOfficiels();

                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.TABLE_SAMTM))
                {

                    FormatFichier param = new FormatFichier();
                    param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, IdEtab));
                    lstSAMTM = TransformEnListSAMTMetiers(Quatevia.ArcanhBase.Domaine.Etat.BaseArcanh.Selection(RequetesArcanh.SELECTION_SAMTM, param));


                }
                else
                    lstSAMTM = new QuateviaList<SAMTMetier>();
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "RecupererListeSAMTMetiers");

            }
            return lstSAMTM;

        }

        /// <summary>
        /// Does nothing when the table does not exist. A false result from ExecuterRequete is
        /// raised with the query text as its message.
        /// </summary>
        public void SupprimerParId(long id)
        {
            try
            {
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.TABLE_SAMTM))
                {

                    FormatFichier param = new FormatFichier();
                    param.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int32, id));

                    if (!Etat.BaseArcanh.ExecuterRequete(string.Format(Requetes.DELETE_SA_PAR_ID, RequetesArcanh.TABLE_SAMTM), param))
                    {
                        throw new Exception(string.Format(Requetes.DELETE_SA_PAR_ID, RequetesArcanh.TABLE_SAMTM));
                    }
                }

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerParId");
            }
        }

        /// <summary>
        /// Deletes every row of one establishment and does nothing when the table is missing. Both
        /// the list save and an import with overwrite use it.
        /// </summary>
        public void SupprimerParIdEtablissement(long idEtab)
        {
            try
            {
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.TABLE_SAMTM))
                {

                    FormatFichier param = new FormatFichier();
                    param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, idEtab));

                    if (!Etat.BaseArcanh.ExecuterRequete(RequetesArcanh.SUPPRIMER_SAMTM, param))
                    {
                        throw new Exception("Erreur sur suppression dans la table " + RequetesArcanh.TABLE_SAMTM);
                    }
                }


            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerParIdEtablissement");
            }
        }

        #endregion

        /// <summary>
        /// Reloads the official labels on every call. ControlerFichierSAMT calls it once for each
        /// line that reaches the content checks.
        /// </summary>
        public List<LibelleOfficiel> ObtenirLibellesSA()
        {


            try
            {
                _listeSAOfficiel = this._libelleSrv.ObtenirLibellesOfficiels();

            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirListeSAOfficiel");
            }
            return _listeSAOfficiel;


        }


        /// <summary>
        /// Looks up by code; TransformEnListSAMTMetiers uses it to attach labels.
        /// </summary>
        public LibelleOfficiel ObtenirLibelleOfficiel(String code)
        {

            return _libelleSrv.ObtenirLibelleOfficiel(code);

        }

        public LibelleOfficiel ObtenirLibelleOfficiel(long idLib)
        {

            return _libelleSrv.ObtenirLibelleOfficiel(idLib);

        }



        /// <summary>
        /// Retourne la dernière séquence de la table
        /// </summary>
        /// <returns></returns>
        public long DerniereSequence()
        {
            // The scalar is unboxed straight to long, so the query must return a boxed Int64; any
            // other numeric type throws InvalidCastException.
            return (long)Etat.BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, RequetesArcanh.TABLE_SAMTM));
        }

        /// <summary>
        /// Returns the validation report. When any line fails, ControlerFichierSAMT returns null,
        /// nothing is written, and the report holds the errors.
        /// </summary>
        public dsControle ImporterSAMT(string nomfichier, bool ecraserDonnees)
        {
            dsControle dsReject = new dsControle();
            try
            {
                FileInfo ofichiersSA = ControlerFichierSAMT(ref dsReject, nomfichier, ecraserDonnees);

                if (ofichiersSA != null)
                {


                    // Code, Suffixe and Libelle carry positions 0, 1 and 2, the same order as
                    // SACODE, SASUFFIXE and LIBELLE in the validation, and no value. IdEtab
                    // carries -1 and the current establishment id.
                    FormatFichier param = new FormatFichier();
                    //Param pour delete  
                    param.ChampsFormat.Add(new ChampFormat("IdEtab", -1, 0, DbType.Int64, Etat.Etablissement.Id));
                    //Param pour insert
                    param.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String));
                    param.ChampsFormat.Add(new ChampFormat("Suffixe", 1, 0, DbType.String));
                    param.ChampsFormat.Add(new ChampFormat("Libelle", 2, 0, DbType.String));


                    StreamReader file = null;
                    bool isTransactionLocale = false;
                    try
                    {
                        // Joins a transaction the caller already opened. Only a transaction
                        // started here is committed or rolled back here, so an enclosing
                        // transaction stays under its owner's control.
                        isTransactionLocale = !Etat.BaseArcanh.TransactionExiste();
                        if (isTransactionLocale)
                            Etat.BaseArcanh.DemarrerTransaction();
                        CreationTableSAMTMetiers();
                        // With overwrite, the old rows are deleted in the same transaction as the
                        // insert, so a rollback restores them.
                        if (ecraserDonnees)
                            SupprimerParIdEtablissement(Etat.Etablissement.Id);
                        // Reads the temporary file of accepted lines, not the file the user
                        // supplied.
                        file = new StreamReader(ofichiersSA.FullName, Encoding.Default);
                        if (!Etat.BaseArcanh.InsertionParFichierParFormat(RequetesArcanh.INSERTION_SAMTM, file, param))
                        {
                            throw new Exception(string.Format(DAL.MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.INSERTION_SAMTM));
                        }
                        if (isTransactionLocale)
                            Etat.BaseArcanh.ValiderTransaction();
                    }
                    catch (Exception ex)
                    {
                        if (isTransactionLocale)
                            Etat.BaseArcanh.AnnulerTransaction();
                        throw ex;
                    }
                    finally
                    {
                        if (file != null)
                            file.Close();
                        // Deletes the temporary file whether the insert succeeded or failed.
                        if (ofichiersSA.Exists)
                            ofichiersSA.Delete();
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dsReject;
        }


        /// <summary>
        /// Validates the source line by line and adds each error, with its line number, to a fresh
        /// report that replaces the ref argument. Accepted lines are copied to
        /// SAMTM_IMPORT_TEMP.txt in Etat.CheminTravail, which is overwritten on each call. A single
        /// failing line makes the method return null, so import is all or nothing; the temporary
        /// file then stays on disk until the next run.
        /// </summary>
        private FileInfo ControlerFichierSAMT(ref dsControle datasetRapport, string nomfichier, bool ecraserAvantImport)
        {
            datasetRapport = new dsControle();

            datasetRapport.IdFichier = 1;
            bool isErreurLigne, isErreurFichier = false;
            int numLigne = 0;
            StreamReader file = null;
            // The path is plain concatenation, so CheminTravail must end with a directory
            // separator.
            string nomFichierTempo = Etat.CheminTravail + "SAMTM_IMPORT_TEMP.txt";
            if (!Directory.Exists(Etat.CheminTravail))
            {
                Directory.CreateDirectory(Etat.CheminTravail);
            }
            StreamWriter fichierTempo = new StreamWriter(nomFichierTempo, false, System.Text.Encoding.Default);
            int compt = 0;
            // Post-increment gives the column indices 0, 1 and 2.
            int SACODE = compt++;
            int SASUFFIXE = compt++;
            int LIBELLE = compt++;
            try
            {

                file = new StreamReader(nomfichier, System.Text.Encoding.Default);
                String line;
                ArrayList listeCodes = new ArrayList();
                // Without overwrite, the existing keys are preloaded so they count toward the
                // limit and the duplicate check. CC04 compares code plus suffix, so it matches
                // these entries only where CodeSASaisi has that same form.
                if (!ecraserAvantImport)
                {
                    foreach (SAMTMetier sa in this.ObtenirLesSAMTMetiers(Etat.Etablissement.Id))
                    {
                        listeCodes.Add(sa.CodeSASaisi);
                    }
                }

                while ((line = file.ReadLine()) != null)
                {
                    isErreurLigne = false;
                    numLigne++;
                    // Empty lines are skipped but still counted, so reported line numbers match
                    // the physical lines of the file.
                    if (!String.IsNullOrEmpty(line))
                    {
                        // Controles 1 fichier

                        if (!this.controledelimiteur(line))
                        {
                            this.AjouterErreurDsControl(ref datasetRapport, "CG001", Controle.LIB_CG001, line, true, numLigne);
                            isErreurLigne = true;
                        }
                        if (!this.controleNombreChamp(line, 3))
                        {
                            this.AjouterErreurDsControl(ref datasetRapport, "CG002", Controle.LIB_CG002, line, true, numLigne);
                            isErreurLigne = true;
                        }

                        // The line is passed by ref, so the text written to the temporary file is
                        // the line as it stands after this call.
                        string[] tab = TransformationParametre(ref line);
                        // Content checks, which index tab, run only when the delimiter and
                        // field-count checks passed.
                        if (!isErreurLigne)
                        {
                            // Example: with 38 existing keys and no overwrite, the first two valid
                            // lines are accepted, bringing the count to 40; the third line is
                            // rejected with CC06.
                            if (listeCodes.Count >= NB_MAX_SA)
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CC06", "Nombre maximal de SAMT Métiers atteint (" + NB_MAX_SA + " max)", line, true, numLigne);
                                isErreurLigne = true;
                            }
                            if (!this.controlChampNonNull(tab[SACODE]))
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CC01", "Code SA manquant", line, true, numLigne);
                                isErreurLigne = true;
                            }
                            // Controle si le code est dans le fichier des SA connus
                            bool isSACorrecte = false;
                            // Accepts the code when any reference label's Code equals it exactly
                            // under ordinal string equality.
                            foreach (LibelleOfficiel lib in this.ObtenirLibellesSA())
                            {
                                if (tab[SACODE] == lib.Code)
                                    isSACorrecte = true;
                            }
                            if (!isSACorrecte)
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CC02", "Code SA invalide par rapport à la liste de référence", line, true, numLigne);
                                isErreurLigne = true;
                            }
                            // An empty suffix is allowed; a non-empty one must pass
                            // UtilsSrv.ControlerSuffixe.
                            if (!String.IsNullOrEmpty(tab[SASUFFIXE]) && !UtilsSrv.ControlerSuffixe(tab[SASUFFIXE]))
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CC03", "Suffixe invalide : valeur possible entre 01 et 99 si non vide", line, true, numLigne);
                                isErreurLigne = true;
                            }
                            // The key is code and suffix concatenated, so code AB with suffix 01
                            // gives AB01. A repeat of an earlier accepted line in the same file is
                            // caught as well.
                            if (listeCodes.Contains(tab[SACODE] + tab[SASUFFIXE]))
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CC04", "Code SA déjà existant", line, true, numLigne);
                                isErreurLigne = true;
                            }
                            if (!this.controlChampNonNull(tab[LIBELLE]))
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CC05", "Libellé SA obligatoire", line, true, numLigne);
                                isErreurLigne = true;
                            }

                            // Only an accepted line records its key, which then counts toward
                            // the limit and the duplicate check for later lines.
                            if (!isErreurLigne)
                            {
                                fichierTempo.WriteLine(line);
                                listeCodes.Add(tab[SACODE] + tab[SASUFFIXE]);
                            }
                        }
                        // One failing line marks the whole file as failed.
                        isErreurFichier |= isErreurLigne;

                    }
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The report is saved even when reading throws, with the count of lines read so
                // far.
                this.EnregistrerDsControl(datasetRapport, isErreurFichier, numLigne);
                if (file != null)
                    file.Close();
                if (fichierTempo != null)
                    fichierTempo.Close();
            }
            if (isErreurFichier)
                return null;
            return new FileInfo(nomFichierTempo);
        }


        /// <summary>
        /// Creates the table only when missing, so repeated calls are harmless.
        /// </summary>
        private void CreationTableSAMTMetiers()
        {
            try
            {
                if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.TABLE_SAMTM))
                {
                    if (!Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.CREATION_TABLE_SAMTMetiers))
                    {
                        throw new Exception(string.Format(DAL.MessageErreur.ERR_CREATION_TABLE, RequetesArcanh.TABLE_SAMTM));
                    }
                }


            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "CreationTableSAMTMetiers");
            }
        }


        /// <summary>
        /// Expects each row's columns in the order id, code, suffix, label. IdEtab is not filled
        /// in. LibOfficiel is set only when a label with that code exists and otherwise keeps its
        /// default.
        /// </summary>
        private QuateviaList<SAMTMetier> TransformEnListSAMTMetiers(List<List<object>> list)
        {
            QuateviaList<SAMTMetier> liste = new QuateviaList<SAMTMetier>();
            try
            {
                foreach (List<object> tab in list)
                {
                    SAMTMetier sa = new SAMTMetier();

                    sa.Id = Convert.ToInt32(tab[0]);
                    sa.RacineSA = tab[1].ToString();
                    sa.SuffixeSaisi = tab[2].ToString();
                    sa.LibelleSaisi = tab[3].ToString();
                    LibelleOfficiel lo = ObtenirLibelleOfficiel(sa.RacineSA);
                    if (lo != null)
                    {
                        sa.LibOfficiel = lo;
                    }

                    liste.Add(sa);

                }
            }


            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformEnListSAMTMetiers");
            }

            return liste;
        }

        /// <summary>
        /// Copies only the code, suffix and label into the SAMTM table of dsExport; Id and the
        /// official label are dropped.
        /// </summary>
        public dsExport TransformerEnDataSet(QuateviaList<SAMTMetier> listeSAMTM)

        {
            dsExport ds = new dsExport();
            try
            {
                foreach (SAMTMetier samtm in listeSAMTM)
                {
                    dsExport.SAMTMRow dsRow = ds.SAMTM.NewSAMTMRow();

                    dsRow.RacineSA = samtm.RacineSA;
                    dsRow.SuffixeSA = samtm.SuffixeSaisi;
                    dsRow.Libelle = samtm.LibelleSaisi;

                    ds.SAMTM.Rows.Add(dsRow);
                }
                return ds;



            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformerEnDataSet");
            }
        }


        /// <summary>
        /// The target file is created or truncated before the try block. A separate service
        /// instance reads the entries, leaving this instance's label cache untouched. Each entry
        /// becomes one line of the form code;suffix;label.
        /// </summary>
        public void GenererFichierExportParam(String nomFicExport)
        {
            StreamWriter fs = new StreamWriter(nomFicExport, false, System.Text.Encoding.Default);
            try
            {

                SAMTMetierSrv sasrv = new SAMTMetierSrv();
                QuateviaList<SAMTMetier> listeSAMTM = sasrv.ObtenirLesSAMTMetiers(Etat.Etablissement.Id);

                if (listeSAMTM == null)
                {
                    listeSAMTM = new QuateviaList<SAMTMetier>();
                }

                foreach (var sa in listeSAMTM)
                {
                    fs.WriteLine(sa.RacineSA + ";" + sa.SuffixeSaisi + ";" + sa.LibelleSaisi);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            finally
            {
                // Flushing and closing in finally keeps the written lines even when reading fails
                // part way.
                fs.Flush();
                fs.Close();
            }
        }

        #region IControlerSrv Membres


        #endregion
    }
}
