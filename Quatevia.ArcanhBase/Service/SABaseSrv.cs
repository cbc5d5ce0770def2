/*
 * Manages one table of SA rows per TypeTableSAListe value, linking each row to an establishment
 * and an official label. The constructor fixes the table kind and builds a LibelleOfficielSrv for
 * the same kind. Reads create the table if needed, select the establishment's rows joined with the
 * label table, and map each row to SABase. Writes insert or update based on Id -1. Saving a list
 * can first delete the current establishment's rows, inside a transaction opened only when none is
 * active. Import checks a text file of one code per line against the official labels and earlier
 * lines, reports errors into a dsControle and saves the accepted entries; export writes the codes
 * back one per line.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using static Quatevia.ArcanhBase.Domaine.Etat;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service.ImportFichier;
using System.IO;

using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Common;


namespace Quatevia.ArcanhBase.Service
{
    public class SABAseSrv : ControlerSrv
    {
        /// <summary>
        /// Each value's ToString is used as a table name in the queries; of these values, only the
        /// three ActSpec kinds map to an SA type.
        /// </summary>
        public enum TypeTableSAListe { Null, ActSpecMCO, ActSpecSSR, ActSpecPSY, BudgetsAnnexes, LM, ConsultSoinsExt, LGG, ActSubs, Structure };
        private TypeTableSAListe _TypeTableSA;
        private LibelleOfficielSrv _libelleSrv;
        /// <summary>
        /// Cache of official labels, reloaded by every ObtenirLesSA call and loaded lazily by
        /// ObtenirLibellesSAOfficiel.
        /// </summary>
        private List<LibelleOfficiel> _listeSAOfficiel;
        private List<LibelleOfficiel> _listeSATous;
        private List<LibelleOfficiel> _listeSAEnc;

        /// <summary>
        /// No database access happens here; the label service is built for the same kind, so its
        /// table is paired with this one in the join.
        /// </summary>
        public SABAseSrv(TypeTableSAListe typeTableSA)
        {
            _TypeTableSA = typeTableSA;
            _libelleSrv = new LibelleOfficielSrv(_TypeTableSA);

        }

        /// <summary>
        /// Example: ActSpecSSR gives ACTSPE_SSR, while BudgetsAnnexes, Structure or Null fall to
        /// the default and give NULL.
        /// </summary>
        public static SABase.enumTypeSA TypeSASelonTable(TypeTableSAListe typeTableSa)
        {
            switch (typeTableSa)
            {
                case TypeTableSAListe.ActSpecMCO:
                    return SABase.enumTypeSA.ACTSPE_MCO;
                case TypeTableSAListe.ActSpecSSR:
                    return SABase.enumTypeSA.ACTSPE_SSR;
                case TypeTableSAListe.ActSpecPSY:
                    return SABase.enumTypeSA.ACTSPE_PSY;
                default:
                    return SABase.enumTypeSA.NULL;
            }
        }

        #region Getter-Setter

        /// <summary>
        /// liste des SABase associees a l'etab de la session
        /// </summary>
        public List<SABase> ObtenirLesSA()
        {
            // Uses the establishment held in the session state Etat.
            return this.ObtenirLesSA(Etat.Etablissement);
        }

        public List<SABase> ObtenirLesSA(EtablissementBase etab)
        {
            List<SABase> lesSA = null;

            try
            {
                // Creating a missing table first makes a brand-new kind return an empty list
                // instead of a query error.
                if (!BaseArcanh.VerificationTableExist(_TypeTableSA.ToString()))
                {
                    BaseArcanh.CreationNouvelleTable(string.Format(Requetes.CREATE_TABLE_SA, _TypeTableSA.ToString()));
                }

                _listeSAOfficiel = _libelleSrv.ObtenirLibellesOfficiels();

                FormatFichier format = new FormatFichier();
                format.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, etab.Id));
                // The query template gets the SA table name and the label table name; the rows are
                // filtered by the IdEtab parameter, and the extra code column lets
                // TransformationEnObjetMetier attach each label.
                lesSA = TransformationListObjetMetier(BaseArcanh.Selection(string.Format(Requetes.SELECT_SA_AVEC_LIBELLE, _TypeTableSA.ToString(), _libelleSrv.NomTable), format));
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirLesSA");
            }

            return lesSA;
        }

        public List<LibelleOfficiel> ObtenirLibellesSAOfficiel()
        {
            try
            {
                // Loads only when the cache is empty; a prior ObtenirLesSA call has already filled
                // it.
                if (this._listeSAOfficiel == null)
                {
                    this._listeSAOfficiel = this._libelleSrv.ObtenirLibellesOfficiels();
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirListeSAOfficiel");
            }

            return this._listeSAOfficiel;
        }

        public LibelleOfficiel ObtenirLibelleOfficiel(string code)
        {
            return _libelleSrv.ObtenirLibelleOfficiel(code);
        }

        public LibelleOfficiel ObtenirLibelleOfficiel(long idLib)
        {
            return _libelleSrv.ObtenirLibelleOfficiel(idLib);
        }

        public long DerniereSequence()
        {
            long id;
            // The template is filled with this kind's table name to read its current sequence
            // value.
            object sequence = BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, this._TypeTableSA.ToString()));
            if (sequence == null)
            {
                id = -1;
            }
            else
            {
                // Unboxing with (long) succeeds only if the provider returned a boxed long; any
                // other numeric type throws InvalidCastException.
                id = (long)sequence;
            }
            return id;
        }
        #endregion

        public void Enregistrer(SABase sa)
        {
            try
            {
                CreationTable();
                FormatFichier format = new FormatFichier();
                string requete = "";
                // Id -1 means not yet stored and selects the insert; otherwise the update query
                // also gets the row ID as a parameter.
                if (sa.Id == -1)
                {
                    requete = string.Format(Requetes.INSERT_SA, _TypeTableSA.ToString());                    
                }
                else
                {
                    requete = string.Format(Requetes.UPDATE_SA, _TypeTableSA.ToString());
                    format.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int32, sa.Id));
                }   

                format.ChampsFormat.Add(new ChampFormat("IdLibelle", 0, 0, DbType.Int32, sa.IdLibelle));
                format.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, sa.IdEtab));

                if (!BaseArcanh.Insertion(requete, format))
                {
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, requete));
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Enregistrer");
            }
        }

        /// <summary>
        /// Opens a transaction only when none exists, so when it is called inside a caller's
        /// transaction, commit and rollback stay with that caller. When it owns the transaction, a
        /// failure partway rolls back both the deletion and any inserts already done.
        /// </summary>
        public void Enregistrer(List<SABase> listeSA, bool supprimerTous)
        {
            bool transaction = false;
            try
            {
                transaction = (!BaseArcanh.TransactionExiste());
                if (transaction)
                {
                    BaseArcanh.DemarrerTransaction();
                }

                if(supprimerTous)
                {
                    // Deletes by the session establishment's Id, not by the IdEtab carried in each
                    // SABase of the list.
                    SupprimerParIdEtablissement(Etat.Etablissement.Id);
                }

                foreach (SABase sa in listeSA)
                {
                    Enregistrer(sa);
                }
                if (transaction)
                {
                    BaseArcanh.ValiderTransaction();
                }
            }
            catch (Exception ex)
            {
                if (transaction)
                {
                    BaseArcanh.AnnulerTransaction();
                }
                
                throw new ArcanhException(ex, "Enregistrer.SABaseSrv");
            }

        }

        /// <summary>
        /// Does nothing when the table does not exist yet; a false result from ExecuterRequete
        /// becomes an exception, which the catch wraps.
        /// </summary>
        public void SupprimerParId(long id)
        {
            try
            {
                if (BaseArcanh.VerificationTableExist(_TypeTableSA.ToString()))
                {
                    FormatFichier format = new FormatFichier();
				    format.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int32, id));

                    if (!BaseArcanh.ExecuterRequete(string.Format(Requetes.DELETE_SA_PAR_ID, _TypeTableSA.ToString()), format))
				    {
					    throw new Exception(string.Format(Requetes.DELETE_SA_PAR_ID, _TypeTableSA.ToString()));
				    }
                }
			}
			catch (Exception ex)
			{
				throw new ArcanhException(ex, "SupprimerParId");
			}
        }

        /// <summary>
        /// Same pattern as SupprimerParId, but removes every row of one establishment in this
        /// kind's table.
        /// </summary>
        public void SupprimerParIdEtablissement(long idEtab)
        {
            try
            {
                if (BaseArcanh.VerificationTableExist(_TypeTableSA.ToString()))
                {
                    FormatFichier format = new FormatFichier();
                    format.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, idEtab));

                    if (!BaseArcanh.ExecuterRequete(string.Format(Requetes.DELETE_SA_PAR_ID_ETAB, _TypeTableSA.ToString()), format))
                    {
                        throw new Exception(string.Format(Requetes.DELETE_SA_PAR_ID_ETAB, _TypeTableSA.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerParIdEtablissement");
            }
        }

        /// <summary>
        /// Drops the whole table rather than deleting rows; the next CreationTable or ObtenirLesSA
        /// recreates it empty.
        /// </summary>
        public void SupprimerTous()
        {
            try
            {
                if (BaseArcanh.VerificationTableExist(_TypeTableSA.ToString()))
                {
                    if (!BaseArcanh.DropTable(string.Format(Requetes.DROP_TABLE, _TypeTableSA.ToString())))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_DROP_TABLE, _TypeTableSA.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Supprimer");
            }
        }

        #region Importation
        /// <summary>
        /// When the check pass returns null, nothing is saved and only the report comes back;
        /// otherwise the establishment's existing rows are replaced with the accepted entries.
        /// </summary>
        public dsControle ImporterSABaseListCheckBox(string nomfichier, bool importNmoins1)
        {
            dsControle dsRetour = new dsControle();
            try
            {
                List<SABase> listeSa = this.ControlerFichierImportSAListCheckBox(ref dsRetour, nomfichier, importNmoins1);
                if (listeSa != null)
                {
                    this.Enregistrer(listeSa, true);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dsRetour;
        }

        /// <summary>
        /// Each non-empty line must hold one code matching an official label, compared
        /// case-insensitively after trimming. Empty lines are skipped but still counted, so the
        /// line numbers in the report match the file. A line can collect several errors, because
        /// the checks keep going after a failure.
        /// </summary>
        private List<SABase> ControlerFichierImportSAListCheckBox(ref dsControle datasetRapport, string nomfichier, bool importNmoins1)
        {

            #region variables

            // The ref argument is replaced with a fresh report, and through ref the caller
            // receives this new instance.
            datasetRapport = new dsControle();
            datasetRapport.IdFichier = 1;

            bool rejeterLigne;
            bool existLigneRejetee = false;
            int idligne = 0;
            StreamReader fichier = null;
            List<SABase> listeSAACreer = new List<SABase>();
            #endregion

            #region variables d'objet
            SABase sa;
            #endregion

            #region Controles

            try
            {
                fichier = new StreamReader(nomfichier, System.Text.Encoding.Default);
                string ligne;
                while ((ligne = fichier.ReadLine()) != null)
                {
                    rejeterLigne = false;
                    idligne++;

                    if (!string.IsNullOrEmpty(ligne))
                    {
                        #region Ligne vide
                        if (!this.controleNombreChamp(ligne, 1))
                        {
                            this.AjouterErreurDsControl(ref datasetRapport, "CG002", Quatevia.ArcanhBase.Service.ImportFichier.Controle.LIB_CG002, ligne, true, idligne);
                            rejeterLigne = true;
                        }
                        #endregion

                        #region Controle existence + Affection de l'IdLibelle
                        sa = new SABase();
                        sa.IdEtab = Etat.Etablissement.Id;

                        // Example: a line " ab12 " becomes "AB12" and matches a label whose code
                        // upper-cases to "AB12"; the first matching label supplies IdLibelle and
                        // RacineSA.
                        string codeLigne = ligne.Trim().ToUpper();
                        bool codeGestSAExiste = false;
                        // The label list is fetched again for every line rather than taken from
                        // the _listeSAOfficiel cache.
                        foreach (LibelleOfficiel lib in this._libelleSrv.ObtenirLibellesOfficiels())
                        {
                            if (lib.Code.ToUpper() == codeLigne)
                            {
                                sa.IdLibelle = lib.Id;
                                sa.RacineSA = codeLigne;
                                codeGestSAExiste = true;
                                break;
                            }
                        }

                        // For an import of last year's data, an unknown code gets error CC02
                        // naming the current year; otherwise it gets CG003. Both reject the line.
                        if (!codeGestSAExiste)
                        {
                            if (importNmoins1)
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CC02", "Cette section n'existe plus dans l'arbre analytique " + Etat.Annee, ligne, true, idligne);
                                rejeterLigne = true;
                            }
                            else
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CG003", Quatevia.ArcanhBase.Service.ImportFichier.Controle.LIB_CG003, ligne, true, idligne);
                                rejeterLigne = true;
                            }
                        }
                        #endregion

                        #region Controle unicite code
                        // Compares the line's code with the CodeSASaisi of entries already
                        // accepted from earlier lines; each match adds a CG004 error.
                        foreach (SABase saVerif in listeSAACreer)
                        {
                            if (codeLigne == saVerif.CodeSASaisi)
                            {
                                this.AjouterErreurDsControl(ref datasetRapport, "CG004", Quatevia.ArcanhBase.Service.ImportFichier.Controle.LIB_CG004, ligne, true, idligne);
                                rejeterLigne = true;

                            }
                        }
                        #endregion

                        #region Ecriture SA
                        if (!rejeterLigne)
                        {
                            listeSAACreer.Add(sa);
                        }
                        #endregion

                        existLigneRejetee |= rejeterLigne;
                    }
                }

                #endregion

                // Example: three lines with one unknown code. A normal import returns null and
                // saves nothing, while an import of last year's data keeps the two valid lines.
                if (existLigneRejetee && !importNmoins1)
                {
                    listeSAACreer = null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs even when an exception is thrown, so the report is recorded with the number
                // of lines read before the file is closed.
                EnregistrerDsControl(datasetRapport, existLigneRejetee, idligne);
                if (fichier != null)
                {
                    fichier.Close();
                }
            }
            return listeSAACreer;
        }


        #region Exportation
        public void GenererFichierExportParam(string nomFicExport)
        {
            // The writer is opened before the try and overwrites any existing file, because append
            // is false.
            StreamWriter fichier = new StreamWriter(nomFicExport, false, System.Text.Encoding.Default);

            try
            {
                // Exports the session establishment's SA, one CodeSASaisi per line, which is the
                // one-code-per-line layout the import reads.
                foreach (SABase sa in this.ObtenirLesSA())
                {
                    fichier.WriteLine(sa.CodeSASaisi);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fichier.Flush();
                fichier.Close();
            }
        }
        #endregion

        #endregion

        #region MethodesPrivees

        private void CreationTable()
        {
            try
            {
                if (!BaseArcanh.VerificationTableExist(_TypeTableSA.ToString()))
                {
                    if (!BaseArcanh.CreationNouvelleTable(string.Format(Requetes.CREATE_TABLE_SA, _TypeTableSA.ToString())))
                    {
                        throw new Exception(string.Format(MessageErreur.ERR_CREATION_TABLE, _TypeTableSA.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "CreationTable");
            }
        }

        /// <summary>
        /// Reads the row by position: 0 Id, 1 IdEtab, 2 IdLibelle, and an optional 3 holding the
        /// joined label code. The type is set only for a kind other than Null, and LibOfficiel
        /// stays unset when the code matches no label.
        /// </summary>
        private SABase TransformationEnObjetMetier(List<object> donnees)
        {
            SABase sa = new SABase();
            try
            {
                sa.Id = Convert.ToInt32(donnees[0]);
                sa.IdEtab = Convert.ToInt32(donnees[1]);
                sa.IdLibelle = Convert.ToInt32(donnees[2]);

                if (_TypeTableSA != TypeTableSAListe.Null)
                {
                    sa.TypeSA = SABAseSrv.TypeSASelonTable(_TypeTableSA);
                }

                if (donnees.Count > 3)
                {
                    sa.RacineSA = Convert.ToString(donnees[3]);

                    LibelleOfficiel libOff = ObtenirLibelleOfficiel(sa.RacineSA);
                    if (libOff != null)
                    {
                        sa.LibOfficiel = libOff;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformationEnObjetMetier");
            }
            return sa;
        }

        /// <summary>
        /// A single row that fails to convert aborts the whole list, and its error reaches the
        /// caller wrapped twice.
        /// </summary>
        private List<SABase> TransformationListObjetMetier(List<List<object>> list)
        {
            List<SABase> listeSA = new List<SABase>();
            try
            {
                foreach (List<object> donnees in list)
                {
                    listeSA.Add(TransformationEnObjetMetier(donnees));
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformationListObjetMetier");
            }
            return listeSA;
        }

        /// <summary>
        /// Returns the same instance it was given, unchanged.
        /// </summary>
        public static SABase ConvertirEnSABase(SABase sa)
        {
            return sa;
        }

        #endregion
    
    }
}
