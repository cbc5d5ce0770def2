/*
 * Stores and loads the items of one type in a database table named after TypeSA_Std: each query
 * template gets the enum name in place of {0}. Enregistrer inserts an item when its Id is -1 and
 * updates it otherwise, and its list form deletes and reinserts a whole establishment's set. Reads
 * select one establishment's rows and turn each row into an SABase whose official label is looked
 * up by root code. Import loads a file that a subclass validates through ControlerFichierSA, and
 * export writes one semicolon-separated line per item, both keyed on Etablissement.Id. Multi-step
 * writes open a transaction only when none is running, so they can join a caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.DAL;
using static Quatevia.ArcanhBase.Domaine.Etat;
using Quatevia.ArcanhBase.Service.ImportFichier;
using System.Data;
using System.IO;

namespace Quatevia.ArcanhBase.Service
{
    /// <summary>
    /// Subclasses supply ControlerFichierSA and ControlerSuffixeErreur, which throw
    /// NotImplementedException in this class.
    /// </summary>
    public class SA_Std_Srv : ControlerSrv
    {
        /// <summary>
        /// Label service for the list named "liste_" plus the enum name, built in the constructor.
        /// </summary>
        LibelleOfficielSrv _libelleSrv = null;
        /// <summary>
        /// Cache filled by the first ObtenirLesSAStd call and replaced on each
        /// ObtenirLibellesOfficiel call; the per-row label lookups in TransformationEnObjetMetier
        /// go to _libelleSrv directly instead.
        /// </summary>
        List<LibelleOfficiel> _listeSAOfficiel = null;

        private SABase.enumTypeSA  _typeSA_Std = SABase.enumTypeSA.AUCUN;
        public SABase.enumTypeSA TypeSA_Std { get { return _typeSA_Std; } set { _typeSA_Std = value; } }

        private dsControle _dsControl = new dsControle();
        public dsControle DsControl
        {
            get { return _dsControl; }
            set { _dsControl = value; }
        }
          

        private int _nbMaxSA = -1;
        public int NB_MAX_SA { get { return _nbMaxSA; } set { _nbMaxSA = value; } }

        public int SuffixeCarMax;
        public int SuffixeCarMin = 0;
        /// <summary>
        /// Chooses the export line layout in GenererFichierExportParam and the dataset table in
        /// TransformerEnDataSet.
        /// </summary>
        public bool AvecSuffixe = true;

        public SA_Std_Srv(SABase.enumTypeSA typeSA_Std)
        {
            _typeSA_Std = typeSA_Std;
            _libelleSrv = new LibelleOfficielSrv("liste_" + typeSA_Std.ToString()); 
        }

        #region Contrôle

        
        public virtual string ControlerSuffixeErreur(string suffixeAControler)
        {
            throw new NotImplementedException("Méthode ControlerSuffixe à implémenter");
        }

       

        /// <summary>
        /// The base version returns an empty string for any list and code; subclasses can override
        /// it.
        /// </summary>
        public virtual string ControlerMaxAtteint(QuateviaList<SABase> listeSA, string codeSA)
        {
            return "";
        }

       
        #endregion

        
        #region Persistance DB

        public void Enregistrer(SABase sa)
        {
            try
            {
                // Ensures the table exists before writing, so the first save of a type creates it.
                CreationTable();

                FormatFichier formatSA = new FormatFichier();
                string requet = "";
                // Id -1 marks an unsaved item: the insert template is used and no ID parameter is
                // sent. Any other Id updates that row, with ID added ahead of the shared Code,
                // Suffixe, Libelle and IdEtab parameters.
                if (sa.Id == -1)
                {
                    requet = Requetes.SA_X_INSERTION.Replace("{0}",this.TypeSA_Std.ToString());
                }
                else
                {
                    requet = Requetes.SA_X_UPDATE.Replace("{0}", this.TypeSA_Std.ToString());
                    formatSA.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, sa.Id));
                }
                formatSA.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, sa.RacineSA));
                formatSA.ChampsFormat.Add(new ChampFormat("Suffixe", 0, 0, DbType.String, sa.SuffixeSaisi));
                formatSA.ChampsFormat.Add(new ChampFormat("Libelle", 0, 0, DbType.String, sa.LibelleSaisi));
                formatSA.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Double, sa.IdEtab));

               // Insertion serves both the insert and the update query; a false return from it
               // becomes an exception carrying the type name.
               if (!BaseArcanh.Insertion(requet, formatSA))
                {
                    throw new Exception(String.Format(MessageErreur.ERR_INSERTION_TABLE, TypeSA_Std.ToString()));
                }

            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "Enregistrer." + TypeSA_Std.ToString());
            }
        }



        /// <summary>
        /// Replaces the whole set for the current establishment: every row of Etablissement.Id is
        /// deleted, then each item is inserted again as a new row. The deletion uses
        /// Etablissement.Id, while each item is saved with its own IdEtab.
        /// </summary>
        public void Enregistrer(List<SABase> lstSA)
        {
            bool transactionLocale = false;
            try
            {
                // transaction pour faire la mise à jour
                transactionLocale = !BaseArcanh.TransactionExiste();
                if (transactionLocale)
                {
                    BaseArcanh.DemarrerTransaction();
                }

                this.CreationTable();
                // The deletion runs inside the same transaction as the reinserts, so when the
                // transaction is local, a failure while reinserting also rolls back the deletion.
                this.SupprimerParIdEtablissement(Etablissement.Id);

                foreach (SABase sa in lstSA)
                {
                    // Its row was just deleted, so an item read from the database is inserted too
                    sa.Id = -1;
                    this.Enregistrer(sa);
                }

                if (transactionLocale)
                {
                    BaseArcanh.ValiderTransaction();
                }
            }
            catch (Exception e)
            {
                if (transactionLocale)
                {
                    BaseArcanh.AnnulerTransaction();
                }
                throw new ArcanhException(e, "Enregistrer");
            }
        }


        public void SupprimerParId(long id)
        {
            try
            {
                // A missing table means there is nothing to delete, so the call does nothing
                // instead of failing.
                if (BaseArcanh.VerificationTableExist(TypeSA_Std.ToString()))
                {
                    FormatFichier formatSA = new FormatFichier();
                    formatSA.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int32, id));

                    // This template is filled with String.Format, so any other braces in it are
                    // read as format items, unlike the plain Replace used for the other templates.
                    string requet = String.Format(Requetes.DELETE_SA_PAR_ID, TypeSA_Std.ToString());
                    if (!BaseArcanh.ExecuterRequete(requet, formatSA))
                    {
                        throw new Exception(requet);
                    }
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "SupprimerParId");
            }
        }


        public void SupprimerParIdEtablissement(long idEtab)
        {
            try
            {
                // Same no-op on a missing table as SupprimerParId; the establishment id is sent as
                // Int32.
                if (BaseArcanh.VerificationTableExist(TypeSA_Std.ToString()))
                {
                    FormatFichier formatSA = new FormatFichier();
                    formatSA.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int32, idEtab));

                    string requet = Requetes.SA_X_SUPPRIMER.Replace("{0}", this.TypeSA_Std.ToString());
                    if (!BaseArcanh.ExecuterRequete(requet, formatSA))
                    {
                        throw new Exception("Erreur sur suppression dans la table " + TypeSA_Std.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "SupprimerParIdEtablissement");
            }
        }


        public QuateviaList<SABase> ObtenirLesSAStd()
        {
            // Defaults to the current establishment.
            return ObtenirLesSAStd(Etablissement.Id);
        }


        public QuateviaList<SABase> ObtenirLesSAStd(long idEtab)
        {
            QuateviaList<SABase> retour = null;
            try
            {
                // Creates the table on the first read when it is missing, so the selection below
                // runs against an existing table.
                if (!BaseArcanh.VerificationTableExist(TypeSA_Std.ToString()))
                {
                    BaseArcanh.CreationNouvelleTable(Requetes.SA_X_CREATION_TABLE.Replace("{0}",this.TypeSA_Std.ToString()));
                }
                // Official labels are loaded only once per service instance and are then kept in
                // _listeSAOfficiel.
                if (_listeSAOfficiel== null)
                {
                    this._listeSAOfficiel = this._libelleSrv.ObtenirLibellesOfficiels();
                }
              

                FormatFichier formatFichier = new FormatFichier();
                formatFichier.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));

                // Each selected row comes back as a list of column values and is turned into an
                // SABase; a failure in that conversion is wrapped with this method's name.
                retour = TransformationListObjetMetier(BaseArcanh.Selection(Requetes.SA_X_SELECTION.Replace("{0}", TypeSA_Std.ToString()), formatFichier));
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ObtenirLesSAStd");
            }

            return retour;
        }

        public List<LibelleOfficiel> ObtenirLibellesOfficiel()
        {
            try
            {
                this._listeSAOfficiel = this._libelleSrv.ObtenirLibellesOfficiels();
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "ObtenirListeSAOfficiel");
            }
            return this._listeSAOfficiel;
        }

        public LibelleOfficiel ObtenirLibelleOfficiel(string code)
        {
            return this._libelleSrv.ObtenirLibelleOfficiel(code);
        }

        public LibelleOfficiel ObtenirLibelleOfficiel(long idLib)
        {
            return this._libelleSrv.ObtenirLibelleOfficiel(idLib);
        }


        public long DerniereSequence()
        {
            // The scalar is unboxed straight to long, so it must come back boxed as a long; any
            // other type throws InvalidCastException.
            return (long)BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, TypeSA_Std.ToString()));
        }

     

        #endregion


        #region Import / Export

        /// <summary>
        /// Subclasses validate the file, record problems in datasetRapport and return the file to
        /// load, or null to skip the load; ImporterSA deletes the returned file afterwards.
        /// </summary>
        protected virtual FileInfo ControlerFichierSA(ref dsControle datasetRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1 )
        {
            throw new NotImplementedException("Méthode ControlerFichierSA à implémenter");
        }

        /// <summary>
        /// Importer un fichier
        /// </summary>
        /// <param name="nomfichier">Nom du fichier à importer</param>
        /// <param name="ecraserDonnees">Si true, supprime le contenu actuel de la base</param>
        /// <returns>Retourne une DataSet contenant la liste des erreurs détectées lors de l'import</returns>
        public dsControle ImporterSA(string nomfichier, bool ecraserDonnees, bool importNmoins1)
        {
            dsControle dsErreurs = new dsControle();
            try
            {
                // Validation runs before any transaction, and its report is the dataset returned
                // whether or not rows are loaded.
                FileInfo finfo = ControlerFichierSA(ref dsErreurs, nomfichier, ecraserDonnees,importNmoins1 );
                if (finfo != null)
                {
                    FormatFichier formatSA = new FormatFichier();
                    int numChamp = 0;
                    // Positions 0, 1 and 2 map the first three fields of each file line to Code,
                    // Suffixe and Libelle; idEtab has position -1 and carries the current
                    // Etablissement.Id as its value.
                    formatSA.ChampsFormat.Add(new ChampFormat("Code", numChamp++, 0, DbType.String, null));
                    formatSA.ChampsFormat.Add(new ChampFormat("Suffixe", numChamp++, 0, DbType.String, null));
                    formatSA.ChampsFormat.Add(new ChampFormat("Libelle", numChamp++, 0, DbType.String, null));
                    formatSA.ChampsFormat.Add(new ChampFormat("idEtab", -1, 0, DbType.Int64, Etablissement.Id));

                    StreamReader fichierSA = null;

                    bool transactionLocale = false;
                    try
                    {
                        // transaction pour faire la mise à jour
                        transactionLocale = !BaseArcanh.TransactionExiste();
                        if (transactionLocale)
                        {
                            BaseArcanh.DemarrerTransaction();
                        }

                        CreationTable();

                        // Overwriting deletes the establishment's rows inside the same
                        // transaction, so when the transaction is local, a failed load restores
                        // them.
                        if (ecraserDonnees)
                        {
                            SupprimerParIdEtablissement(Etablissement.Id);
                        }

                        // Read with Encoding.Default, the same encoding GenererFichierExportParam
                        // writes with.
                        fichierSA = new StreamReader(finfo.FullName, Encoding.Default);
                        if (!BaseArcanh.InsertionParFichierParFormat(Requetes.SA_X_INSERTION.Replace("{0}", this.TypeSA_Std.ToString()), fichierSA, formatSA))
                        {
                            throw new Exception(String.Format(MessageErreur.ERR_INSERTION_TABLE, Requetes.SA_X_INSERTION.Replace("{0}", this.TypeSA_Std.ToString())));
                        }

                        if (transactionLocale)
                        {
                            BaseArcanh.ValiderTransaction();
                        }

                    }
                    catch (Exception e)
                    {
                        if (transactionLocale)
                        {
                            BaseArcanh.AnnulerTransaction();
                        }
                        throw e;
                    }
                    finally
                    {
                        // Runs whether the load succeeds or fails: the reader is closed first,
                        // then the file returned by ControlerFichierSA is deleted, so it is gone
                        // after any attempt that got this far.
                        if (fichierSA != null)
                        {
                            fichierSA.Close();
                        }
                        if (finfo.Exists)
                            finfo.Delete();
                    }
                }
                return dsErreurs;

            }
            catch (Exception e)
            {
                throw e;
            }
        }

     

        /// <summary>
        /// Export des SA dans un fichier
        /// </summary>
        public void GenererFichierExportParam(string nomFicExport)
        {
            // Created before the try with append set to false, so an existing file is overwritten;
            // the finally flushes and closes it even when reading fails, which leaves whatever
            // lines were already written.
            StreamWriter rapport = new StreamWriter(nomFicExport, false, Encoding.Default);

            try
            {
                QuateviaList<SABase> lstSA = this.ObtenirLesSAStd(Etablissement.Id);
                if (lstSA == null)
                {
                    lstSA = new QuateviaList<SABase>();
                }
                foreach (SABase sa in lstSA)
                {
                    // With suffixes each line is RacineSA;SuffixeSaisi;LibelleSaisi, so root 601,
                    // suffix 01 and label Sales give "601;01;Sales"; without them it is
                    // CodeSASaisi;LibelleSaisi.
                    if (this.AvecSuffixe)
                    {
                        rapport.WriteLine(sa.RacineSA + ";" + sa.SuffixeSaisi + ";" +  sa.LibelleSaisi); 
                    }
                    else
                    {
                        rapport.WriteLine(sa.CodeSASaisi + ";" +  sa.LibelleSaisi);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                rapport.Flush();
                rapport.Close();
            }
        }


        public dsSA TransformerEnDataSet(QuateviaList<SABase> _listeSAC)
        {
            dsSA _dsSATransformer = new dsSA();

            try
            {
                foreach (SABase sabase in _listeSAC)
                {
                    // Same switch as the export: SAC_STD gets root, suffix and label, while
                    // SAC_STD2 gets root and label only, where the export writes CodeSASaisi
                    // instead of the root.
                    if (this.AvecSuffixe)
                    {
                        dsSA.SAC_STDRow saRow = _dsSATransformer.SAC_STD.NewSAC_STDRow();

                        saRow.RacineSA = sabase.RacineSA;

                        saRow.SuffixeSA = sabase.SuffixeSaisi;

                        saRow.Libelle = sabase.LibelleSaisi;

                        _dsSATransformer.SAC_STD.Rows.Add(saRow);
                    }
                    else
                    {
                        dsSA.SAC_STD2Row saRow = _dsSATransformer.SAC_STD2.NewSAC_STD2Row();

                        saRow.RacineSA = sabase.RacineSA;
                       
                        saRow.Libelle = sabase.LibelleSaisi;

                        _dsSATransformer.SAC_STD2.Rows.Add(saRow);
                    }
                }
                return _dsSATransformer;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "TransformerEnDataSet");
            }
        }

        #endregion
       
        #region Utilitaire

        private void CreationTable()
        {
            try
            {
                // Unlike ObtenirLesSAStd, a false result from table creation is raised as an error
                // here.
                if (!BaseArcanh.VerificationTableExist(TypeSA_Std.ToString()))
                {
                    if (!BaseArcanh.CreationNouvelleTable(Requetes.SA_X_CREATION_TABLE.Replace("{0}", this.TypeSA_Std.ToString())))
                    {
                        throw new Exception(String.Format(MessageErreur.ERR_CREATION_TABLE, TypeSA_Std.ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "CreationTable " + TypeSA_Std.ToString());
            }
        }


        private SABase TransformationEnObjetMetier(List<Object> donnees)
        {
            SABase retour = new SABase();
            try
            {
                int numChamp = 0;
                // Reads the values by position, so the selection must return Id, IdEtab, root,
                // suffix and label in that order; a shorter row throws, and the error is wrapped.
                retour.Id = Convert.ToInt64(donnees[numChamp++]);
                retour.IdEtab = Convert.ToInt64(donnees[numChamp++]);
                retour.RacineSA= Convert.ToString(donnees[numChamp++]);
                retour.SuffixeSaisi = Convert.ToString(donnees[numChamp++]);
                retour.LibelleSaisi = Convert.ToString(donnees[numChamp++]);

                retour.TypeSA = this._typeSA_Std;
                // The official label is fetched from _libelleSrv by root code, with one lookup for
                // every row converted.
                retour.LibOfficiel = this.ObtenirLibelleOfficiel(retour.RacineSA);
                
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "TransformationEnObjetMetier");
            }
            return retour;
        }

        private QuateviaList<SABase> TransformationListObjetMetier(List<List<Object>> list)
        {
            QuateviaList<SABase> retour = new QuateviaList<SABase>();
            try
            {
                
                // The first row that fails stops the conversion, so no partial list is returned.
                foreach(var item in list)
                {
                    retour.Add(this.TransformationEnObjetMetier(item));
                }
               return retour;
            }
            catch (Exception e)
            {
                throw new ArcanhException(e, "TransformationListObjetMetier");
            }
        }
        #endregion
    }
}
