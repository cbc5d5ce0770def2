#region Using
using System;
using System.Data;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Domaine;
#endregion

namespace Quatevia.ArcanhBase.Service
{
    /// <summary>
    /// Paramètres de l'application conservés dans la table PARAM de la base (une valeur par clé).
    /// Une valeur absente se lit null ; l'écriture est faite tout de suite, hors de toute transaction en cours.
    /// </summary>
    public class ParamSrv
    {
        #region Clés
        const string VERSION_LOGICIEL = "VERSION_LOGICIEL";
        const string UTIL_EN_COURS = "UTIL_EN_COURS";
        const string FINESS_ETAB_COURANT = "FINESS_ETAB_COURANT";
        const string ENVIRONNEMENT_PMSI = "ENVIRONNEMENT_PMSI";
        const string AFFICHER_ACCUEIL = "AFFICHER_ACCUEIL";
        #endregion

        #region Lecture
        /// <summary>
        /// null tant qu'aucune version n'a été enregistrée (premier lancement)
        /// </summary>
        public string ObtenirVersionLogiciel() { return Obtenir(VERSION_LOGICIEL); }

        public string ObtenirUtilEnCours() { return Obtenir(UTIL_EN_COURS) ?? ""; }

        /// <summary>
        /// Finess + "_" + Annee de l'établissement courant
        /// </summary>
        public string Obtenir_FinessEtabCourant() { return Obtenir(FINESS_ETAB_COURANT); }

        public string ObtenirEnvironnementPMSI() { return Obtenir(ENVIRONNEMENT_PMSI) ?? ""; }

        public string Obtenir_AfficherAccueil() { return Obtenir(AFFICHER_ACCUEIL); }
        #endregion

        #region Ecriture
        public void EnregistrerVersionLogiciel(string version) { Enregistrer(VERSION_LOGICIEL, version); }

        public void EnregistrerUtilEnCours(string utilisateur) { Enregistrer(UTIL_EN_COURS, utilisateur); }

        public void EnregistrerFinessEtabCourant(string finessAnnee) { Enregistrer(FINESS_ETAB_COURANT, finessAnnee); }

        public void Enregistrer_AfficherAccueil(string valeur) { Enregistrer(AFFICHER_ACCUEIL, valeur); }
        #endregion

        #region MethodesPrivees
        private string Obtenir(string cle)
        {
            try
            {
                if (!Etat.BaseArcanh.VerificationTableExist(Requetes.TABLE_PARAM)) return null;
                object valeur = Etat.BaseArcanh.SelectionScalar(Requetes.SELECT_PARAM, Format(cle, null));
                return valeur == null || valeur == DBNull.Value ? null : valeur.ToString();
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ParamSrv.Obtenir " + cle);
            }
        }

        private void Enregistrer(string cle, string valeur)
        {
            try
            {
                // Pendant une transaction, une autre connexion écrit la valeur pour qu'elle soit validée aussitôt
                // (possible tant que la transaction n'a pas touché la base) ; sinon elle suit la transaction
                if (Etat.BaseArcanh.TransactionExiste())
                {
                    GestionBase autre = new GestionBase(Etat.BaseArcanh.FichierBase);
                    try { if (Ecrire(autre, cle, valeur)) return; }
                    finally { autre.FermetureBase(); }
                }
                if (!Ecrire(Etat.BaseArcanh, cle, valeur))
                    throw new Exception(string.Format(MessageErreur.ERR_INSERTION_TABLE, Requetes.INSERTION_PARAM));
            }
            catch (Exception ex)
            {
                throw new ArcanhException(ex, "ParamSrv.Enregistrer " + cle);
            }
        }

        private static bool Ecrire(GestionBase bdd, string cle, string valeur)
        {
            return bdd.CreationNouvelleTable(Requetes.CREATION_TABLE_PARAM) && bdd.Insertion(Requetes.INSERTION_PARAM, Format(cle, valeur));
        }

        private static FormatFichier Format(string cle, string valeur)
        {
            FormatFichier format = new FormatFichier();
            format.ChampsFormat.Add(new ChampFormat("Cle", 0, 0, DbType.String, cle, null));
            format.ChampsFormat.Add(new ChampFormat("Valeur", 0, 0, DbType.String, valeur, null));
            return format;
        }
        #endregion
    }
}
