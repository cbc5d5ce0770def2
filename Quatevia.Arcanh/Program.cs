/*
 * Starts the desktop application: it sets up Windows Forms rendering and the global Etat for the
 * configured year. Then it either writes the product signature file and exits (argument
 * "calcsign"), or checks the installed signature and opens the main window. The main window
 * receives the menu resource, a patch service and InitBase as a delegate; InitBase picks the
 * current establishment from the stored parameters. Exceptions other than ObjectDisposedException
 * end the program with an information message.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Properties;
using Quatevia.Arcanh.Service;

namespace Quatevia.Arcanh
{
    internal static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Declared outside the try so the finally block can close it when the signature check
            // throws or returns early.
            StreamReader lecteurSignature = null;
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // A missing ANNEE key gives Convert.ToInt32(null), which returns 0, so
                // initialisation gets year 0 rather than failing here.
                Etat.InitialiserApplication(Etat.EnumTypeLogicel.ENC, Convert.ToInt32(ConfigurationManager.AppSettings["ANNEE"]));

                // calcul et enregistrement de la signature du produit
                if (args.Length == 1 && args[0].ToLower() == "calcsign")
                {
                    // The argument test is case-insensitive, so "CalcSign" also matches; the file
                    // is overwritten with the signature on one line, and the program exits without
                    // opening any window.
                    StreamWriter ecrivainSignature = new StreamWriter(Etat.CheminApplication + "arcanh.sig", false, Encoding.Default);
                    ecrivainSignature.WriteLine(Etat.CalculerSignatureProduit(""));
                    ecrivainSignature.Close();
                    return;
                }

                // vérification de la signature du produit installé
                if (!Debugger.IsAttached)
                {
                    // Skipped under a debugger, so a development run needs no matching file; a
                    // missing file makes the constructor throw, and the generic catch reports it.
                    lecteurSignature = new StreamReader(Etat.CheminApplication + "arcanh.sig", Encoding.Default);
                    if (lecteurSignature.ReadLine() != Etat.CalculerSignatureProduit(""))
                    {
                        MessageEnc.MessageError("Problème d'installation", "Le logiciel a détecté que les fichiers installés ne sont pas correctement mis à jour.\n\nNous vous préconisons de désinstaller la version actuelle et de refaire son installation en vous assurant d'avoir les droits nécessaires pour effectuer l'installation sur votre poste.\n\nRappel, il est préconisé d'installer le logiciel en local et non en réseau.");
                        return;
                    }
                    if (lecteurSignature != null)
                        lecteurSignature.Close();
                }

                PatcheurENCSrv patcheur = new PatcheurENCSrv();
                Application.Run(new frmPrincipale(Resources.MenuArcanhENC, new RoutineInitBase(InitBase), patcheur));
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception ex)
            {
                MessageEnc.MessageInfo("Fermeture de l'application", ex.Message);
            }
            finally
            {
                if (lecteurSignature != null)
                    lecteurSignature.Close();
            }
        }

        /// <summary>
        /// Sélectionne l'établissement courant enregistré dans les paramètres
        /// </summary>
        public static void InitBase()
        {
            string finessEtabCourant = new ParamSrv().Obtenir_FinessEtabCourant();
            if (!string.IsNullOrEmpty(finessEtabCourant))
            {
                foreach (EtablissementENC etablissement in new EtablissementSrv().ObtenirLesEtablissements())
                {
                    // The stored value has the form Finess_Annee, for example "123_2021" for
                    // Finess "123" and year 2021; the loop does not stop at a match, so with
                    // duplicates the last matching establishment is kept.
                    if (etablissement.Finess + "_" + etablissement.Annee == finessEtabCourant)
                        Etat.Etablissement = etablissement;
                }
            }
        }
    }
}
