using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Quatevia.Arcanh;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Ecrans des sections standard (ucSA_Std, sous Xvfb) : SAC SSR, SAMT plateaux techniques SSR, SAC PSY. Les fenêtres
    /// modales sont répondues dès leur ouverture (fichier à ouvrir, réponse aux questions) et leurs titres relevés.
    /// </summary>
    public sealed class SectionsStdTests : IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();
        private readonly string _ressources = Etat.CheminRessources;
        private readonly Form _hote = new Form();
        private readonly Timer _repondeur = new Timer { Interval = 50 };
        private readonly List<string> _fenetres = new List<string>();
        private readonly Dictionary<Form, int> _vues = new Dictionary<Form, int>();
        private readonly List<frmReportView> _rapports = new List<frmReportView>();
        private DialogResult _reponse = DialogResult.Yes;
        private string _fichier;

        public SectionsStdTests()
        {
            Etat.CheminRessources = _base.Dossier;
            Etat.TypeLogicel = Etat.EnumTypeLogicel.ENC;
            Etat.ModifEnCours = false;
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
            File.WriteAllLines(_base.Dossier + "liste_SAC_SSR.TXT", new[] { "93421;SSR adultes;;;1;1;;", "93422;SSR enfants;;;1;1;;" }, Encoding.GetEncoding(1252));
            // à chaque tic, la fenêtre du dessus : titre relevé une fois, fichier donné, réponse cliquée ; fermée si elle reste
            _repondeur.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(o => o != _hote && o.Visible);
                if (f == null) return;
                int tics;
                _vues.TryGetValue(f, out tics);
                _vues[f] = ++tics;
                if (tics == 1)
                {
                    _fenetres.Add(f.Text);
                    if (f is frmReportView) _rapports.Add((frmReportView)f);
                }
                List<Control> controles = Tous(f).ToList();
                ComboBox nomFichier = controles.OfType<ComboBox>().FirstOrDefault(o => o.DropDownStyle == ComboBoxStyle.DropDown);
                if (nomFichier != null)
                    nomFichier.Text = _fichier;
                Button b = controles.OfType<Button>().FirstOrDefault(o => nomFichier != null ? o.Text == "Open" : o.DialogResult == _reponse)
                    ?? controles.OfType<Button>().FirstOrDefault();
                f.BeginInvoke(new Action(() => { if (b != null && tics < 40) b.PerformClick(); else f.Close(); }));
            };
            _repondeur.Start();
            _hote.Show();
        }

        public void Dispose()
        {
            _repondeur.Dispose();
            _hote.Dispose();
            Etat.ModifEnCours = false;
            Etat.CheminRessources = _ressources;
            _base.Dispose();
        }

        private static IEnumerable<Control> Tous(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control enfant in Tous(c))
                    yield return enfant;
            }
        }

        private ucSAC_SSR Ouvrir()
        {
            _hote.Controls.Clear();
            ucSAC_SSR uc = new ucSAC_SSR();
            _hote.Controls.Add(uc);
            return uc;
        }

        private static T Champ<T>(Control uc, string nom) where T : Control
        {
            return (T)uc.Controls.Find(nom, true)[0];
        }

        private static void Cliquer(Control uc, string bouton)
        {
            Champ<Button>(uc, bouton).PerformClick();
            Application.DoEvents();
        }

        [Fact]
        public void SAC_SSR_CodeSaisiValideRelueAnnuleeEtSupprimee()
        {
            ucSAC_SSR uc = Ouvrir();
            TextBox code = Champ<TextBox>(uc, "edCodeSA");
            code.Focus();
            code.Text = "22";
            Champ<TextBox>(uc, "edSuffixe").Focus();
            Assert.Equal("SSR enfants", Champ<TextBox>(uc, "edLibelleSaisi").Text);
            Cliquer(uc, "btValider");

            uc = Ouvrir();
            DataGridView grille = Champ<DataGridView>(uc, "grSAC");
            Assert.Equal("SSR enfants", Champ<TextBox>(uc, "edLibelleOfficiel").Text);
            Cliquer(uc, "btAjouter");
            Assert.Equal(2, grille.Rows.Count);
            Cliquer(uc, "btAnnuler");
            Assert.Equal(1, grille.Rows.Count);
            Assert.Equal("93422", Assert.Single(new SAC_SSRSrv().ObtenirLesSAStd(1)).CodeSASaisi);

            Cliquer(uc, "btSupprimer");
            Assert.Empty(new SAC_SSRSrv().ObtenirLesSAStd(1));
            Assert.Equal(new[] { "Sections d'hospitalisations SSR" }, _fenetres);
        }

        [Fact]
        public void SAC_SSR_SuffixeNonEntierRefuse()
        {
            ucSAC_SSR uc = Ouvrir();
            Champ<TextBox>(uc, "edCodeSA").Text = "21";
            Champ<TextBox>(uc, "edSuffixe").Text = "1a";
            Champ<TextBox>(uc, "edLibelleSaisi").Text = "SSR adultes";

            Assert.False(uc.EnregistrerSaisie());
            Assert.Equal("Suffixe SA invalide : entier attendu, 6 caractères maxi.", new SAC_SSRSrv().ControlerSuffixeErreur("1a"));
            Assert.Empty(new SAC_SSRSrv().ObtenirLesSAStd(1));
        }

        [Fact]
        public void SAC_SSR_ImportAvecLigneEnErreurAuRapport()
        {
            _fichier = _base.Dossier + "import.txt";
            File.WriteAllLines(_fichier, new[] { "93421;1;SSR adultes", "93499;1;Inconnue" });
            _reponse = DialogResult.No;
            ucSAC_SSR uc = Ouvrir();

            Cliquer(uc, "btImporter");

            Assert.Equal(new[] { "Import", "Information", "Résultat de l'import" }, _fenetres.Skip(1));
            Assert.Contains("93499;1;Inconnue", File.ReadAllText(Etat.CheminEtablissement + "\\ErreurImportSA.html"));
            Assert.Empty(new SAC_SSRSrv().ObtenirLesSAStd(1));
        }

        [Fact]
        public void SAC_SSR_ImpressionDeLaListe()
        {
            new SAC_SSRSrv().Enregistrer(new SABase { Id = -1, IdEtab = 1, RacineSA = "93421", SuffixeSaisi = "2", LibelleSaisi = "Adultes & rééducation" });
            ucSAC_SSR uc = Ouvrir();

            Cliquer(uc, "btnImprimer");

            // Application.StartupPath est ici le dossier de l'hôte des tests : le rapport demandé est refait avec la feuille livrée
            frmReportView demande = _rapports.Single();
            Assert.EndsWith("\\IHM\\SAC_STD.xslt", demande.NomfichierXsltPerso);
            using (frmReportView rapport = new frmReportView { ModuleRapport = demande.ModuleRapport, RepertoireTravail = demande.RepertoireTravail, Nomfichierhtml = demande.Nomfichierhtml,
                NomDataTable = demande.NomDataTable, DataSetXml = demande.DataSetXml, TitreFenetre = demande.TitreFenetre, NomfichierXsltPerso = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IHM", "SAC_STD.xslt") })
                rapport.ShowDialog();
            string html = File.ReadAllText(Etat.CheminEtablissement + "\\SAC_SSR.html");
            Assert.Contains("<td>93421</td>", html);
            Assert.Contains("<td>2</td>", html);
            Assert.Contains("<h2>Liste des Sections d'hospitalisations SSR</h2>", html);
            Assert.Contains("<td>Adultes &amp; rééducation</td>", html);
        }

        [Fact]
        public void SAMTPlateauxEtSAC_PSY_OuvertsDepuisLeMenuAvecUneSectionEnregistree()
        {
            using (DemarrageTests programme = new DemarrageTests())
            {
                DemarrageTests.Executer(() => programme._domaine.DoCallBack(DansLeProgramme.OuvrirLesNoeuds));
                Assert.Equal("ucSAMTPlateaux SAMT Plateaux techniques SSR 932711/ucSAC_PSY Sections d'hospitalisations PSY 93441", programme._domaine.GetData("resultat"));
            }
        }

        /// <summary>Exécuté dans le domaine du programme (listes officielles livrées) ; le résultat revient par SetData.</summary>
        static class DansLeProgramme
        {
            public static void OuvrirLesNoeuds()
            {
                Assembly exe = Assembly.GetEntryAssembly();
                string menu = (string)exe.GetType("Quatevia.Arcanh.Properties.Resources").GetProperty("MenuArcanhENC", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                new ParamSrv().Enregistrer_AfficherAccueil("N");
                EtablissementSrv etabSrv = new EtablissementSrv();
                EtablissementENC etab = new EtablissementENC { Finess = "010000001", RaisonSociale = "CH", EncSSR = true, SanitaireSSR = true, SanitairePSY = true };
                etabSrv.Enregistrer(etab);
                etab.Id = etabSrv.DerniereSequence();
                Etat.Etablissement = etab;
                List<string> resultat = new List<string>();
                using (frmPrincipale f = new frmPrincipale(menu, null, null))
                {
                    f.Show();
                    TreeView arbre = Champ<TreeView>(f, "trvMenu");
                    // chaque noeud ouvert deux fois : une section saisie puis enregistrée, puis relue
                    foreach (string noeud in new[] { "SAMT plateaux techniques SSR", "SAC PSY", "SAMT plateaux techniques SSR", "SAC PSY" })
                    {
                        arbre.SelectedNode = arbre.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text.Trim() == noeud);
                        ucSA_Std uc = (ucSA_Std)f.CadreCourant;
                        DataGridView grille = Champ<DataGridView>(uc, "grSAC");
                        if (grille.Rows[0].Cells[0].Value.ToString() != "")
                        {
                            resultat.Add(uc.GetType().Name + " " + uc.Text + " " + string.Join(",", grille.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value)));
                            continue;
                        }
                        Champ<TextBox>(uc, "edCodeSA").Text = "1";
                        Champ<TextBox>(uc, "edLibelleSaisi").Text = noeud;
                        uc.EnregistrerSaisie();
                    }
                    f.Close();
                }
                AppDomain.CurrentDomain.SetData("resultat", string.Join("/", resultat));
            }
        }
    }
}
