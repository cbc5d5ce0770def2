/*
 * Exercises the standard-section screen ucSA_Std on SAC SSR, and through the main menu on SAMT
 * plateaux SSR and SAC PSY, over a temporary base. The constructor writes a two-code SAC SSR list,
 * and Ouvrir hosts a new ucSAC_SSR in the EcranHote. The tests enter a code and check the official
 * label it pulls in, add and cancel rows, delete, refuse a bad suffix, import a file with an
 * unknown code, and print the list through frmReportView. The menu test runs in the program's own
 * domain with the shipped lists. Each node is opened twice: the first pass saves a section and the
 * second reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        private readonly EcranHote _ecran = new EcranHote();

        public SectionsStdTests()
        {
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
            // Only codes 93421 and 93422 are official here; 93499, used below, is not.
            _base.Ecrire("liste_SAC_SSR", "93421;SSR adultes;;;1;1;;", "93422;SSR enfants;;;1;1;;");
        }

        public void Dispose()
        {
            _ecran.Dispose();
            _base.Dispose();
        }

        private ucSAC_SSR Ouvrir()
        {
            return _ecran.Ouvrir(new ucSAC_SSR());
        }

        [Fact]
        public void SAC_SSR_CodeSaisiValideRelueAnnuleeEtSupprimee()
        {
            ucSAC_SSR uc = Ouvrir();
            TextBox code = EcranHote.Champ<TextBox>(uc, "edCodeSA");
            code.Focus();
            // "22" stands for 93422. Moving focus to the suffix box makes the screen fill the
            // entered label from the official one.
            code.Text = "22";
            EcranHote.Champ<TextBox>(uc, "edSuffixe").Focus();
            Assert.Equal("SSR enfants", EcranHote.Champ<TextBox>(uc, "edLibelleSaisi").Text);
            // Saving with an empty suffix stores the code as 93422, as checked below.
            EcranHote.Cliquer(uc, "btValider");

            uc = Ouvrir();
            DataGridView grille = EcranHote.Champ<DataGridView>(uc, "grSAC");
            Assert.Equal("SSR enfants", EcranHote.Champ<TextBox>(uc, "edLibelleOfficiel").Text);
            // Ajouter adds a blank row to the grid; cancelling removes it and leaves the saved row
            // untouched.
            EcranHote.Cliquer(uc, "btAjouter");
            Assert.Equal(2, grille.Rows.Count);
            EcranHote.Cliquer(uc, "btAnnuler");
            Assert.Equal(1, grille.Rows.Count);
            Assert.Equal("93422", Assert.Single(new SAC_SSRSrv().ObtenirLesSAStd(1)).CodeSASaisi);

            // The question asked by the delete is answered by the host, and its title is the only
            // one recorded in this test.
            EcranHote.Cliquer(uc, "btSupprimer");
            Assert.Empty(new SAC_SSRSrv().ObtenirLesSAStd(1));
            Assert.Equal(new[] { "Sections d'hospitalisations SSR" }, _ecran.Titres);
        }

        [Fact]
        public void SAC_SSR_SectionDontLeCodeNEstPlusDansLaListeOfficielleAffichee()
        {
            new SAC_SSRSrv().Enregistrer(new SABase { Id = -1, IdEtab = 1, RacineSA = "93421", SuffixeSaisi = "", LibelleSaisi = "Adultes" });
            new SAC_SSRSrv().Enregistrer(new SABase { Id = -1, IdEtab = 1, RacineSA = "93499", SuffixeSaisi = "", LibelleSaisi = "Ancienne section" });
            // écran non affiché : affiché, une erreur d'affichage de la section reviendrait à chaque fermeture de son message
            ucSAC_SSR uc = new ucSAC_SSR();
            DataGridView grille = EcranHote.Champ<DataGridView>(uc, "grSAC");
            // Row 1 is the section whose code, 93499, is not in the list. It shows "99" and an
            // empty official label.
            grille.CurrentCell = grille.Rows[1].Cells[0];

            Assert.Empty(_ecran.Titres);
            Assert.Equal(new[] { "99", "Ancienne section", "" }, new[] { "edCodeSA", "edLibelleSaisi", "edLibelleOfficiel" }.Select(c => EcranHote.Champ<TextBox>(uc, c).Text));
        }

        [Fact]
        public void SAC_SSR_SuffixeNonEntierRefuse()
        {
            ucSAC_SSR uc = Ouvrir();
            EcranHote.Champ<TextBox>(uc, "edCodeSA").Text = "21";
            // "1a" is not an integer, so saving is refused with the message checked below.
            EcranHote.Champ<TextBox>(uc, "edSuffixe").Text = "1a";
            EcranHote.Champ<TextBox>(uc, "edLibelleSaisi").Text = "SSR adultes";

            Assert.False(uc.EnregistrerSaisie());
            // The suffix rule: an integer of at most 6 characters.
            Assert.Equal("Suffixe SA invalide : entier attendu, 6 caractères maxi.", new SAC_SSRSrv().ControlerSuffixeErreur("1a"));
            Assert.Empty(new SAC_SSRSrv().ObtenirLesSAStd(1));
        }

        [Fact]
        public void SAC_SSR_ImportAvecLigneEnErreurAuRapport()
        {
            _ecran.Fichier = _base.Dossier + "import.txt";
            _base.Ecrire("import.txt", "93421;1;SSR adultes", "93499;1;Inconnue");
            // The question raised during the import is answered No instead of the host's default
            // answer.
            _ecran.Reponse = DialogResult.No;
            ucSAC_SSR uc = Ouvrir();

            EcranHote.Cliquer(uc, "btImporter");

            // The first recorded title is left out; the next three follow the import in this
            // order.
            Assert.Equal(new[] { "Import", "Information", "Résultat de l'import" }, _ecran.Titres.Skip(1));
            // The rejected line appears in the import error report, and the valid line is not
            // saved either.
            Assert.Contains("93499;1;Inconnue", File.ReadAllText(Etat.CheminEtablissement + "\\ErreurImportSA.html"));
            Assert.Empty(new SAC_SSRSrv().ObtenirLesSAStd(1));
        }

        [Fact]
        public void SAC_SSR_ImpressionDeLaListe()
        {
            // The ampersand in the label checks that the HTML output escapes it as &amp;.
            new SAC_SSRSrv().Enregistrer(new SABase { Id = -1, IdEtab = 1, RacineSA = "93421", SuffixeSaisi = "2", LibelleSaisi = "Adultes & rééducation" });
            ucSAC_SSR uc = Ouvrir();

            EcranHote.Cliquer(uc, "btnImprimer");

            // Application.StartupPath est ici le dossier de l'hôte des tests : le rapport demandé est refait avec la feuille livrée
            frmReportView demande = _ecran.Vues.OfType<frmReportView>().Single();
            // The report windows opened by the print are kept in Vues; this one carries the
            // stylesheet path computed by the screen.
            Assert.EndsWith("\\IHM\\SAC_STD.xslt", demande.NomfichierXsltPerso);
            using (frmReportView rapport = new frmReportView { ModuleRapport = demande.ModuleRapport, RepertoireTravail = demande.RepertoireTravail, Nomfichierhtml = demande.Nomfichierhtml,
                NomDataTable = demande.NomDataTable, DataSetXml = demande.DataSetXml, TitreFenetre = demande.TitreFenetre, NomfichierXsltPerso = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IHM", "SAC_STD.xslt") })
                rapport.ShowDialog();
            string html = File.ReadAllText(Etat.CheminEtablissement + "\\SAC_SSR.html");
            Assert.Contains("<td>93421</td>", html);
            Assert.Contains("<td>2</td>", html);
            Assert.Contains("<h2>Liste des Sections d'hospitalisations SSR</h2>", html);
            // The label comes out escaped.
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
                string menu = DemarrageTests.DansLeProgramme.Menu();
                new ParamSrv().Enregistrer_AfficherAccueil("N");
                EtablissementSrv etabSrv = new EtablissementSrv();
                // The establishment is saved first, and its Id is then taken from the last
                // sequence.
                EtablissementENC etab = new EtablissementENC { Finess = "010000001", RaisonSociale = "CH", EncSSR = true, SanitaireSSR = true, SanitairePSY = true };
                etabSrv.Enregistrer(etab);
                etab.Id = etabSrv.DerniereSequence();
                Etat.Etablissement = etab;
                List<string> resultat = new List<string>();
                using (frmPrincipale f = new frmPrincipale(menu, null, null))
                {
                    f.Show();
                    TreeView arbre = EcranHote.Champ<TreeView>(f, "trvMenu");
                    // chaque noeud ouvert deux fois : une section saisie puis enregistrée, puis relue
                    foreach (string noeud in new[] { "SAMT plateaux techniques SSR", "SAC PSY", "SAMT plateaux techniques SSR", "SAC PSY" })
                    {
                        // Each name must match exactly one second-level menu node.
                        arbre.SelectedNode = arbre.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text.Trim() == noeud);
                        ucSA_Std uc = (ucSA_Std)f.CadreCourant;
                        DataGridView grille = EcranHote.Champ<DataGridView>(uc, "grSAC");
                        // A non-empty first cell means a section was saved on an earlier pass. In
                        // that case the screen name, its title and the codes are recorded instead
                        // of entering a new one.
                        if (grille.Rows[0].Cells[0].Value.ToString() != "")
                        {
                            resultat.Add(uc.GetType().Name + " " + uc.Text + " " + string.Join(",", grille.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value)));
                            continue;
                        }
                        // Code "1" plus the list's prefix gives 932711 for plateaux and 93441 for
                        // PSY, the values in the expected result.
                        EcranHote.Champ<TextBox>(uc, "edCodeSA").Text = "1";
                        EcranHote.Champ<TextBox>(uc, "edLibelleSaisi").Text = noeud;
                        uc.EnregistrerSaisie();
                    }
                    f.Close();
                }
                // The two records, one per screen, are joined with "/" and sent back to the test
                // domain.
                AppDomain.CurrentDomain.SetData("resultat", string.Join("/", resultat));
            }
        }
    }
}
