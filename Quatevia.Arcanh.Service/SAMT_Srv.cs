/*
 * Service for SAMT sections, built on SA_ENCSrv with the SAMT table. It adds three columns: type,
 * mode and unit nature. They are read from selection indexes 5 to 7, written at file positions 3
 * to 5 and checked on import. TransformerEnDataSet fills the SAMT table of dsExport for printing.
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
    /// Service des sections médico-techniques (SAMT) : table SAMT, libellés officiels liste_SAMT.
    /// Fichier d'import / export : code;suffixe;libellé;type (0 non concerné, 1 ambulatoire, 2 non ambulatoire);
    /// mode (1 interne, 2 sous-traitance, 3 groupement);nature d'UO
    /// </summary>
    public class SAMT_Srv : SA_ENCSrv<SAMT>
    {
        #region Attributs
        /// <summary>
        /// Upper bound of 170 SAMT per establishment, passed to the base import check.
        /// </summary>
        public const int NB_MAX_SA = 170;
        #endregion

        public SAMT_Srv()
            : base("liste_SAMT", NB_MAX_SA, "SAMT", "SAMT", RequetesArcanh.SAMT_TABLE, RequetesArcanh.SAMT_CREATE_TABLE, RequetesArcanh.SAMT_SELECT,
                   RequetesArcanh.SAMT_INSERT, RequetesArcanh.SAMT_UPDATE, RequetesArcanh.SAMT_DELETE_ETAB)
        {
        }

        #region Lecture / Mise à jour
        public QuateviaList<SAMT> ObtenirLesSAMT()
        {
            return ObtenirLesSA(Etat.Etablissement.Id);
        }

        public QuateviaList<SAMT> ObtenirLesSAMT(long idEtab)
        {
            return ObtenirLesSA(idEtab);
        }

        public void SupprimerSAMTParIdEtablissement(long idEtab)
        {
            SupprimerParIdEtablissement(idEtab);
        }
        #endregion

        #region Colonnes propres : type, mode, nature d'UO
        protected override void LireChampsPropres(SAMT samt, List<object> donnees)
        {
            // A database null reads as 0, NonConcerne.
            samt.TypeSAMT = (SAMT.EnumTypeSAMT)(donnees[5].Equals(DBNull.Value) ? 0 : Convert.ToInt32(donnees[5]));
            // A database null reads as 1, Interne.
            samt.ModeSAMT = (SAMT.EnumModeSAMT)(donnees[6].Equals(DBNull.Value) ? 1 : Convert.ToInt32(donnees[6]));
            // Convert.ToString gives an empty string for a database null.
            samt.NatureUO = Convert.ToString(donnees[7]);
        }

        protected override ChampFormat[] ChampsPropres(SAMT samt)
        {
            // File positions 3, 4 and 5 make the import expect six fields per line, and the names
            // match the SQL parameters.
            return new[] { new ChampFormat("type_samt", 3, 0, DbType.Int32, (int)samt.TypeSAMT), new ChampFormat("mode_samt", 4, 0, DbType.Int32, (int)samt.ModeSAMT),
                new ChampFormat("nature_uo", 5, 0, DbType.String, samt.NatureUO) };
        }

        protected override bool ControlerChampsPropres(ref dsControle dsRapport, string[] tab, string ligne, int numLigne)
        {
            bool erreur = false;
            int type, mode;
            // Both checks always run, so a line with a bad type and a bad mode gets two
            // rejections. erreur is set only through Rejeter, which returns true.
            if (!int.TryParse(tab[3], out type) || type < 0 || type > 2)
                erreur = Rejeter(ref dsRapport, "CC07", "Type de SAMT invalide : 0 non concerné, 1 ambulatoire, 2 non ambulatoire", ligne, numLigne);
            if (!int.TryParse(tab[4], out mode) || mode < 1 || mode > 3)
                erreur = Rejeter(ref dsRapport, "CC08", "Mode de SAMT invalide : 1 interne, 2 sous-traitance, 3 groupement", ligne, numLigne);
            return erreur;
        }
        #endregion

        #region Import / Export
        public dsControle ImporterSAMT(string nomfichier, bool ecraserDonnees, bool importNmoins1)
        {
            return ImporterSA(nomfichier, ecraserDonnees, importNmoins1);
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
                // The type shows its enum name, for example NonAmbulatoire, while the mode uses
                // its display label.
                row.TypeSAMT = samt.TypeSAMT.ToString();
                row.ModeSAMT = samt.ModeSAMT_Affichage;
                ds.SAMT.Rows.Add(row);
            }
            return ds;
        }
        #endregion
    }
}
