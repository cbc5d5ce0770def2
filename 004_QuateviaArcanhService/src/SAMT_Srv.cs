using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Service des sections médico-techniques (SAMT) : table SAMT, libellés officiels liste_SAMT.
    /// Fichier d'import / export : code;suffixe;libellé;type (0 non concerné, 1 ambulatoire, 2 non ambulatoire);
    /// mode (1 interne, 2 sous-traitance, 3 groupement);nature d'UO
    /// </summary>
    public class SAMT_Srv : ControlerSrv
    {
        #region Attributs
        public const int NB_MAX_SA = 170;
        private LibelleOfficielSrv _libelleSrv = new LibelleOfficielSrv("liste_SAMT");
        private List<LibelleOfficiel> _listeSAOfficiel;
        #endregion

        #region Lecture
        public QuateviaList<SAMT> ObtenirLesSAMT()
        {
            return ObtenirLesSAMT(Etat.Etablissement.Id);
        }

        public QuateviaList<SAMT> ObtenirLesSAMT(long idEtab)
        {
            QuateviaList<SAMT> liste = new QuateviaList<SAMT>();
            try
            {
                CreationTable();
                _listeSAOfficiel = _libelleSrv.ObtenirLibellesOfficiels();
                FormatFichier param = new FormatFichier();
                param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));
                foreach (List<object> donnees in Etat.BaseArcanh.Selection(RequetesArcanh.SAMT_SELECT, param))
                {
                    SAMT samt = new SAMT();
                    samt.Id = Convert.ToInt64(donnees[0]);
                    samt.IdEtab = Convert.ToInt64(donnees[1]);
                    samt.RacineSA = Convert.ToString(donnees[2]);
                    samt.SuffixeSaisi = Convert.ToString(donnees[3]);
                    samt.LibelleSaisi = Convert.ToString(donnees[4]);
                    samt.TypeSAMT = (SAMT.EnumTypeSAMT)(donnees[5].Equals(DBNull.Value) ? 0 : Convert.ToInt32(donnees[5]));
                    samt.ModeSAMT = (SAMT.EnumModeSAMT)(donnees[6].Equals(DBNull.Value) ? 1 : Convert.ToInt32(donnees[6]));
                    samt.NatureUO = Convert.ToString(donnees[7]);
                    LibelleOfficiel lo = ObtenirLibelleOfficiel(samt.RacineSA);
                    if (lo != null)
                        samt.LibOfficiel = lo;
                    liste.Add(samt);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirLesSAMT");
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
            return (long)Etat.BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, RequetesArcanh.SAMT_TABLE));
        }
        #endregion

        #region Mise à jour
        /// <summary>
        /// Id -1 : insertion, sinon mise à jour de la ligne
        /// </summary>
        public void Enregistrer(SAMT samt)
        {
            try
            {
                CreationTable();
                FormatFichier ligne = new FormatFichier();
                string requete = RequetesArcanh.SAMT_INSERT;
                if (samt.Id != -1)
                {
                    requete = RequetesArcanh.SAMT_UPDATE;
                    ligne.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, samt.Id));
                }
                ligne.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, samt.IdEtab));
                ligne.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, samt.RacineSA));
                ligne.ChampsFormat.Add(new ChampFormat("Suffixe", 0, 0, DbType.String, samt.SuffixeSaisi));
                ligne.ChampsFormat.Add(new ChampFormat("Libelle", 0, 0, DbType.String, samt.LibelleSaisi));
                ligne.ChampsFormat.Add(new ChampFormat("type_samt", 0, 0, DbType.Int32, (int)samt.TypeSAMT));
                ligne.ChampsFormat.Add(new ChampFormat("mode_samt", 0, 0, DbType.Int32, (int)samt.ModeSAMT));
                ligne.ChampsFormat.Add(new ChampFormat("nature_uo", 0, 0, DbType.String, samt.NatureUO));
                if (!Etat.BaseArcanh.Insertion(requete, ligne))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.SAMT_TABLE));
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
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.SAMT_TABLE)
                    && !Etat.BaseArcanh.ExecuterRequete(string.Format(Requetes.DELETE_SA_PAR_ID, RequetesArcanh.SAMT_TABLE), param))
                    throw new Exception(string.Format(Requetes.DELETE_SA_PAR_ID, RequetesArcanh.SAMT_TABLE));
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerParId");
            }
        }

        public void SupprimerSAMTParIdEtablissement(long idEtab)
        {
            try
            {
                FormatFichier param = new FormatFichier();
                param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.SAMT_TABLE)
                    && !Etat.BaseArcanh.ExecuterRequete(RequetesArcanh.SAMT_DELETE_ETAB, param))
                    throw new Exception("Erreur sur suppression dans la table " + RequetesArcanh.SAMT_TABLE);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerSAMTParIdEtablissement");
            }
        }
        #endregion

        #region Import / Export
        /// <summary>
        /// Importe le fichier : les lignes sont toutes contrôlées, puis insérées si aucune n'est rejetée
        /// (en import N-1, les lignes valides sont insérées malgré les rejets).
        /// </summary>
        public dsControle ImporterSAMT(string nomfichier, bool ecraserDonnees, bool importNmoins1)
        {
            dsControle dsRapport = new dsControle();
            FileInfo fichierValide = ControlerFichierSAMT(ref dsRapport, nomfichier, ecraserDonnees, importNmoins1);
            if (fichierValide == null)
                return dsRapport;
            FormatFichier param = new FormatFichier();
            param.ChampsFormat.Add(new ChampFormat("IdEtab", -1, 0, DbType.Int64, Etat.Etablissement.Id));
            param.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("Suffixe", 1, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("Libelle", 2, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("type_samt", 3, 0, DbType.Int32));
            param.ChampsFormat.Add(new ChampFormat("mode_samt", 4, 0, DbType.Int32));
            param.ChampsFormat.Add(new ChampFormat("nature_uo", 5, 0, DbType.String));
            StreamReader sr = null;
            bool transactionLocale = !Etat.BaseArcanh.TransactionExiste();
            try
            {
                if (transactionLocale)
                    Etat.BaseArcanh.DemarrerTransaction();
                CreationTable();
                if (ecraserDonnees)
                    SupprimerSAMTParIdEtablissement(Etat.Etablissement.Id);
                sr = new StreamReader(fichierValide.FullName, Encoding.Default);
                if (!Etat.BaseArcanh.InsertionParFichierParFormat(RequetesArcanh.SAMT_INSERT, sr, param))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.SAMT_TABLE));
                if (transactionLocale)
                    Etat.BaseArcanh.ValiderTransaction();
            }
            catch (Exception ex)
            {
                if (transactionLocale)
                    Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "ImporterSAMT");
            }
            finally
            {
                if (sr != null)
                    sr.Close();
                fichierValide.Delete();
            }
            return dsRapport;
        }

        /// <summary>
        /// Copie les lignes valides dans un fichier temporaire et ajoute un rejet par contrôle en échec
        /// </summary>
        private FileInfo ControlerFichierSAMT(ref dsControle dsRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            dsRapport.IdFichier = 1;
            bool erreurFichier = false;
            int numLigne = 0;
            string nomFichierTempo = Etat.CheminTravail + "SAMT_IMPORT_TEMP.txt";
            Directory.CreateDirectory(Etat.CheminTravail);
            ArrayList listeCodes = new ArrayList();
            if (!ecraserAvantImport)
                foreach (SAMT samt in ObtenirLesSAMT(Etat.Etablissement.Id))
                    listeCodes.Add(samt.CodeSASaisi);
            List<LibelleOfficiel> libelles = ObtenirLibellesSA();
            using (StreamReader sr = new StreamReader(nomfichier, Encoding.Default))
            using (StreamWriter sw = new StreamWriter(nomFichierTempo, false, Encoding.Default))
            {
                string ligne;
                while ((ligne = sr.ReadLine()) != null)
                {
                    numLigne++;
                    if (string.IsNullOrEmpty(ligne))
                        continue;
                    bool erreur = false;
                    if (!controledelimiteur(ligne))
                    {
                        AjouterErreurDsControl(ref dsRapport, "CG001", Controle.LIB_CG001, ligne, true, numLigne);
                        erreur = true;
                    }
                    if (!controleNombreChamp(ligne, 6))
                    {
                        AjouterErreurDsControl(ref dsRapport, "CG002", Controle.LIB_CG002, ligne, true, numLigne);
                        erreur = true;
                    }
                    if (!erreur)
                    {
                        string[] tab = TransformationParametre(ref ligne);
                        int type, mode;
                        if (listeCodes.Count >= NB_MAX_SA)
                            erreur = Rejeter(ref dsRapport, "CC06", "Nombre maximal de SAMT atteint (" + NB_MAX_SA + " max)", ligne, numLigne);
                        if (!controlChampNonNull(tab[0]))
                            erreur = Rejeter(ref dsRapport, "CC01", "Code SA manquant", ligne, numLigne);
                        if (!libelles.Exists(l => l.Code == tab[0]))
                            erreur = Rejeter(ref dsRapport, "CC02", importNmoins1 ? "Cette section n'existe plus dans l'arbre analytique " + Etat.Annee : "Code SA invalide par rapport à la liste de référence", ligne, numLigne);
                        if (!UtilsSrv.ControlerSuffixe(tab[1]))
                            erreur = Rejeter(ref dsRapport, "CC03", "Suffixe invalide : valeur possible entre 01 et 99 si non vide", ligne, numLigne);
                        if (listeCodes.Contains(tab[0] + tab[1]))
                            erreur = Rejeter(ref dsRapport, "CC04", "Code SA déjà existant", ligne, numLigne);
                        else
                            listeCodes.Add(tab[0] + tab[1]);
                        if (!controlChampNonNull(tab[2]))
                            erreur = Rejeter(ref dsRapport, "CC05", "Libellé SA obligatoire", ligne, numLigne);
                        if (!int.TryParse(tab[3], out type) || type < 0 || type > 2)
                            erreur = Rejeter(ref dsRapport, "CC07", "Type de SAMT invalide : 0 non concerné, 1 ambulatoire, 2 non ambulatoire", ligne, numLigne);
                        if (!int.TryParse(tab[4], out mode) || mode < 1 || mode > 3)
                            erreur = Rejeter(ref dsRapport, "CC08", "Mode de SAMT invalide : 1 interne, 2 sous-traitance, 3 groupement", ligne, numLigne);
                        if (!erreur)
                            sw.WriteLine(ligne);
                    }
                    erreurFichier |= erreur;
                }
            }
            EnregistrerDsControl(dsRapport, erreurFichier, numLigne);
            if (erreurFichier && !importNmoins1)
            {
                File.Delete(nomFichierTempo);
                return null;
            }
            return new FileInfo(nomFichierTempo);
        }

        private bool Rejeter(ref dsControle dsRapport, string code, string libelle, string ligne, int numLigne)
        {
            AjouterErreurDsControl(ref dsRapport, code, libelle, ligne, true, numLigne);
            return true;
        }

        public dsExport TransformerEnDataSet(QuateviaList<SAMT> listeSAMT)
        {
            dsExport ds = new dsExport();
            foreach (SAMT samt in listeSAMT)
            {
                dsExport.SAMTRow row = ds.SAMT.NewSAMTRow();
                row.RacineSA = samt.RacineSA;
                row.SuffixeSA = samt.SuffixeSaisi;
                row.Libelle = samt.LibelleSaisi;
                row.NatureUO = samt.NatureUO;
                row.TypeSAMT = samt.TypeSAMT.ToString();
                row.ModeSAMT = samt.ModeSAMT_Affichage;
                ds.SAMT.Rows.Add(row);
            }
            return ds;
        }

        /// <summary>
        /// Ecrit les SAMT de l'établissement courant au format lu par l'import
        /// </summary>
        public void GenererFichierExportParam(string nomFicExport)
        {
            using (StreamWriter sw = new StreamWriter(nomFicExport, false, Encoding.Default))
            {
                foreach (SAMT samt in ObtenirLesSAMT(Etat.Etablissement.Id))
                    sw.WriteLine(samt.RacineSA + ";" + samt.SuffixeSaisi + ";" + samt.LibelleSaisi + ";" + (int)samt.TypeSAMT + ";" + (int)samt.ModeSAMT + ";" + samt.NatureUO);
            }
        }
        #endregion

        #region Utilitaire
        private void CreationTable()
        {
            if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.SAMT_TABLE)
                && !Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.SAMT_CREATE_TABLE))
                throw new Exception(string.Format(MessageErreur.ERR_CREATION_TABLE, RequetesArcanh.SAMT_TABLE));
        }
        #endregion
    }
}
