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
    /// Service des sections d'hospitalisation MCO (SAC) : table SAC_MCO, libellés officiels liste_SAC_MCO.
    /// Fichier d'import / export : code;suffixe;libellé;type d'hospitalisation (1 complète, 2 partielle)
    /// </summary>
    public class SAC_MCOSrv : ControlerSrv
    {
        #region Attributs
        public const int NB_MAX_SA = 100;
        private LibelleOfficielSrv _libelleSrv = new LibelleOfficielSrv("liste_SAC_MCO");
        private List<LibelleOfficiel> _listeSAOfficiel;
        #endregion

        #region Lecture
        public QuateviaList<SAC_MCO> ObtenirLesSAC()
        {
            return ObtenirLesSAC(Etat.Etablissement.Id);
        }

        public QuateviaList<SAC_MCO> ObtenirLesSAC(long idEtab)
        {
            QuateviaList<SAC_MCO> liste = new QuateviaList<SAC_MCO>();
            try
            {
                CreationTable();
                _listeSAOfficiel = _libelleSrv.ObtenirLibellesOfficiels();
                FormatFichier param = new FormatFichier();
                param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));
                foreach (List<object> donnees in Etat.BaseArcanh.Selection(RequetesArcanh.SAC_MCO_SELECT, param))
                {
                    SAC_MCO sac = new SAC_MCO();
                    sac.Id = Convert.ToInt64(donnees[0]);
                    sac.IdEtab = Convert.ToInt64(donnees[1]);
                    sac.RacineSA = Convert.ToString(donnees[2]);
                    sac.SuffixeSaisi = Convert.ToString(donnees[3]);
                    sac.LibelleSaisi = Convert.ToString(donnees[4]);
                    sac.TypeHospit = (SAC_MCO.EnumTypeHospit)(donnees[5].Equals(DBNull.Value) ? 1 : Convert.ToInt32(donnees[5]));
                    LibelleOfficiel lo = ObtenirLibelleOfficiel(sac.RacineSA);
                    if (lo != null)
                        sac.LibOfficiel = lo;
                    liste.Add(sac);
                }
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ObtenirLesSAC");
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
            return (long)Etat.BaseArcanh.SelectionScalar(string.Format(Requetes.SELECT_SEQUENCE_TABLE, RequetesArcanh.SAC_MCO_TABLE));
        }
        #endregion

        #region Mise à jour
        /// <summary>
        /// Id -1 : insertion, sinon mise à jour de la ligne
        /// </summary>
        public void Enregistrer(SAC_MCO sac)
        {
            try
            {
                CreationTable();
                FormatFichier ligne = new FormatFichier();
                string requete = RequetesArcanh.SAC_MCO_INSERT;
                if (sac.Id != -1)
                {
                    requete = RequetesArcanh.SAC_MCO_UPDATE;
                    ligne.ChampsFormat.Add(new ChampFormat("ID", 0, 0, DbType.Int64, sac.Id));
                }
                ligne.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, sac.IdEtab));
                ligne.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, sac.RacineSA));
                ligne.ChampsFormat.Add(new ChampFormat("Suffixe", 0, 0, DbType.String, sac.SuffixeSaisi));
                ligne.ChampsFormat.Add(new ChampFormat("Libelle", 0, 0, DbType.String, sac.LibelleSaisi));
                ligne.ChampsFormat.Add(new ChampFormat("type_hospit", 0, 0, DbType.Int32, (int)sac.TypeHospit));
                if (!Etat.BaseArcanh.Insertion(requete, ligne))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.SAC_MCO_TABLE));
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
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.SAC_MCO_TABLE)
                    && !Etat.BaseArcanh.ExecuterRequete(string.Format(Requetes.DELETE_SA_PAR_ID, RequetesArcanh.SAC_MCO_TABLE), param))
                    throw new Exception(string.Format(Requetes.DELETE_SA_PAR_ID, RequetesArcanh.SAC_MCO_TABLE));
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerParId");
            }
        }

        public void SupprimerSACParIdEtablissement(long idEtab)
        {
            try
            {
                FormatFichier param = new FormatFichier();
                param.ChampsFormat.Add(new ChampFormat("IdEtab", 0, 0, DbType.Int64, idEtab));
                if (Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.SAC_MCO_TABLE)
                    && !Etat.BaseArcanh.ExecuterRequete(RequetesArcanh.SAC_MCO_DELETE_ETAB, param))
                    throw new Exception("Erreur sur suppression dans la table " + RequetesArcanh.SAC_MCO_TABLE);
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "SupprimerSACParIdEtablissement");
            }
        }
        #endregion

        #region Import / Export
        /// <summary>
        /// Importe le fichier : les lignes sont toutes contrôlées, puis insérées si aucune n'est rejetée
        /// (en import N-1, les lignes valides sont insérées malgré les rejets).
        /// </summary>
        public dsControle ImporterSAC(string nomfichier, bool ecraserDonnees, bool importNmoins1)
        {
            dsControle dsRapport = new dsControle();
            FileInfo fichierValide = ControlerFichierSAC(ref dsRapport, nomfichier, ecraserDonnees, importNmoins1);
            if (fichierValide == null)
                return dsRapport;
            FormatFichier param = new FormatFichier();
            param.ChampsFormat.Add(new ChampFormat("IdEtab", -1, 0, DbType.Int64, Etat.Etablissement.Id));
            param.ChampsFormat.Add(new ChampFormat("Code", 0, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("Suffixe", 1, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("Libelle", 2, 0, DbType.String));
            param.ChampsFormat.Add(new ChampFormat("type_hospit", 3, 0, DbType.Int32));
            StreamReader sr = null;
            bool transactionLocale = !Etat.BaseArcanh.TransactionExiste();
            try
            {
                if (transactionLocale)
                    Etat.BaseArcanh.DemarrerTransaction();
                CreationTable();
                if (ecraserDonnees)
                    SupprimerSACParIdEtablissement(Etat.Etablissement.Id);
                sr = new StreamReader(fichierValide.FullName, Encoding.Default);
                if (!Etat.BaseArcanh.InsertionParFichierParFormat(RequetesArcanh.SAC_MCO_INSERT, sr, param))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, RequetesArcanh.SAC_MCO_TABLE));
                if (transactionLocale)
                    Etat.BaseArcanh.ValiderTransaction();
            }
            catch (Exception ex)
            {
                if (transactionLocale)
                    Etat.BaseArcanh.AnnulerTransaction();
                throw new ArcanhException(ex, "ImporterSAC");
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
        private FileInfo ControlerFichierSAC(ref dsControle dsRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            dsRapport.IdFichier = 1;
            bool erreurFichier = false;
            int numLigne = 0;
            string nomFichierTempo = Etat.CheminTravail + "SAC_MCO_IMPORT_TEMP.txt";
            Directory.CreateDirectory(Etat.CheminTravail);
            ArrayList listeCodes = new ArrayList();
            if (!ecraserAvantImport)
                foreach (SAC_MCO sac in ObtenirLesSAC(Etat.Etablissement.Id))
                    listeCodes.Add(sac.CodeSASaisi);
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
                    if (!controleNombreChamp(ligne, 4))
                    {
                        AjouterErreurDsControl(ref dsRapport, "CG002", Controle.LIB_CG002, ligne, true, numLigne);
                        erreur = true;
                    }
                    if (!erreur)
                    {
                        string[] tab = TransformationParametre(ref ligne);
                        int type;
                        if (listeCodes.Count >= NB_MAX_SA)
                            erreur = Rejeter(ref dsRapport, "CC06", "Nombre maximal de SAC MCO atteint (" + NB_MAX_SA + " max)", ligne, numLigne);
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
                        if (!int.TryParse(tab[3], out type) || type < 1 || type > 2)
                            erreur = Rejeter(ref dsRapport, "CC07", "Type d'hospitalisation invalide : 1 complète, 2 partielle", ligne, numLigne);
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

        /// <summary>
        /// Liste imprimable, dans la table SAC_STD du modèle des sections standard
        /// </summary>
        public dsSA TransformerEnDataSet(QuateviaList<SAC_MCO> listeSAC)
        {
            dsSA ds = new dsSA();
            foreach (SAC_MCO sac in listeSAC)
            {
                dsSA.SAC_STDRow row = ds.SAC_STD.NewSAC_STDRow();
                row.RacineSA = sac.RacineSA;
                row.SuffixeSA = sac.SuffixeSaisi;
                row.Libelle = sac.LibelleSaisi;
                ds.SAC_STD.Rows.Add(row);
            }
            return ds;
        }

        /// <summary>
        /// Ecrit les SAC MCO de l'établissement courant au format lu par l'import
        /// </summary>
        public void GenererFichierExportParam(string nomFicExport)
        {
            using (StreamWriter sw = new StreamWriter(nomFicExport, false, Encoding.Default))
            {
                foreach (SAC_MCO sac in ObtenirLesSAC(Etat.Etablissement.Id))
                    sw.WriteLine(sac.RacineSA + ";" + sac.SuffixeSaisi + ";" + sac.LibelleSaisi + ";" + (int)sac.TypeHospit);
            }
        }
        #endregion

        #region Utilitaire
        private void CreationTable()
        {
            if (!Etat.BaseArcanh.VerificationTableExist(RequetesArcanh.SAC_MCO_TABLE)
                && !Etat.BaseArcanh.CreationNouvelleTable(RequetesArcanh.SAC_MCO_CREATE_TABLE))
                throw new Exception(string.Format(MessageErreur.ERR_CREATION_TABLE, RequetesArcanh.SAC_MCO_TABLE));
        }
        #endregion
    }
}
