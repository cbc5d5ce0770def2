using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Collections;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;
using model = Quatevia.ArcanhBase.Service;

namespace Quatevia.Arcanh.Service
{
    /// <summary>
    /// Import checker for the MBU PSY section type: it validates each line of a hospital's file and
    /// copies only the fully valid lines to a working file.
    /// </summary>
    public class SAMBU_PSYSrv : SA_Std_Srv
    {
        /// <summary>
        /// Limits for this section type: at most 100 sections and a numeric suffix of at most 6
        /// characters.
        /// </summary>
        public SAMBU_PSYSrv()
            : base(SABase.enumTypeSA.SAMBU_PSY)
        {
            NB_MAX_SA = 100;
            SuffixeCarMax = 6;
        }

        #region surcharge de methode de base 
        /// <summary>
        /// Methode de controle spécifique au type de SA MBU PSY 
        /// Appel un méthode de backoffice permettant d'appeler les methodes de Controle communes 
        /// </summary>
        public override String ControlerSuffixeErreur(string suffixeAControler)
        {
            // Test de la longueur fixée pour ce type de section
            if ((!string.IsNullOrEmpty(suffixeAControler)))
                if ((!controlInteger(suffixeAControler) || (suffixeAControler.Length > SuffixeCarMax)))
                    return "Suffixe SA invalide : entier attendu, " + (SuffixeCarMax) + " caractères maxi.";
            // An empty string means the suffix is accepted. A missing suffix is also accepted,
            // because the checks above run only when a suffix is present.
            return "";
        }

