/*
 * Drives the SA checkbox-list screens inside an EcranHote window, over a BaseTemporaire database
 * that is created per test instance. The constructor points Etat at the shipped resources folder
 * and installs an SSR establishment as the current one. Dispose closes the screen host and then
 * the base. The tests cover ticks that are validated and read back on reopening, cancelling under
 * RTC, an import rejected because of an unknown code, and the printed HTML. A last test runs the
 * menu in a separate program domain to check that the SSR screen is refused once the establishment
 * is no longer sanitary SSR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Quatevia.Arcanh;
using Quatevia.Arcanh.Domaine;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.IHM;
using Quatevia.ArcanhBase.Service;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Ecrans des listes de SA à cocher (sous Xvfb), sur les listes de libellés livrées dans resources\ ; les boîtes
    /// modales sont répondues par un minuteur : nom du fichier et Ouvrir dans le choix de fichier, Oui ailleurs.
    /// </summary>
    public sealed class ListesSATests : IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();
        private readonly EcranHote _ecran = new EcranHote();

        public ListesSATests()
        {
            // Etat is static state shared by every screen and service. The path ends with a
            // separator so it can serve directly as a prefix for resource file names.
            Etat.CheminRessources = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources") + Path.DirectorySeparatorChar;
            // SanitaireSSR and EncSSR are both true, so the SSR specific-activities screen applies
            // to this establishment.
            Etat.Etablissement = new EtablissementENC { Id = 1, Finess = "010000001", SanitaireSSR = true, EncSSR = true };
        }

        public void Dispose()
        {
            // The screen host is disposed before the temporary base, so the screens are closed
            // before their database goes away.
            _ecran.Dispose();
            _base.Dispose();
        }

        private static IEnumerable<string> Coches(ucSAListCheckBox uc)
        {
            // Yields the Text of each ticked item, in the order of the ListView's CheckedItems
            // collection.
            return uc.ListeViewSA.CheckedItems.Cast<ListViewItem>().Select(i => i.Text);
        }

        [Fact]
        public void ActivitesSSR_CochesValideesRetrouveesEnTeteALaReouverture()
        {
            ucActivitesSpecifiques_SSR uc = _ecran.Ouvrir(new ucActivitesSpecifiques_SSR());
            // Ticks exactly two codes and unticks every other item, so the saved set is known
            // exactly.
            foreach (ListViewItem i in uc.ListeViewSA.Items) i.Checked = i.Text == "936612" || i.Text == "HORSMCO";
            EcranHote.Cliquer(uc, "btValider");

            // A new control rereads the saved state. The ticked codes come first, in list order,
            // and are followed by the first unticked code, 936611.
            uc = _ecran.Ouvrir(new ucActivitesSpecifiques_SSR());
            Assert.Equal(new[] { "936612", "HORSMCO", "936611" }, uc.ListeViewSA.Items.Cast<ListViewItem>().Take(3).Select(i => i.Text));
            Assert.Equal(new[] { "936612", "HORSMCO" }, Coches(uc));
        }

        [Fact]
        public void ActivitesSSR_EtablissementRTC_AnnulerRechargeSansErreurEnGardantLaColonneRTC()
        {
            // The software type is global. It is put back to ENC right after the click, before any
            // assertion can stop the test.
            Etat.TypeLogicel = Etat.EnumTypeLogicel.RTC;
            ucActivitesSpecifiques_SSR uc = _ecran.Ouvrir(new ucActivitesSpecifiques_SSR());
            EcranHote.Cliquer(uc, "btAnnuler");
            Etat.TypeLogicel = Etat.EnumTypeLogicel.ENC;

            // No title was recorded, so cancelling reloaded the list without raising a message
            // box.
            Assert.Empty(_ecran.Titres);
            Assert.Equal(new[] { "Code", "Libellé", "Imputation dans RTC" }, uc.ListeViewSA.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            Assert.Equal(250, uc.ListeViewSA.Columns[2].Width);
        }

        [Fact]
        public void Import_CodeInconnuDansLeRapportEtRienDEnregistre()
        {
            // The host types this path into the file dialog, so it must be set before the import
            // button is clicked.
            _ecran.Fichier = _base.Dossier + "import.txt";
            _base.Ecrire("import.txt", "936611", "", "INCONNU");
            ucActivitesSpecifiques_SSR uc = _ecran.Ouvrir(new ucActivitesSpecifiques_SSR());
            EcranHote.Cliquer(uc, "btImporter");

            string rapport = File.ReadAllText(Etat.CheminEtablissement + "/ErreurImportActSpecSSR.html");
            Assert.Contains("<td>CG003</td>", rapport);
            Assert.Contains("<td>INCONNU</td>", rapport);
            Assert.Contains("<td>3</td>", rapport);
            // One bad line rejects the whole import: nothing is ticked, the table is empty, and
            // exactly one CG003 row is added to ERREUR.
            Assert.Empty(Coches(uc));
            Assert.Empty(new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR).ObtenirLesSA());
            Assert.Equal(1, Etat.BaseArcanh.SelectionCount("SELECT COUNT(*) FROM ERREUR WHERE CodeControle = 'CG003'"));
        }

        /// <summary>
        /// Hors de l'exe, la feuille IHM\SA.xslt se cherche sous le dossier de l'hôte des tests : le rapport ouvert par
        /// Imprimer est refait avec la feuille livrée
        /// </summary>
        [Fact]
        public void Impression_LesCodesEnregistresDansLeHtml()
        {
            ucSAListCheckBox uc = _ecran.Ouvrir(new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.LM, "Logistique médicale"));
            // Every item except 93712 is ticked and then validated.
            foreach (ListViewItem i in uc.ListeViewSA.Items) i.Checked = i.Text != "93712";
            EcranHote.Cliquer(uc, "btValider");
            // The first item is unticked without validating. The print is expected to list the
            // saved codes, not this pending change.
            uc.ListeViewSA.Items[0].Checked = false;
            EcranHote.Cliquer(uc, "btnImprimer");

            // Printing leaves exactly one report window open; Single fails if there are none or
            // several.
            frmReportView imprime = Application.OpenForms.OfType<frmReportView>().Single();
            Assert.EndsWith(@"\IHM\SA.xslt", imprime.NomfichierXsltPerso);
            // A second report is built with every property copied from the printed one, except
            // that the stylesheet path points to the copy next to the test binaries.
            new frmReportView { ModuleRapport = imprime.ModuleRapport, DataSetXml = imprime.DataSetXml, RepertoireTravail = imprime.RepertoireTravail, Nomfichierhtml = imprime.Nomfichierhtml,
                NomDataTable = imprime.NomDataTable, TitreFenetre = imprime.TitreFenetre, NomfichierXsltPerso = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IHM", "SA.xslt") }.Show();

            string html = File.ReadAllText(Etat.CheminEtablissement + "/RapportSA.html");
            Assert.Contains("Rapport Logistique médicale", html);
            // Of the four candidate codes, only those that appear as a table cell are kept, so
            // 93712 must be absent and the other three present in this order.
            Assert.Equal(new[] { "93711", "93713", "93714" }, new[] { "93711", "93712", "93713", "93714" }.Where(c => html.Contains("<td>" + c + "</td>")));
        }

        [Fact]
        public void Menu_ActivitesSSRSeulementPourUnEtablissementSanitaireSSR()
        {
            // DemarrageTests provides a separate application domain. The callback cannot return a
            // value, so the result comes back through GetData.
            using (DemarrageTests programme = new DemarrageTests())
            {
                DemarrageTests.Executer(() => programme._domaine.DoCallBack(DansLeProgramme.ActivitesSSR));
                // The expected value is the screen type's full name, a pipe, and the text of the
                // first control of the current frame once access is refused.
                Assert.Equal("Quatevia.Arcanh.ucActivitesSpecifiques_SSR|Impossible d'accéder à cette rubrique, votre établissement n'est pas concerné", programme._domaine.GetData("resultat"));
            }
        }

        /// <summary>Exécuté dans le domaine du programme ; le résultat revient par SetData.</summary>
        private static class DansLeProgramme
        {
            public static void ActivitesSSR()
            {
                // Home page display is turned off with "N" before the main form is built.
                string menu = DemarrageTests.DansLeProgramme.Menu();
                new ParamSrv().Enregistrer_AfficherAccueil("N");
                EtablissementENC etab = new EtablissementENC { Id = 1, Finess = "010000001", SanitaireSSR = true };
                Etat.Etablissement = etab;
                using (frmPrincipale f = new frmPrincipale(menu, null, null))
                {
                    f.Show();
                    TreeView arbre = EcranHote.Champ<TreeView>(f, "trvMenu");
                    // Searches only the second-level nodes. Single requires exactly one node whose
                    // trimmed text matches.
                    TreeNode ssr = arbre.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Single(n => n.Text.Trim() == "Activités spécifiques SSR");
                    arbre.SelectedNode = ssr;
                    // The screen name is recorded while the establishment is still sanitary SSR.
                    string ecran = f.CadreCourant.GetType().FullName;

                    // etab is the same object as Etat.Etablissement, so this change is seen by the
                    // next menu check.
                    etab.SanitaireSSR = false;
                    // Selecting the previous node and then the SSR node again makes the selection
                    // really change, so the screen check runs a second time.
                    arbre.SelectedNode = ssr.PrevNode;
                    arbre.SelectedNode = ssr;
                    // Only a string crosses the domain boundary: the screen name and the refusal
                    // text, joined by a pipe.
                    AppDomain.CurrentDomain.SetData("resultat", ecran + "|" + f.CadreCourant.Controls[0].Text);
                    f.Close();
                }
            }
        }
    }
}
