/*
 * Standard-section service for SSR technical plateaus, which have no suffix. It reuses the
 * conversion and file check of SAC_SSRSrv. With AvecSuffixe false, the check expects code;libellé
 * lines and writes code;;libellé lines for the import.
 */
using System.IO;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Service des SAMT Plateaux techniques SSR : table SAMT_PRR, libellés officiels liste_SAMT_PRR.
    /// Code complet sans suffixe ; fichier d'import / export : code;libellé
    /// </summary>
    public class SAMTPlateauxSrv : SA_Std_Srv
    {
        public SAMTPlateauxSrv() : base(SABase.enumTypeSA.SAMT_PRR)
        {
            // At most 40 sections per establishment.
            NB_MAX_SA = 40;
            SuffixeCarMax = 0;
            // Makes the shared check expect two fields and pass an empty suffix.
            AvecSuffixe = false;
        }

        #region Méthodes ENC
        public QuateviaList<SAMTPlateaux> ObtenirLesSAMTPlateaux()
        {
            return ObtenirLesSAMTPlateaux(Etat.Etablissement.Id);
        }

        public QuateviaList<SAMTPlateaux> ObtenirLesSAMTPlateaux(long idEtab)
        {
            // Reuses the SSR section conversion to build plateau objects with the six shared
            // fields.
            return SAC_SSRSrv.Convertir<SAMTPlateaux>(ObtenirLesSAStd(idEtab));
        }

        public dsControle ImporterSAMT(string nomfichier, bool ecraserDonnees, bool importNmoins1)
        {
            return ImporterSA(nomfichier, ecraserDonnees, importNmoins1);
        }
        #endregion

        #region surcharge de methode de base
        /// <summary>
        /// Pas de suffixe pour ce type de section
        /// </summary>
        public override string ControlerSuffixeErreur(string suffixeAControler)
        {
            // Any non-empty suffix is an error; an empty result string means the suffix is valid.
            return string.IsNullOrEmpty(suffixeAControler) ? "" : "Pas de suffixe pour les SAMT Plateaux techniques SSR.";
        }

        protected override FileInfo ControlerFichierSA(ref dsControle datasetRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            return SAC_SSRSrv.ControlerFichierStd(this, ref datasetRapport, nomfichier, ecraserAvantImport, importNmoins1);
        }
        #endregion
    }
}
