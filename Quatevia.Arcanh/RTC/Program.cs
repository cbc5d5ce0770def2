using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.Arcanh.Properties;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Domaine;
using System.Text;

namespace Quatevia.Arcanh
{
	static class Program
	{
		/// <summary>
		/// Point d'entrée principal de l'application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Declared outside the try so that finally closes it when the signature check returns
			// early or throws.
			StreamReader sr = null;
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				//Gestion mono annee
				string annee = ConfigurationManager.AppSettings["ANNEE"];
				//Chemin de l'etape comptable
				Etat.NomFichierEtapesComptables = "Etapes comptables RTC " + annee;
				// Path.Combine with one argument returns it unchanged, so REP_BD must end with a
				// separator. For REP_BD "D:\Base\" this gives "D:\Base\ARCANH_RTC_<ANNEE>.sq3".
				Etat.Nom_BDD_Arcanh = ConfigurationManager.AppSettings["REP_BD"] + Path.Combine("ARCANH_RTC_" + annee + ".sq3"); 

				// ANNEE must hold an integer. A non-numeric value throws and ends startup with a
				// message, and a missing key gives 0.
				Quatevia.ArcanhBase.Domaine.Etat.InitialiserApplication(Convert.ToInt32(annee));
				//Génération du fichier de signature du produit
				if (args.Length == 1 && args[0].ToLower() == "calcsign")
				{
					// With "calcsign" as the only argument, in any case, the signature file is
					// overwritten and the program exits without opening the menu.
					StreamWriter SigWriter = new StreamWriter(Etat.CheminApplication + "arcanh.sig", false, Encoding.Default);

					SigWriter.WriteLine(Etat.CalculerSignatureProduit(""));
					SigWriter.Close();
					return;
				}

				// Under a debugger the check is skipped. Otherwise arcanh.sig must exist: a
				// missing file throws and closes the application.
				if (!Debugger.IsAttached)
				{
					//pour la version diffusée, vérification de l'intégrité de l'application
					sr = new StreamReader(Etat.CheminApplication + "arcanh.sig", Encoding.Default);
					if (sr.ReadLine() != Etat.CalculerSignatureProduit(""))
					{
						MessageEnc.MessageError("Problème d'installation", "Le logiciel a détecté que les fichiers installés ne sont pas correctement mis à jour.\n\nNous vous préconisons de désinstaller la version actuelle et de refaire son installation en vous assurant d'avoir les droits nécessaires pour effectuer l'installation sur votre poste.\n\nRappel, il est préconisé d'installer le logiciel en local et non en réseau.");
						return;
					}
					sr.Close();
				}

				PatcheurRTCSrv Patcheurbase = new PatcheurRTCSrv();
				Application.Run(new frmPrincipale(Resources.MenuArcanh_RTC, InitBase, Patcheurbase));
			}
			catch (System.ObjectDisposedException)
			{
				//en fermant l'application le re-dessin déclenchait cette exception
			}
			catch (System.Exception Ex)
			{
				//exception de démarrage --> fermeture de l'applicatif
				MessageEnc.MessageInfo("Fermeture de l'application", Ex.Message);
			}
			finally
			{
				if (sr != null) sr.Close();
			}
		}
		///<Summary>Routine de chargement des caractéristiques de la base : 
		///établissement courant</Summary>
		public static bool InitBase()
		{
			try
			{
				//Chargement de l'établissement en cours
				string FinessCrt = new ParamSrv().Obtenir_FinessEtabCourant();

				if (!String.IsNullOrEmpty(FinessCrt))
				{
					//Chargement de l'établissement en cours
					EtablissementSrv EtabSrv = new EtablissementSrv();

					foreach (EtablissementBase Etab in EtabSrv.ObtenirLesEtablissements())
					{
						// The key compared is Finess + "_" + Annee. When several facilities match,
						// the last one wins. With no match, Etat.Etablissement keeps its previous
						// value.
						if (Etab.Finess + "_" + Etab.Annee == FinessCrt)
						{
							Etat.Etablissement = Etab;
						}
					}
				}
				// True even when the parameter is empty or no facility matched. Only an exception
				// gives false.
				return true;
			}
			catch
			{
				MessageEnc.MessageError("Problème de données", "Le répertoire de données sélectionné ne contient pas des données 'Arcanh RTC' valide" + "." + "\n" + "\n" + "Répertoire en cours: " + Etat.CheminTravailArcanh);
				return false;
			}
		}
	}
}
