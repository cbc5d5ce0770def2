/*
 * Keeps a database table of patch records and offers the base that concrete patchers build on. The
 * constructor loads every stored patch through ObtenirLesPatchs. That call creates the table if it
 * is missing, then maps each selected row to a Patch. Enregistrer inserts or updates a single
 * patch after the same table check. Derived classes supply Patcher, and between
 * OuvrirClasseurModele and FermerClasseurModele they can hold the model workbook under its
 * workbook-set lock. Failures at each step are wrapped in ArcanhException, tagged with the method
 * name.
 */
using System;
using Quatevia.ArcanhBase.Domaine;
using static Quatevia.ArcanhBase.Domaine.Etat;
using System.Collections.Generic;
using System.Data;
using Quatevia.ArcanhBase.Service.ImportFichier;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Common;
using SpreadsheetGear;


namespace Quatevia.ArcanhBase.Service
{
    public class PatcheurBaseSrv
    {
        /// <summary>
        /// Model workbook while it is open and locked; null means it is closed, and both open and
        /// close test it.
        /// </summary>
        protected IWorkbook _classeurModele;
        protected IWorkbook _classeurEtab;
        private List<Patch> _listePatch;
        protected List<Patch> ListePatch
        {
            get { return _listePatch; }
            set { _listePatch = value; }
        }

        protected ClasseurBaseSrv _ClasseurBaseSrv = new ClasseurBaseSrv();

        /// <summary>
        /// The constructor goes to the database: it may create the patch table and it reads every
        /// row, so a database failure surfaces here as an ArcanhException.
        /// </summary>
        public PatcheurBaseSrv()
        {
            _listePatch = ObtenirLesPatchs();
        }

        /// <summary>
        /// The base version always throws NotImplementedException, so each concrete patcher must
        /// override it without calling base.
        /// </summary>
        public virtual bool Patcher()
        {
            throw new NotImplementedException("A surcharger");
        }

        /// <summary>
        /// Opens the workbook only when it is not already held and takes the workbook-set lock
        /// right away; a second call while it is open does nothing, and every open must be matched
        /// by FermerClasseurModele or the lock stays taken.
        /// </summary>
        protected void OuvrirClasseurModele()
        {
            if (_classeurModele == null)
            {
                _classeurModele = ClasseurBaseSrv.OuvrirClasseurModele();
                _classeurModele.WorkbookSet.GetLock();
            }
        }
        /// <summary>
        /// Releases the lock before clearing the reference, so a later OuvrirClasseurModele reopens
        /// and relocks; calling it while closed is a no-op.
        /// </summary>
        protected void FermerClasseurModele()
        {
            if (_classeurModele != null)
            {
                _classeurModele.WorkbookSet.ReleaseLock();
                _classeurModele = null;
            }
        }

        public List<Patch> ObtenirLesPatchs()
        {
            // Clearing first means a failed load leaves the field null instead of holding a stale
            // list.
            _listePatch = null;
            try
            {
                // Creating the table before selecting lets a first run on an empty database return
                // an empty list rather than fail.
                CreationTable();
                _listePatch = TransformationListObjetMetier(BaseArcanh.Selection(Requetes.SELECT_PATCH));
            }
            catch (Exception ex)
            {
                throw new ArcanhException (ex, "ObtenirLesPatchs");
            }
            return _listePatch;
        }

        public void Enregistrer(Patch patch)
        {
            try
            {
                this.CreationTable();
                FormatFichier format = new FormatFichier();

                string requete = "";
                // An ID of -1 marks a patch that was never stored and selects the insert query;
                // any other ID updates the existing row.
                if (patch.ID == -1)
                {
                    requete = Requetes.INSERTION_PATCH;
                }
                else
                {
                    requete = Requetes.UPDATE_PATCH;
                    format.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int32, patch.ID));
                }

                format.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int32, patch.ID));
                format.ChampsFormat.Add(new ChampFormat("VersionPatch", 0, 0, DbType.String, patch.Version));
                format.ChampsFormat.Add(new ChampFormat("NomPatch", 0, 0, DbType.String, patch.NomPatch));
                format.ChampsFormat.Add(new ChampFormat("DatePatch", 0, 0, DbType.DateTime, patch.Date));
                format.ChampsFormat.Add(new ChampFormat("Fait", 0, 0, DbType.Boolean, patch.Fait));
                format.ChampsFormat.Add(new ChampFormat("Description", 0, 0, DbType.String, patch.Description));

                // A false result from Insertion becomes an exception carrying the query text,
                // which the catch below wraps.
                if (!BaseArcanh.Insertion(requete, format))
                {
                    throw new Exception(string.Format (MessageErreur.ERR_INSERTION_TABLE, requete));
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "PatcheurBase.Enregistrer");
            }
        }

        #region MethodesPrivees

        private void CreationTable()
        {
            try
            {
                if (!BaseArcanh.VerificationTableExist(Requetes.TABLE_PATCH))
                {
                    if (!BaseArcanh.CreationNouvelleTable(Requetes.CREATION_TABLE_PATCH))
                    {
                        throw new Exception(string.Format (MessageErreur.ERR_CREATION_TABLE, Requetes.TABLE_PATCH));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "CreationTable");
            }
        }

        /// <summary>
        /// Reads the row by position: 0 ID, 1 version, 2 name, 3 date, 4 done flag, 5 description.
        /// A null date, or one TryParse rejects, ends up as DateTime.MinValue; a null done flag
        /// becomes false.
        /// </summary>
        private Patch TransformationEnObjetMetier(List<object> donnees)
        {
            Patch patch = new Patch();
            try
            {
                patch.ID = Convert.ToInt32(donnees[0]);
                patch.Version = Convert.ToString(donnees[1]);
                patch.NomPatch = Convert.ToString(donnees[2]);
                DateTime dt = DateTime.MinValue;
                if (!donnees[3].Equals(DBNull.Value))
                {
                    DateTime.TryParse(donnees[3].ToString(), out dt);
                }
                patch.Date = dt;
                patch.Fait = (donnees[4].Equals(DBNull.Value)) ? false : Convert.ToBoolean(donnees[4]);
                patch.Description = Convert.ToString(donnees[5]);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformationEnObjetMetier");
            }
            return patch;
        }

        /// <summary>
        /// A single row that fails to convert aborts the whole list, and its error reaches the
        /// caller wrapped twice.
        /// </summary>
        private List<Patch> TransformationListObjetMetier(List<List<object>> list)
        {
            List<Patch> patchs = new List<Patch>();
            try
            {
                foreach (List<Object> donnees in list)
                {
                    patchs.Add(TransformationEnObjetMetier(donnees));
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "TransformationListObjetMetier");
            }
            return patchs;
        }
        #endregion
    }
}
