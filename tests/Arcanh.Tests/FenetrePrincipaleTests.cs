using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Menus et contrôles du démarrage de la fenêtre principale, dans le programme installé que prépare DemarrageTests ;
    /// les boîtes de dialogue y sont répondues par un minuteur du fil de la fenêtre.
    /// </summary>
    public sealed class FenetrePrincipaleTests : IDisposable
    {
        readonly DemarrageTests _programme = new DemarrageTests();

        public void Dispose() { _programme.Dispose(); }

        object Executer(CrossAppDomainDelegate action)
        {
            DemarrageTests.Executer(() => _programme._domaine.DoCallBack(action));
            return _programme._domaine.GetData("resultat");
        }

        [Fact]
        public void Parametrage_NouveauDossierOuvreUneBaseVideEtLAncienneGardeSesDonnees()
        {
            Assert.Equal("Paramétrage|Paramétrage/True  2016.5.0.0 True/N", Executer(DansLeProgramme.ChangerDeDossier));
        }

        [Fact]
        public void Demarrage_BaseTenueParUnAutreUtilisateur()
        {
            // Oui : le conflit est supprimé, l'utilisateur courant prend le verrou ; Non : le programme se ferme sur le conflit
            _programme._domaine.SetData("reponse", DialogResult.Yes);
            Assert.Equal("Conflit utilisateur|Suppression du conflit utilisateur/" + System.Security.Principal.WindowsIdentity.GetCurrent().Name + "/False/False", Executer(DansLeProgramme.Conflit));
            _programme._domaine.SetData("reponse", DialogResult.Cancel); // le bouton Non de la boîte de Mono
            Assert.Equal("Conflit utilisateur|Suppression du conflit utilisateur/AUTRE\\collegue/True/True", Executer(DansLeProgramme.Conflit));
        }

        [Fact]
        public void Demarrage_BaseDUneVersionPlusRecenteRefusee()
        {
            Assert.Equal("Problème de version du logiciel/True/", Executer(DansLeProgramme.BasePlusRecente));
        }

        [Fact]
        public void VersionDispo_QuestionSeulementPourUneVersionPlusRecente()
        {
            using (EPmsiInfoTests.ServeurEPmsi serveur = new EPmsiInfoTests.ServeurEPmsi("OK\r\n2016.4.0\r\n2016.5.0.0\r\n2016.6.0\r\n", "OK\r\n2016.4.0\r\n2016.5.0.0\r\n"))
            {
                // URL_EPMSI pointe sur le serveur de test ; la plateforme (dossier de dépôt) est le dossier de l'exe
                string config = Path.Combine(_programme._app, "Quatevia.Arcanh.exe.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("<appSettings>", "<appSettings><add key=\"URL_EPMSI\" value=\"" + serveur.Adresse + "\"/>"));
                File.WriteAllText(Path.Combine(_programme._app, "ePOP3.config"), "DropBox=" + _programme._app);

                // un autre domaine sur la même installation lit cette configuration ; calcsign y fait de l'exe l'entrée
                AppDomain domaine = AppDomain.CreateDomain("versions", null, new AppDomainSetup { ApplicationBase = _programme._app, ConfigurationFile = config });
                // domaine gardé jusqu'à la fin : libgdiplus, commun au processus, serait arrêté avec lui
                domaine.DoCallBack(DemarrageTests.DansLeProgramme.DossierDeLExe);
                DemarrageTests.Executer(() => domaine.ExecuteAssembly(Path.Combine(_programme._app, "Quatevia.Arcanh.exe"), new[] { "calcsign" }));
                DemarrageTests.Executer(() => domaine.DoCallBack(DansLeProgramme.VersionDispo));
                Assert.Equal("Nouvelle version disponible/", domaine.GetData("resultat"));
                Assert.Equal(2, serveur.Urls.Count);
            }
        }

        /// <summary>Exécuté dans le domaine du programme ; le résultat revient par SetData.</summary>
        static class DansLeProgramme
        {
            /// <summary>
            /// Répond aux boîtes modales du fil : note le titre de la dernière ouverte (et si elle vient d'un autre fil), remplit ses zones de texte, puis
            /// clique le bouton de la réponse (à défaut celui d'acceptation, ou le seul), après le tic pour ne pas l'imbriquer
            /// </summary>
            static List<string> Repondre(DialogResult reponse, string texte = null)
            {
                List<string> titres = new List<string>();
                Form traitee = null;
                Timer minuteur = new Timer { Interval = 100 };
                minuteur.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(o => o.Modal && o.Visible);
                    if (f == null || f == traitee) return;
                    traitee = f;
                    titres.Add(f.Text + (f.InvokeRequired ? " (autre fil)" : ""));
                    foreach (TextBox tb in f.Controls.OfType<TextBox>()) tb.Text = texte;
                    Button b = f.Controls.OfType<Button>().FirstOrDefault(o => o.DialogResult == reponse) ?? (Button)f.AcceptButton ?? f.Controls.OfType<Button>().First();
                    f.BeginInvoke(new Action(b.PerformClick));
                };
                minuteur.Start();
                return titres;
            }

            static frmPrincipale Ouvrir(PatcheurBaseSrv patcheur)
            {
                return new frmPrincipale("<Menus><Menu nom=\"LGG\" control=\"Quatevia.ArcanhBase.IHM.ucLGG\"/></Menus>", null, patcheur);
            }

            static void Resultat(params object[] valeurs)
            {
                AppDomain.CurrentDomain.SetData("resultat", string.Join("/", valeurs));
            }

            public static void ChangerDeDossier()
            {
                ParamSrv param = new ParamSrv();
                param.Enregistrer_AfficherAccueil("N");
                string ancien = Etat.CheminArcanh, nouveau = Path.GetFullPath(ancien + "autre");
                Directory.CreateDirectory(nouveau);
                frmPrincipale f = Ouvrir(new PatcheurENCSrv());
                f.Show();
                List<string> titres = Repondre(DialogResult.Yes, nouveau);
                f.miParametrage_Click(null, EventArgs.Empty);
                string nouvelle = File.Exists(Path.Combine(nouveau, "BD", "ArcanhBD.sq3")) + " " + param.Obtenir_AfficherAccueil() + " " + param.ObtenirVersionLogiciel();
                f.Close();
                // au démarrage suivant, la base est cherchée dans le dossier choisi
                Etat.InitialiserApplication(Etat.EnumTypeLogicel.ENC, Etat.Annee);
                nouvelle += " " + File.Exists(Etat.NomBDDPrincipale);

                Etat.CheminArcanh = ancien;
                Etat.BaseArcanh = null;
                Resultat(string.Join("|", titres), nouvelle, param.Obtenir_AfficherAccueil());
            }

            public static void Conflit()
            {
                new ParamSrv().EnregistrerUtilEnCours("AUTRE\\collegue");
                List<string> titres = Repondre((DialogResult)AppDomain.CurrentDomain.GetData("reponse"));
                frmPrincipale f = Ouvrir(null);
                Resultat(string.Join("|", titres), new ParamSrv().ObtenirUtilEnCours(), f.IsDisposed, Etat.ConflitUtilisateur);
            }

            public static void BasePlusRecente()
            {
                new ParamSrv().EnregistrerVersionLogiciel("2099.1.0.0");
                List<string> titres = Repondre(DialogResult.OK);
                frmPrincipale f = Ouvrir(null);
                Resultat(string.Join("|", titres), f.IsDisposed, new ParamSrv().ObtenirUtilEnCours());
            }

            /// <summary>Deux démarrages : la question est attendue au plus 5 s sur le fil de la fenêtre</summary>
            public static void VersionDispo()
            {
                new ParamSrv().Enregistrer_AfficherAccueil("N");
                List<string> titres = Repondre(DialogResult.Cancel);
                string[] questions = new string[2];
                for (int i = 0; i < 2; i++)
                {
                    frmPrincipale f = Ouvrir(null);
                    f.Show();
                    for (Stopwatch sw = Stopwatch.StartNew(); titres.Count == i && sw.ElapsedMilliseconds < 5000; Application.DoEvents()) { }
                    questions[i] = titres.Count > i ? titres[i] : "";
                    f.Close();
                }
                Resultat(questions);
            }
        }
    }
}
