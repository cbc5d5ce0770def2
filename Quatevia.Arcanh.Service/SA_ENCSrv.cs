/*
 * Generic service for section types that each keep their own table. The subclass supplies the SQL
 * through the constructor, plus three hooks for its extra columns. This class handles reading,
 * saving, deleting, import and export. Reading maps the first five selected columns, lets
 * LireChampsPropres read the rest, then attaches the official label. Import runs in two passes:
 * ControlerFichier checks every line and writes the accepted lines to a temporary file, then
 * ImporterSA bulk-inserts that file inside a transaction. Export writes the same column layout the
 * import reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Service commun des sections ENC à table propre (SAC MCO, SAMT) : colonnes Id, IdEtab, Code, Suffixe, Libelle
    /// puis les colonnes propres au type. Fichier d'import / export : code;suffixe;libellé puis les champs propres.
    /// </summary>
    public abstract class SA_ENCSrv<T> : ControlerSrv where T : SABase, new()
    {
        #region Attributs
        /// <summary>
        /// Official list service for the list name given to the constructor; every import line's
        /// code must match one of its codes.
        /// </summary>
        private LibelleOfficielSrv _libelleSrv;
        /// <summary>
        /// Last official list loaded, overwritten on each call to ObtenirLesSA or
        /// ObtenirLibellesSA.
        /// </summary>
        private List<LibelleOfficiel> _listeSAOfficiel;
        /// <summary>
        /// Upper bound on sections per establishment. Existing rows count toward it unless the
        /// import overwrites them.
        /// </summary>
        private int _nbMaxSA;
        // nom : contexte des erreurs (ObtenirLes<nom>...) ; libelleType : message du nombre maximal
        private string _nom, _libelleType, _table, _creation, _selection, _insertion, _miseAJour, _suppressionEtab;
        #endregion

        /// <summary>
        /// Arguments are stored as given. The SQL must use the parameter names this class binds
        /// (ID, IdEtab, Code, Suffixe, Libelle), plus those named by ChampsPropres.
        /// </summary>
        protected SA_ENCSrv(string liste, int nbMaxSA, string nom, string libelleType, string table, string creation, string selection, string insertion, string miseAJour, string suppressionEtab)
        {
            _libelleSrv = new LibelleOfficielSrv(liste);
            _nbMaxSA = nbMaxSA;
            _nom = nom;
            _libelleType = libelleType;
            _table = table;
            _creation = creation;
            _selection = selection;
            _insertion = insertion;
            _miseAJour = miseAJour;
            _suppressionEtab = suppressionEtab;
        }

        #region Colonnes propres au type
        /// <summary>
        /// Lit les colonnes propres (à partir de la 6e colonne de la sélection)
        /// </summary>
        protected abstract void LireChampsPropres(T sa, List<object> donnees);

        /// <summary>
        /// Colonnes propres, à leur position dans le fichier d'import / export (3, 4...), valeurs de la section
        /// </summary>
        protected abstract ChampFormat[] ChampsPropres(T sa);

        /// <summary>
        /// Contrôle des champs propres d'une ligne d'import ; vrai si la ligne est rejetée
        /// </summary>
        protected abstract bool ControlerChampsPropres(ref dsControle dsRapport, string[] tab, string ligne, int numLigne);
        #endregion

        #region Lecture
        protected QuateviaList<T> ObtenirLesSA(long idEtab)
        {
            QuateviaList<T> liste = new QuateviaList<T>();
            try
            {
                // Creating the table first lets a read on a fresh database return an empty list
                // instead of failing.
                CreationTable();
                _listeSAOfficiel = _libelleSrv.ObtenirLibellesOfficiels();
                FormatFichier param = new FormatFichier();
                param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));
                // The column order of the selection is a contract: 0 Id, 1 IdEtab, 2 Code, 3
                // Suffixe, 4 Libelle, then the subclass columns from index 5.
                foreach (List<object> donnees in Etat.BaseArcanh.Selection(_selection, param))
                {
                    T sa = new T();
                    sa.Id = Convert.ToInt64(donnees[0]);
                    sa.IdEtab = Convert.ToInt64(donnees[1]);
                    sa.RacineSA = Convert.ToString(donnees[2]);
                    sa.SuffixeSaisi = Convert.ToString(donnees[3]);
                    sa.LibelleSaisi = Convert.ToString(donnees[4]);
                    LireChampsPropres(sa, donnees);
                    // A code missing from the official list keeps the section's default
                    // LibOfficiel instead of failing the read.
                    LibelleOfficiel lo = ObtenirLibelleOfficiel(sa.RacineSA);
                    if (lo != null)
                        sa.LibOfficiel = lo;
                    liste.Add(sa);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including table creation, surfaces as an ArcanhException tagged
                // with the service name, for example ObtenirLesSAMT.
                throw new ArcanhException(ex, "ObtenirLes" + _nom);
            }
            return liste;
        }

        public List<LibelleOfficiel> ObtenirLibellesSA()
        {
            try
            {
                _listeSAOfficiel = _libelleSrv.ObtenirLibellesOfficiels();
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirListeSAOfficiel");
            }
            return _listeSAOfficiel;
        }

        public LibelleOfficiel ObtenirLibelleOfficiel(string code)
        {
            return _libelleSrv.ObtenirLibelleOfficiel(code);
        }

        /// <summary>
        /// Retourne la dernière séquence de la table
        /// </summary>
        public long DerniereSequence()
        {
            // The table name is formatted into the shared sequence query, so each subclass reads
            // its own table's counter.
            return (long)Etat.BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, _table));
        }
        #endregion

        #region Mise à jour
        /// <summary>
        /// Id -1 : insertion, sinon mise à jour de la ligne
        /// </summary>
        public void Enregistrer(T sa)
        {
            try
            {
                CreationTable();
                FormatFichier ligne = new FormatFichier();
                // Inserts by default; an Id other than -1 switches to the update statement keyed
                // on @ID.
                string requete = _insertion;
                if (sa.Id != -1)
                {
                    requete = _miseAJour;
                    ligne.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, sa.Id));
                }
                ligne.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, sa.IdEtab));
                ligne.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, sa.RacineSA));
                ligne.ChampsFormat.Add(new ChampFormat("Suffixe", 0, 0, DbType.String, sa.SuffixeSaisi));
                ligne.ChampsFormat.Add(new ChampFormat("Libelle", 0, 0, DbType.String, sa.LibelleSaisi));
                // Subclass columns are appended with their current values, and their names must
                // match the parameters in both the insert and the update SQL.
                ligne.ChampsFormat.AddRange(ChampsPropres(sa));
                // A false return from the database layer is turned into an exception, so the
                // caller sees every failure as an ArcanhException.
                if (!Etat.BaseArcanh.Insertion(requete, ligne))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, _table));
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
                FormatFichier param = new FormatFichier();
                param.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, id));
                // When the table does not exist yet there is nothing to delete, so the call
                // returns without error.
                if (Etat.BaseArcanh.VerificationTableExist(_table)
                    && !Etat.BaseArcanh.ExecuterRequete(string.Format(Requetes.DELETE_SA_PAR_ID, _table), param))
                    throw new Exception(string.Format(Requetes.DELETE_SA_PAR_ID, _table));
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerParId");
            }
        }

        protected void SupprimerParIdEtablissement(long idEtab)
        {
            try
            {
                FormatFichier param = new FormatFichier();
                param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));
                // Deletes every section of the establishment; as in SupprimerParId, a missing
                // table is not an error.
                if (Etat.BaseArcanh.VerificationTableExist(_table)
                    && !Etat.BaseArcanh.ExecuterRequete(_suppressionEtab, param))
                    throw new Exception("Erreur sur suppression dans la table " + _table);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "Supprimer" + _nom + "ParIdEtablissement");
            }
        }
        #endregion

        #region Import / Export
        /// <summary>
        /// Importe le fichier : les lignes sont toutes contrôlées, puis insérées si aucune n'est rejetée
        /// (en import N-1, les lignes valides sont insérées malgré les rejets).
        /// </summary>
        protected dsControle ImporterSA(string nomfichier, bool ecraserDonnees, bool importNmoins1)
        {
            dsControle dsRapport = new dsControle();
            // Nothing reaches the database unless the check returns a file. A null result hands
            // back only the report of rejected lines.
            FileInfo fichierValide = ControlerFichier(ref dsRapport, nomfichier, ecraserDonnees, importNmoins1);
            if (fichierValide == null)
                return dsRapport;
            FormatFichier param = new FormatFichier();
            // Position -1 keeps IdEtab out of the file columns, so every inserted row gets the
            // current establishment's Id.
            param.ChampsFormat.Add(new ChampFormat("IdEtab", -1, 0, DbType.Int64, Etat.Etablissement.Id));
            param.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("Suffixe", 1, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("Libelle", 2, 0, DbType.String));
            // A fresh T serves only for the names and positions of the subclass columns.
            param.ChampsFormat.AddRange(ChampsPropres(new T()));
            StreamReader sr = null;
            // An already open transaction is joined but not committed or rolled back here, so a
            // caller can group several imports.
            bool transactionLocale = !Etat.BaseArcanh.TransactionExiste();
            try
            {
                if (transactionLocale)
                    Etat.BaseArcanh.DemarrerTransaction();
                CreationTable();
                // The deletion runs inside the transaction, so with a local transaction a failed
                // insert also restores the overwritten rows.
                if (ecraserDonnees)
                    SupprimerParIdEtablissement(Etat.Etablissement.Id);
                sr = new StreamReader(fichierValide.FullName, Encoding.Default);
                if (!Etat.BaseArcanh.InsertionParFichierParFormat(_insertion, sr, param))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, _table));
                if (transactionLocale)
                    Etat.BaseArcanh.ValiderTransaction();
            }
            catch (Exception ex)
            {
                if (transactionLocale)
                    Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "Importer" + _nom);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
                // The temporary file is removed after success or failure, so each import rebuilds
                // it from the source file.
                fichierValide.Delete();
            }
            return dsRapport;
        }

        /// <summary>
        /// Copie les lignes valides dans un fichier temporaire et ajoute un rejet par contrôle en échec
        /// </summary>
        private FileInfo ControlerFichier(ref dsControle dsRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            // Unlike the standard-section check, this one fills the caller's report object in
            // place.
            dsRapport.IdFichier = 1;
            bool erreurFichier = false;
            int numLigne = 0;
            // One temporary file per table in the working directory, truncated on each import.
            string nomFichierTempo = Etat.CheminTravail + _table + "_IMPORT_TEMP.txt";
            Directory.CreateDirectory(Etat.CheminTravail);
            ArrayList listeCodes = new ArrayList();
            // When existing rows are kept, their codes count toward duplicates and toward the
            // maximum; when overwriting, the count starts at zero.
            if (!ecraserAvantImport)
                foreach (T sa in ObtenirLesSA(Etat.Etablissement.Id))
                    listeCodes.Add(sa.CodeSASaisi);
            List<LibelleOfficiel> libelles = ObtenirLibellesSA();
            // Three common columns plus one per subclass column: 4 for SAC MCO, 6 for SAMT.
            int nbChamps = 3 + ChampsPropres(new T()).Length;
            using (StreamReader sr = new StreamReader(nomfichier, Encoding.Default))
            using (StreamWriter sw = new StreamWriter(nomFichierTempo, false, Encoding.Default))
            {
                string ligne;
                while ((ligne = sr.ReadLine()) != null)
                {
                    numLigne++;
                    // Blank lines are skipped but still counted, so reported line numbers match
                    // the source file.
                    if (string.IsNullOrEmpty(ligne))
                        continue;
                    bool erreur = false;
                    if (!controledelimiteur(ligne))
                    {
                        AjouterErreurDsControl(ref dsRapport, "CG001", Controle.LIB_CG001, ligne, true, numLigne);
                        erreur = true;
                    }
                    if (!controleNombreChamp(ligne, nbChamps))
                    {
                        AjouterErreurDsControl(ref dsRapport, "CG002", Controle.LIB_CG002, ligne, true, numLigne);
                        erreur = true;
                    }
                    // Field checks need a well-formed line; a delimiter or field count error skips
                    // them.
                    if (!erreur)
                    {
                        string[] tab = TransformationParametre(ref ligne);
                        // Example: with a maximum of 100 and 99 codes held, the next accepted line
                        // fills the quota and every later line is rejected with CC06.
                        if (listeCodes.Count >= _nbMaxSA)
                            erreur = Rejeter(ref dsRapport, "CC06", "Nombre maximal de " + _libelleType + " atteint (" + _nbMaxSA + " max)", ligne, numLigne);
                        if (!controlChampNonNull(tab[0]))
                            erreur = Rejeter(ref dsRapport, "CC01", "Code SA manquant", ligne, numLigne);
                        // The code must equal an official code exactly. In an N-1 import, the
                        // message says the section is no longer in the current year's tree.
                        if (!libelles.Exists(l => l.Code == tab[0]))
                            erreur = Rejeter(ref dsRapport, "CC02", importNmoins1 ? "Cette section n'existe plus dans l'arbre analytique " + Etat.Annee : "Code SA invalide par rapport à la liste de référence", ligne, numLigne);
                        if (!UtilsSrv.ControlerSuffixe(tab[1]))
                            erreur = Rejeter(ref dsRapport, "CC03", "Suffixe invalide : valeur possible entre 01 et 99 si non vide", ligne, numLigne);
                        // The duplicate key is code and suffix joined without a separator, the
                        // same key that each accepted line adds below.
                        if (listeCodes.Contains(tab[0] + tab[1]))
                            erreur = Rejeter(ref dsRapport, "CC04", "Code SA déjà existant", ligne, numLigne);
                        if (!controlChampNonNull(tab[2]))
                            erreur = Rejeter(ref dsRapport, "CC05", "Libellé SA obligatoire", ligne, numLigne);
                        // Subclass checks run even after a common rejection, so every problem on
                        // the line is reported.
                        if (ControlerChampsPropres(ref dsRapport, tab, ligne, numLigne))
                            erreur = true;
                        // seule une ligne acceptée retient son code (doublons et maximum des lignes suivantes)
                        if (!erreur)
                        {
                            // The line is written as TransformationParametre left it, since that
                            // method receives it by reference.
                            sw.WriteLine(ligne);
                            listeCodes.Add(tab[0] + tab[1]);
                        }
                    }
                    erreurFichier |= erreur;
                }
            }
            EnregistrerDsControl(dsRapport, erreurFichier, numLigne);
            // Outside an N-1 import, a single rejected line cancels the whole file; in N-1 the
            // valid lines still go through.
            if (erreurFichier && !importNmoins1)
            {
                File.Delete(nomFichierTempo);
                return null;
            }
            return new FileInfo(nomFichierTempo);
        }

        /// <summary>
        /// Always returns true, so a check can be written as erreur = Rejeter(...).
        /// </summary>
        protected bool Rejeter(ref dsControle dsRapport, string code, string libelle, string ligne, int numLigne)
        {
            AjouterErreurDsControl(ref dsRapport, code, libelle, ligne, true, numLigne);
            return true;
        }

        /// <summary>
        /// Ecrit les sections de l'établissement courant au format lu par l'import
        /// </summary>
        public void GenererFichierExportParam(string nomFicExport)
        {
            using (StreamWriter sw = new StreamWriter(nomFicExport, false, Encoding.Default))
            {
                foreach (T sa in ObtenirLesSA(Etat.Etablissement.Id))
                {
                    // Uses the column order the import reads, so an exported file can be imported
                    // back.
                    string ligne = sa.RacineSA + ";" + sa.SuffixeSaisi + ";" + sa.LibelleSaisi;
                    foreach (ChampFormat champ in ChampsPropres(sa))
                        ligne += ";" + champ.Valeur;
                    sw.WriteLine(ligne);
                }
            }
        }
        #endregion

        #region Utilitaire
        private void CreationTable()
        {
            // Creates the table only if it is missing; a failed creation throws with the table
            // name.
            if (!Etat.BaseArcanh.VerificationTableExist(_table)
                && !Etat.BaseArcanh.CreationNouvelleTable(_creation))
                throw new Exception(string.Format(MessageErreur.ERR_CREATION_TABLE, _table));
        }
        #endregion
    }
}
