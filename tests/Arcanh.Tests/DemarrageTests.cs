/*
 * Starts the built executable as its Main would run and drives it from the tests. The constructor
 * copies the executable's output folder and this test assembly into a new folder and redirects the
 * per-user folders through XDG_CONFIG_HOME and XDG_DATA_HOME. It then creates an application
 * domain on that copy, gives Etat the exe folder and runs Main with "calcsign". Each test runs a
 * DansLeProgramme callback inside that domain through Executer and reads the results back with
 * GetData.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Quatevia.Arcanh;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Démarrage de Quatevia.Arcanh.exe tel que Program le joint : copie du dossier de l'exe construit (config,
    /// ressources, arcanh.sig), %APPDATA% et %LOCALAPPDATA% neufs (XDG_CONFIG_HOME, XDG_DATA_HOME sous Mono), programme
    /// lancé dans un domaine à part.
    /// </summary>
    public class DemarrageTests : IDisposable
    {
        readonly string _racine = Path.Combine(Path.GetTempPath(), "arcanh_dem_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The current XDG values are kept so that Dispose can put them back.
        /// </summary>
        internal readonly string _app, _config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME"), _donnees = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        internal readonly AppDomain _domaine;

        public DemarrageTests()
        {
            string ici = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            // The configuration name is the parent of the test output folder: for
            // .../bin/Debug/net48 it is Debug, and the five ".." climb past Debug, bin and two
            // more folders before entering the executable project's bin/Debug/net48.
            string sortie = Path.GetFullPath(Path.Combine(ici, "..", "..", "..", "..", "..", "Quatevia.Arcanh", "bin", new DirectoryInfo(ici).Parent.Name, "net48"));
            _app = Path.Combine(_racine, "app");
            foreach (string f in Directory.GetFiles(sortie, "*", SearchOption.AllDirectories))
            {
                // Paths stay relative to the output folder, so subfolders such as resources are
                // recreated under app.
                Directory.CreateDirectory(Path.GetDirectoryName(_app + f.Substring(sortie.Length)));
                File.Copy(f, _app + f.Substring(sortie.Length));
            }
            // CodeBase is a file URI; LocalPath turns it into a path.
            string tests = new Uri(typeof(DemarrageTests).Assembly.CodeBase).LocalPath;
            // Copied beside the exe so the new domain, based on that folder, can load this
            // assembly for the DansLeProgramme callbacks.
            File.Copy(tests, Path.Combine(_app, Path.GetFileName(tests)));
            // Under Mono these variables decide where the application data and local application
            // data folders go, so each test instance writes under its own root.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_racine, "appdata"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_racine, "localappdata"));
            // The exe's config file lets ConfigurationManager in the domain read its settings,
            // such as REP_RESSOURCES.
            _domaine = AppDomain.CreateDomain("arcanh", null, new AppDomainSetup { ApplicationBase = _app, ConfigurationFile = Path.Combine(_app, "Quatevia.Arcanh.exe.config") });
            // Premier démarrage (Main, calcsign) : InitialiserApplication sur un dossier de données vide ; l'hôte des
            // tests n'étant pas l'exe, Etat reçoit le dossier de l'exe que Application.ExecutablePath lui donnerait
            _domaine.DoCallBack(DansLeProgramme.DossierDeLExe);
            // Runs the exe's Main with "calcsign" on a bounded STA thread; the first test expects
            // the DATA_2016 folder this start leaves.
            Executer(() => _domaine.ExecuteAssembly(Path.Combine(_app, "Quatevia.Arcanh.exe"), new[] { "calcsign" }));
        }

        public void Dispose()
        {
            // pas de déchargement : libgdiplus, commun au processus, serait arrêté avec le domaine et bloquerait les tests suivants
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _donnees);
            // Deletion errors are ignored, so a file still held open does not fail the test.
            try { Directory.Delete(_racine, true); } catch (IOException) { }
        }

        /// <summary>Sur un fil STA, borné : une boîte de dialogue inattendue fait échouer le test au lieu de le bloquer.</summary>
        internal static void Executer(ThreadStart action)
        {
            // The thread stores any exception here so it can be rethrown on the test thread, where
            // xUnit reports it.
            Exception erreur = null;
            // A background thread does not keep the process alive if it is still blocked on a
            // dialog after the timeout.
            Thread fil = new Thread(() => { try { action(); } catch (Exception e) { erreur = e; } }) { IsBackground = true };
            // Windows Forms windows and dialogs need a single-threaded apartment.
            fil.SetApartmentState(ApartmentState.STA);
            fil.Start();
            // Waits at most 60000 ms, one minute, before failing.
            Assert.True(fil.Join(60000), "le programme attend une réponse (boîte de dialogue)");
            if (erreur != null) throw erreur;
        }

        [Fact]
        public void PremierDemarrage_EcritLaSignatureQueLaVerificationAccepte()
        {
            // The first start created the 2016 data folder under the redirected application data
            // folder.
            Assert.True(Directory.Exists(Path.Combine(_racine, "appdata", "ArcanhENC", "DATA_2016")));
            string signature = File.ReadAllLines(Path.Combine(_app, "arcanh.sig"))[0];
            Executer(() => _domaine.DoCallBack(DansLeProgramme.Signature));
            // GetData reads back what Signature stored with SetData inside the domain.
            Assert.Equal(signature, _domaine.GetData("signature"));

            // un fichier installé changé (ici le classeur modèle) : la signature ne correspond plus
            File.AppendAllText(Path.Combine(_app, "resources", "Etapes comptables ENC"), " ");
            Executer(() => _domaine.DoCallBack(DansLeProgramme.Signature));
            Assert.NotEqual(signature, _domaine.GetData("signature"));
        }

        [Fact]
        public void FenetrePrincipale_MenuPuisIdentificationDUnEtablissement()
        {
            Executer(() => _domaine.DoCallBack(DansLeProgramme.FenetreEtIdentification));
            Assert.Equal("Identification", _domaine.GetData("menu"));
            // The first save, without a trade name, is refused; the second is accepted.
            Assert.Equal(false, _domaine.GetData("sansRaisonSociale"));
            Assert.Equal(true, _domaine.GetData("valide"));
            Assert.EndsWith("- 010000001 Centre hospitalier d'essai", (string)_domaine.GetData("titre"));
            // After the simulated restart, the same establishment comes back with EncMCO set.
            Assert.Equal("010000001 True", _domaine.GetData("auRedemarrage"));
            Assert.Equal("2016 2017", _domaine.GetData("annees"));
        }

        [Fact]
        public void Journal_DansLeDossierDeLAnneeEtDuMois()
        {
            Executer(() => _domaine.DoCallBack(DansLeProgramme.Journal));
            // The log path uses the current year and month in yyyy and MM form.
            Assert.Contains("trace d'essai", File.ReadAllText(Path.Combine(_racine, "appdata", "ArcanhENC", "LOG", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), "log-trace.txt")));
        }

        /// <summary>Exécuté dans le domaine du programme ; les résultats reviennent par SetData.</summary>
        internal static class DansLeProgramme
        {
            public static void Journal()
            {
                Quatevia.ArcanhBase.Common.LogManager.trace("trace d'essai");
            }

            public static void DossierDeLExe()
            {
                // TrimEnd followed by one separator leaves exactly one trailing separator,
                // whatever BaseDirectory ends with.
                Etat.CheminApplication = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // The resources folder name comes from the exe's config through REP_RESSOURCES.
                Etat.CheminRessources = Etat.CheminApplication + System.Configuration.ConfigurationManager.AppSettings["REP_RESSOURCES"];
            }

            /// <summary>Menu ENC de l'exe (ressource MenuArcanhENC)</summary>
            internal static string Menu()
            {
                // In this domain the entry assembly is the exe run by ExecuteAssembly; its
                // resource property is static and non-public, so it is read by reflection with
                // NonPublic.
                return (string)Assembly.GetEntryAssembly().GetType("Quatevia.Arcanh.Properties.Resources").GetProperty("MenuArcanhENC", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            }

            public static void Signature()
            {
                // Stores the signature computed inside the domain, for the test to compare with
                // arcanh.sig.
                AppDomain.CurrentDomain.SetData("signature", Etat.CalculerSignatureProduit(""));
            }

            public static void FenetreEtIdentification()
            {
                AppDomain d = AppDomain.CurrentDomain;
                Assembly exe = Assembly.GetEntryAssembly();
                // Program.InitBase is bound as a RoutineInitBase delegate so the window gets it
                // and the test can call it again to simulate the next start.
                RoutineInitBase initBase = (RoutineInitBase)Delegate.CreateDelegate(typeof(RoutineInitBase), exe.GetType("Quatevia.Arcanh.Program").GetMethod("InitBase"));
                new ParamSrv().Enregistrer_AfficherAccueil("N");
                frmPrincipale f = new frmPrincipale(Menu(), initBase, new PatcheurENCSrv());
                f.Show();
                // Processes pending messages so the window finishes showing before its controls
                // are read.
                Application.DoEvents();
                // Text of the first child of the menu's first node, trimmed.
                d.SetData("menu", EcranHote.Champ<TreeView>(f, "trvMenu").Nodes[0].Nodes[0].Text.Trim());

                // The window's current frame is expected to be the identification screen.
                ucIdentification id = (ucIdentification)f.CadreCourant;
                EcranHote.Champ<TextBox>(id, "edFiness").Text = "010000001";
                EcranHote.Champ<ComboBox>(id, "cbStatut").SelectedIndex = 0;
                EcranHote.Champ<CheckBox>(id, "cbMCO").Checked = true;
                EcranHote.Champ<CheckBox>(id, "cbEncMCO").Checked = true;
                // Set before each save, as an edit on screen would.
                Etat.ModifEnCours = true;
                d.SetData("sansRaisonSociale", id.EnregistrerSaisie());
                EcranHote.Champ<TextBox>(id, "edRaisonSociale").Text = "Centre hospitalier d'essai";
                Etat.ModifEnCours = true;
                d.SetData("valide", id.EnregistrerSaisie());
                d.SetData("titre", f.Text);

                // au démarrage suivant, InitBase retrouve l'établissement courant enregistré
                Etat.Etablissement = null;
                initBase();
                d.SetData("auRedemarrage", Etat.Etablissement.Finess + " " + Etat.Etablissement.EncMCO);

                // la copie pour 2017, validée à l'écran, reste en 2017 (EcranHote répond à la boîte « Etablissement courant »)
                EtablissementSrv etabSrv = new EtablissementSrv();
                // A 2017 copy of the first stored establishment is made in code; reloading the
                // screen lists it in the grid.
                etabSrv.DupliquerEtablissement(etabSrv.ObtenirLesEtablissements()[0], 2017);
                id.ChargerEcran();
                DataGridView grille = EcranHote.Champ<DataGridView>(id, "grEtablissements");
                // Selects the second row of the establishment grid before saving.
                grille.CurrentCell = grille.Rows[1].Cells[0];
                Etat.ModifEnCours = true;
                // A new EcranHote answers the box shown while saving; the years read afterwards
                // show the copy kept 2017.
                using (new EcranHote())
                {
                    id.EnregistrerSaisie();
                    d.SetData("annees", string.Join(" ", etabSrv.ObtenirLesEtablissements().Select(e => e.Annee)));
                    f.Close();
                }
            }
        }
    }
}
