/*
 * Standard-section service for SSR hospitalization sections, plus two helpers shared with the
 * plateau service. Convertir copies the SABase rows read by the standard service into a concrete
 * ENC type. ControlerFichierStd checks an import file line by line and writes the accepted lines
 * to a temporary file in the code;suffixe;libellé layout. It returns that file to ImporterSA, or
 * null when the file must be refused. Suffix rules come from each service's ControlerSuffixeErreur
 * override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Service des sections d'hospitalisation SSR : table SAC_SSR, libellés officiels liste_SAC_SSR.
    /// Fichier d'import : code;suffixe;libellé
    /// </summary>
    public class SAC_SSRSrv : SA_Std_Srv
    {
        public SAC_SSRSrv() : base(SABase.enumTypeSA.SAC_SSR)
        {
            // At most 50 sections per establishment; the import check counts them together with
            // the rows it keeps.
            NB_MAX_SA = 50;
            // Suffixes may hold up to 6 characters, enforced by ControlerSuffixeErreur.
            SuffixeCarMax = 6;
        }

        #region Méthodes ENC
        public QuateviaList<SAC_SSR> ObtenirLesSAC_SSR()
        {
            return ObtenirLesSAC_SSR(Etat.Etablissement.Id);
        }

        public QuateviaList<SAC_SSR> ObtenirLesSAC_SSR(long idEtab)
        {
            // The standard service returns SABase objects, and Convertir turns them into SAC_SSR
            // objects.
            return Convertir<SAC_SSR>(ObtenirLesSAStd(idEtab));
        }

        /// <summary>
        /// Import du paramétrage N-1 : les lignes valides sont importées malgré les rejets
        /// </summary>
        public dsControle ImporterSAC_SSR(string nomfichier, bool ecraserDonnees)
        {
            // importNmoins1 is always true here, so valid lines are inserted even when other lines
            // are rejected.
            return ImporterSA(nomfichier, ecraserDonnees, true);
        }
        #endregion

        #region surcharge de methode de base
        /// <summary>
        /// Suffixe facultatif : entier de SuffixeCarMax caractères au plus
        /// </summary>
        public override string ControlerSuffixeErreur(string suffixeAControler)
        {
            // An empty suffix is accepted. Otherwise it must pass controlInteger and fit within
            // SuffixeCarMax, so with 6 a seven-character suffix is refused. An empty return string
            // means no error.
            if (!string.IsNullOrEmpty(suffixeAControler) && (!controlInteger(suffixeAControler) || suffixeAControler.Length > SuffixeCarMax))
                return "Suffixe SA invalide : entier attendu, " + SuffixeCarMax + " caractères maxi.";
            return "";
        }

        protected override FileInfo ControlerFichierSA(ref dsControle datasetRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            // Sends the file check to the shared helper below instead of the base service's own
            // check.
            return ControlerFichierStd(this, ref datasetRapport, nomfichier, ecraserAvantImport, importNmoins1);
        }
        #endregion

        #region Utilitaires communs aux sections standard ENC
        /// <summary>
        /// Copie les sections lues par le service standard dans le type de section ENC
        /// </summary>
        internal static QuateviaList<T> Convertir<T>(QuateviaList<SABase> listeSA) where T : SABase, new()
        {
            // Only the six shared fields are copied; any type-specific property of T keeps its
            // default value.
            QuateviaList<T> liste = new QuateviaList<T>();
            foreach (SABase sa in listeSA)
            {
                T item = new T();
                item.Id = sa.Id;
                item.IdEtab = sa.IdEtab;
                item.RacineSA = sa.RacineSA;
                item.SuffixeSaisi = sa.SuffixeSaisi;
                item.LibelleSaisi = sa.LibelleSaisi;
                item.LibOfficiel = sa.LibOfficiel;
                liste.Add(item);
            }
            return liste;
        }

        /// <summary>
        /// Contrôle un fichier code;suffixe;libellé (code;libellé pour un service sans suffixe) et copie les lignes
        /// valides dans un fichier temporaire, toujours au format code;suffixe;libellé lu par ImporterSA.
        /// Retourne null si une ligne est rejetée, sauf en import N-1.
        /// </summary>
        internal static FileInfo ControlerFichierStd(SA_Std_Srv srv, ref dsControle dsRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            // The report is recreated, so anything the caller put in it is replaced.
            dsRapport = new dsControle();
            dsRapport.IdFichier = 1;
            bool erreurFichier = false;
            int numLigne = 0;
            // Services without a suffix read code;libellé lines, so the label sits at index 1
            // instead of 2.
            int nbChamps = srv.AvecSuffixe ? 3 : 2;
            // The temporary file is named after the section type, lives in the working directory
            // and is truncated on each call.
            string nomFichierTempo = Etat.CheminTravail + srv.TypeSA_Std + "_IMPORT_TEMP.txt";
            Directory.CreateDirectory(Etat.CheminTravail);
            ArrayList listeCodes = new ArrayList();
            // Existing codes count only when rows are kept, and they are trimmed before
            // comparison.
            if (!ecraserAvantImport)
                foreach (SABase sa in srv.ObtenirLesSAStd(Etat.Etablissement.Id))
                    listeCodes.Add(sa.CodeSASaisi.Trim());
            List<LibelleOfficiel> libelles = srv.ObtenirLibellesOfficiel();
            using (StreamReader sr = new StreamReader(nomfichier, Encoding.Default))
            using (StreamWriter sw = new StreamWriter(nomFichierTempo, false, Encoding.Default))
            {
                string ligne;
                while ((ligne = sr.ReadLine()) != null)
                {
                    numLigne++;
                    if (string.IsNullOrEmpty(ligne))
                        continue;
                    // Rejections are collected per line and then reported one by one below.
                    List<string[]> rejets = new List<string[]>();
                    if (!srv.controledelimiteur(ligne))
                        rejets.Add(new[] { "CG001", Controle.LIB_CG001 });
                    if (!srv.controleNombreChamp(ligne, nbChamps))
                        rejets.Add(new[] { "CG002", Controle.LIB_CG002 });
                    // Field checks run only on a line whose delimiters and field count are
                    // correct.
                    if (rejets.Count == 0)
                    {
                        string[] tab = TransformationParametre(ref ligne);
                        string code = tab[0], suffixe = srv.AvecSuffixe ? tab[1] : "", libelle = tab[nbChamps - 1];
                        // Rejected with CG010 once the held codes reach NB_MAX_SA. For example,
                        // with 48 SSR sections held, two more lines are accepted and the third is
                        // refused.
                        if (listeCodes.Count >= srv.NB_MAX_SA)
                            rejets.Add(new[] { "CG010", "Nombre maximal de sections atteint (" + srv.NB_MAX_SA + " max)." });
                        if (!srv.controlChampNonNull(code))
                            rejets.Add(new[] { "CC01", "Code SA manquant" });
                        // The code must equal an official code exactly.
                        if (!libelles.Exists(l => l.Code == code))
                            rejets.Add(new[] { "CC02", importNmoins1 ? "Cette section n'existe plus dans l'arbre analytique " + Etat.Annee : "Code SA invalide par rapport à la liste de référence" });
                        string erreurSuffixe = srv.ControlerSuffixeErreur(suffixe);
                        if (erreurSuffixe != "")
                            rejets.Add(new[] { "CC03", erreurSuffixe });
                        // The duplicate key is code and suffix joined together; for a service
                        // without a suffix it is the code alone.
                        if (listeCodes.Contains(code + suffixe))
                            rejets.Add(new[] { "CC04", "Code SA déjà existant" });
                        if (!srv.controlChampNonNull(libelle))
                            rejets.Add(new[] { "CC05", "Libellé SA obligatoire" });
                        // seule une ligne acceptée retient son code (doublons et maximum des lignes suivantes)
                        if (rejets.Count == 0)
                        {
                            // Always writes three fields, so a code;libellé line becomes
                            // code;;libellé, the layout ImporterSA reads.
                            sw.WriteLine(code + ";" + suffixe + ";" + libelle);
                            listeCodes.Add(code + suffixe);
                        }
                    }
                    foreach (string[] rejet in rejets)
                        srv.AjouterErreurDsControl(ref dsRapport, rejet[0], rejet[1], ligne, true, numLigne);
                    // Any rejection marks the whole file as in error.
                    erreurFichier |= rejets.Count > 0;
                }
            }
            srv.EnregistrerDsControl(dsRapport, erreurFichier, numLigne);
            // Outside an N-1 import, a single rejection deletes the temporary file and returns
            // null, so nothing is imported.
            if (erreurFichier && !importNmoins1)
            {
                File.Delete(nomFichierTempo);
                return null;
            }
            return new FileInfo(nomFichierTempo);
        }
        #endregion
    }
}
