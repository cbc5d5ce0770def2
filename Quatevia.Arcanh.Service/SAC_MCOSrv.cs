/*
 * Service for MCO hospitalization sections, built on SA_ENCSrv with the SAC_MCO table and the
 * liste_SAC_MCO official list. Its one extra column, the hospitalization type, is read from
 * selection index 5 and written at file position 3. On import that column is checked to be 1 or 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Service des sections d'hospitalisation MCO (SAC) : table SAC_MCO, libellés officiels liste_SAC_MCO.
    /// Fichier d'import / export : code;suffixe;libellé;type d'hospitalisation (1 complète, 2 partielle)
    /// </summary>
    public class SAC_MCOSrv : SA_ENCSrv<SAC_MCO>
    {
        #region Attributs
        /// <summary>
        /// Upper bound of 100 sections per establishment, enforced by the base import check with
        /// CC06.
        /// </summary>
        public const int NB_MAX_SA = 100;
        #endregion

        public SAC_MCOSrv()
            : base("liste_SAC_MCO", NB_MAX_SA, "SAC", "SAC MCO", RequetesArcanh.SAC_MCO_TABLE, RequetesArcanh.SAC_MCO_CREATE_TABLE, RequetesArcanh.SAC_MCO_SELECT,
                   RequetesArcanh.SAC_MCO_INSERT, RequetesArcanh.SAC_MCO_UPDATE, RequetesArcanh.SAC_MCO_DELETE_ETAB)
        {
        }

        #region Lecture / Mise à jour
        public QuateviaList<SAC_MCO> ObtenirLesSAC()
        {
            // Requires a current establishment to be set in Etat.
            return ObtenirLesSA(Etat.Etablissement.Id);
        }

        public QuateviaList<SAC_MCO> ObtenirLesSAC(long idEtab)
        {
            return ObtenirLesSA(idEtab);
        }

        public void SupprimerSACParIdEtablissement(long idEtab)
        {
            SupprimerParIdEtablissement(idEtab);
        }
        #endregion

        #region Colonne propre : type d'hospitalisation
        protected override void LireChampsPropres(SAC_MCO sac, List<object> donnees)
        {
            // A database null reads as 1, complete hospitalization.
            sac.TypeHospit = (SAC_MCO.EnumTypeHospit)(donnees[5].Equals(DBNull.Value) ? 1 : Convert.ToInt32(donnees[5]));
        }

        protected override ChampFormat[] ChampsPropres(SAC_MCO sac)
        {
            // File position 3 makes the import expect four fields per line, and the name matches
            // the @type_hospit parameter.
            return new[] { new ChampFormat("type_hospit", 3, 0, DbType.Int32, (int)sac.TypeHospit) };
        }

        protected override bool ControlerChampsPropres(ref dsControle dsRapport, string[] tab, string ligne, int numLigne)
        {
            int type;
            // Anything other than the integers 1 or 2 is rejected with CC07, including an empty or
            // non-numeric field.
            if (!int.TryParse(tab[3], out type) || type < 1 || type > 2)
                return Rejeter(ref dsRapport, "CC07", "Type d'hospitalisation invalide : 1 complète, 2 partielle", ligne, numLigne);
            return false;
        }
        #endregion

        #region Import / Export
        public dsControle ImporterSAC(string nomfichier, bool ecraserDonnees, bool importNmoins1)
        {
            return ImporterSA(nomfichier, ecraserDonnees, importNmoins1);
        }

        /// <summary>
        /// Liste imprimable, dans la table SAC_STD du modèle des sections standard
        /// </summary>
        public dsSA TransformerEnDataSet(QuateviaList<SAC_MCO> listeSAC)
        {
            // Only root, suffix and label are copied, so the hospitalization type does not appear
            // in this printable list.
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
        #endregion
    }
}