        /// <summary>
        /// Returns null when any line failed in a normal import. In an N-1 import (importNmoins1)
        /// it always returns the working file, so the valid lines can still be imported despite
        /// rejected ones.
        /// </summary>
        protected override FileInfo ControlerFichierSA(ref dsControle datasetRapport, string nomfichier, bool ecraserAvantImport, bool importNmoins1)
        {
            // The report is always rebuilt from scratch, so messages from an earlier run never
            // carry over into this one.
            datasetRapport = new dsControle();
            datasetRapport.IdFichier = 1;
            bool erreur;
            bool erreurFichier = false;
            int nLigne = 0;
            StreamReader srFichier = null;
            // The working file name is fixed for each establishment, so every run overwrites the
            // previous run's valid lines.
            string nomTempFile = Etat.CheminTravail + SABase.enumTypeSA.SAMBU_PSY + "_TEMP.txt";       // On conserve ici la liste des Sa "propres" (sans erreurs)

            // Création du répertoire le cas échéaant
            if (!Directory.Exists(Etat.CheminTravail))
                Directory.CreateDirectory(Etat.CheminTravail);

            // Ouvture du fihcier temporaire (celui des lignes valides)
            StreamWriter swTemp = new StreamWriter(nomTempFile, false, System.Text.Encoding.Default);

            // Column positions are 0, 1 and 2 for the code, suffix and label. They must follow the
            // field order expected by the file format.
            int colonne = 0;
            int cCodeSa = colonne++;
            int cSuffixe = colonne++;
            int cLibelle = colonne++;

            try
            {
                // Open the text file using a stream reader.
                try
                {
                    // Encoding.Default reads the file with the system ANSI code page, which must
                    // match the encoding used for the working file.
                    srFichier = new StreamReader(nomfichier, System.Text.Encoding.Default);
                }
                catch (IOException) when (File.Exists(nomfichier))
                {
                    // An IOException on an existing file usually means it is still open in another
                    // program, so the user is asked to close it. A missing file is reported as is.
                    throw new ArcanhInfoException("Veuillez fermer le fichier avant de l'importer.\n Fichier : " + nomfichier, "Fichier en cours d'utilisation");
                }
                catch (Exception exc)
                {
                    throw exc;
                }

                String ligneFichier = null;
                // Holds code+suffix keys. For example, code "ABC" with suffix "12" is stored as
                // "ABC12". Existing sections are loaded first unless they are about to be
                // overwritten.
                ArrayList listeCodeEnCours = new ArrayList();       // utiliser pour contrôler les doublons 

                // En cas ecraserAvantImport : pas de contrôle de doublons
                if (!ecraserAvantImport)
                    foreach (SABase sa in ObtenirLesSAStd(Etat.Etablissement.Id))
                    {
                        // Existing codes are trimmed so that padding from storage does not stop
                        // them matching the untrimmed keys built from the file.
                        listeCodeEnCours.Add(sa.CodeSASaisi.Trim());
                    }

                // Lecture du fichier
                while ((ligneFichier = srFichier.ReadLine()) != null)
                {
                    erreur = false;
                    // Blank lines are still counted, so reported line numbers match the physical
                    // lines in the file.
                    nLigne++;

                    // Empty lines are skipped silently and never produce an error.
                    if (!string.IsNullOrEmpty(ligneFichier))
                    {
                        //' On vérifie le délimiteur saisi par l'utilsateur
                        if (!controledelimiteur(ligneFichier))
                        {
                            // Delimiter and field-count errors are both reported. The field checks
                            // below run only when neither fails, which guarantees the array has
                            // three entries to index.
                            AjouterErreurDsControl(ref datasetRapport, "CG001", Quatevia.ArcanhBase.Service.ImportFichier.Controle.LIB_CG001, ligneFichier, true, nLigne);
                            erreur = true; // Génération d'un fichier d'erreur
                        }

                        // Contrôle du nombre de champs	
                        if (!controleNombreChamp(ligneFichier, 3))
                        {
                            // Exactly three fields are required: code, suffix and label.
                            AjouterErreurDsControl(ref datasetRapport, "CG002", Quatevia.ArcanhBase.Service.ImportFichier.Controle.LIB_CG002, ligneFichier, true, nLigne);
                            erreur = true; // Génération d'un fichier d'erreur
                        }

                        // Conversion de la ligne en tableau
                        string[] TabParametre = ControlerSrv.TransformationParametre(ref ligneFichier);

                        // On lance le controle spécifique aux SA PSY seulement si l'on a pas de message d'erreur
                        if (!erreur)
                        {
                            // On verifie que  le listeCodeEnCours ne contient pas trop de codes
                            if (listeCodeEnCours.Count >= NB_MAX_SA)
                            {
                                // The count includes existing sections and earlier valid lines,
                                // but not the current line, because the check runs before the line
                                // is added.
                                AjouterErreurDsControl(ref datasetRapport, "CG010", "Nombre maximal de sections d'hopistalisation PSY atteint (" + NB_MAX_SA + " max).", ligneFichier, true, nLigne);
                                erreur = true;
                            }
                            
                            // Contôle que le code est renseigné
                            if ( !controlChampNonNull(TabParametre[cCodeSa]) )
                            {
                                AjouterErreurDsControl(ref datasetRapport, "CC01", "Code SA manquant", ligneFichier, true, nLigne);
                                erreur = true;                                    
                            }
                            
                            // On vérifie que le code saisi fait partie de la liste officielle
                            bool exists = false;
                            // The comparison is exact and case-sensitive with no trimming. Every
                            // line scans the whole reference list.
                            foreach (LibelleOfficiel sao in ObtenirLibellesOfficiel())
                            {
                                // A code that is not in the list is rejected even when it is not
                                // empty, so an empty code triggers both CC01 and CC02.
                                if (TabParametre[cCodeSa] == sao.Code)
                                    exists = true;       // le code est bien répertorié
                            }
                            if ( !exists )
                            {
                                // In an N-1 import, a code that is missing from the list means the
                                // section was removed from this year's analytical tree, so the
                                // wording differs.
                                if ( importNmoins1 ) {
                                    AjouterErreurDsControl(ref datasetRapport, "CC02", "Cette section n'existe plus dans l'arbre analytique "+Etat.Annee, ligneFichier, true, nLigne);
                                    erreur = true;
                                } else {
                                    AjouterErreurDsControl(ref datasetRapport, "CC02", "Code SA invalide par rapport à la liste de référence", ligneFichier, true, nLigne);
                                    erreur = true;
                                }
                            }
                             
                            // CONTROLE SUFFIXE ?
                            String textErr =  ControlerSuffixeErreur(TabParametre[cSuffixe]);
                            // The error text comes from ControlerSuffixeErreur, and any non-empty
                            // text counts as a failure.
                            if (textErr != String.Empty)
                            {
                                AjouterErreurDsControl(ref datasetRapport, "CC04", textErr, ligneFichier, true, nLigne);
                                erreur = true;
                            }

                            // Contrôle de doublons en fonction du flag ecraserAvantImport
                            if (!erreur)
                            {
                                // Recherche du doublon
                                if (listeCodeEnCours.Contains(TabParametre[cCodeSa] + TabParametre[cSuffixe]))
                                {
                                    // A duplicate is checked only on lines with no earlier error.
                                    // A key is recorded only when its line is written below, so
                                    // rejected lines never reserve a key.
                                    AjouterErreurDsControl(ref datasetRapport, "CC03", "Code SA déjà existante", ligneFichier, true, nLigne);
                                    erreur = true;
                                }
                            }
                            
                            // CONTROLE DU LIBELLE ?
                            if (!controlChampNonNull(TabParametre[cLibelle]))
                            {
                                AjouterErreurDsControl(ref datasetRapport, "CC05", "Libellé SA obligatoire", ligneFichier, true, nLigne);
                                erreur = true;
                            }

                            // Si tout est bon on l'enregistre dans la fichier de SA correctes
                            if (!erreur)
                            {
                                ligneFichier.Substring(TabParametre[cCodeSa].Length, ligneFichier.Length - TabParametre[cCodeSa].Length);
                                // Only lines with no error of any kind reach the working file.
                                // They are written exactly as read.
                                swTemp.WriteLine(ligneFichier);
                                listeCodeEnCours.Add(TabParametre[cCodeSa] + TabParametre[cSuffixe]);    //On l'ajoute en mémoire a la liste des codes
                            }
                        }

                        // On passe à l'erreur pour le resultat general si l'on a eu une erreur pour cette ligne
                        erreurFichier |= erreur;
                                         
                    } // Fin du if (!string.IsNullOrEmpty(ligneFichier))
                } // Fin du while 

            } 
            catch ( Exception excp )
            {
                throw excp;
            }
            finally
            {
                // Enregistrement du resultat de controle
                EnregistrerDsControl(datasetRapport, erreurFichier, nLigne);

                // Close the file
                if (srFichier != null)
                    srFichier.Close();
                // The report is saved in finally, so it is stored even when reading stops on an
                // exception. nLigne then holds the number of lines read up to that point.
                if (swTemp != null)
                    swTemp.Close();
            }

            // y a-t-il eu des erreurs ? 
            if (erreurFichier && !importNmoins1) return null;
            else return new FileInfo(nomTempFile);
        }

        #endregion


    }
}
