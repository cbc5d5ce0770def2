/*
 * Drives the base-part screens in WinForms against a temporary database that belongs to each test
 * instance and is disposed with it. Tests write list data with _base.Ecrire and set
 * Etat.Etablissement. They then open a screen, either the main window directly or a control inside
 * an EcranHote, act on its controls, and check what the services read back afterwards. The main
 * window reads the version from the entry assembly, so its test first gives the domain one through
 * DonnerExecutableEntree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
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
    /// Ecrans de la partie de base (sous Xvfb) : fenêtre principale, listes de SA, sections standard.
    /// </summary>
    public sealed class EcransBaseTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own base, released by
        /// Dispose.
        /// </summary>
        private readonly BaseTemporaire _base = new BaseTemporaire();

        public void Dispose()
        {
            _base.Dispose();
        }

        /// <summary>
        /// Le domaine des tests n'a pas d'exécutable d'entrée, dont la fenêtre principale lit la version :
        /// un exécutable vide, exécuté une fois dans le domaine, en tient lieu
        /// </summary>
        internal static void DonnerExecutableEntree(string dossier)
        {
            // With an entry assembly already set there is nothing to do, so repeated calls cost
            // nothing.
            if (Assembly.GetEntryAssembly() != null) return;
            // The assembly is saved into dossier and then run from dossier + "EntreeTests.exe", so
            // dossier must end with a directory separator.
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("EntreeTests"), AssemblyBuilderAccess.Save, dossier);
            TypeBuilder tb = ab.DefineDynamicModule("EntreeTests", "EntreeTests.exe").DefineType("Programme");
            MethodBuilder main = tb.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            main.GetILGenerator().Emit(OpCodes.Ret);
            tb.CreateType();
            ab.SetEntryPoint(main);
            ab.Save("EntreeTests.exe");
            // Running the empty Main through ExecuteAssembly makes it the domain's entry assembly
            // for later GetEntryAssembly calls.
            AppDomain.CurrentDomain.ExecuteAssembly(dossier + "EntreeTests.exe");
        }

        [Fact]
        public void Principale_EcranAccessibleSeulementAvecEtablissementCourant()
        {
            DonnerExecutableEntree(_base.Dossier);
            _base.Ecrire("LISTE_LM", "931;Blanchisserie;;;1;1;;");
            new ParamSrv().Enregistrer_AfficherAccueil("NON");
            string menu = "<Menus><Menu nom=\"Sections\" control=\"\"><Item nom=\"LGG\" control=\"Quatevia.ArcanhBase.IHM.ucLGG\"/>"
                + "<Item nom=\"Logistique médicale\" control=\"Quatevia.ArcanhBase.IHM.ucLogistMedicale\"/></Menu></Menus>";

            using (frmPrincipale frm = new frmPrincipale(menu, null, null))
            {
                frm.Show();
                // Without a current establishment, the first screen shown is a ucMessage carrying
                // this refusal.
                Assert.Equal("Impossible d'accéder à cette rubrique, vous devez sélectionner un établissement courant", Assert.IsType<ucMessage>(frm.CadreCourant).Controls[0].Text);

                Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
                TreeView arbre = EcranHote.Champ<TreeView>(frm, "trvMenu");
                // Once an establishment is set, selecting the second item of the first menu opens
                // the list screen, titled with the item name.
                arbre.SelectedNode = arbre.Nodes[0].Nodes[1];
                Assert.Equal("Logistique médicale", Assert.IsType<ucSAListCheckBox>(frm.CadreCourant).Text);
                frm.Close();
            }
        }

        [Fact]
        public void ListeSA_EnregistreLesLignesCochees()
        {
            // plus de 16 lignes : la liste garde l'ordre du fichier (Mono retrierait à chaque ajout si le tri était posé)
            string[] codes = Enumerable.Range(10, 20).Select(i => "93" + (30 - i)).ToArray();
            // Codes run from "9320" down to "931" (i = 10 gives "9320", i = 29 gives "931"),
            // twenty in all, so file order differs from sorted order.
            _base.Ecrire("LISTE_LM", codes.Select(c => c + ";Libellé " + c + ";;;1;1;;").ToArray());
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };

            using (EcranHote ecran = new EcranHote())
            {
                ucSAListCheckBox uc = ecran.Ouvrir(new ucSAListCheckBox(SABAseSrv.TypeTableSAListe.LM, "Logistique médicale"));
                Assert.Equal(codes, uc.ListeViewSA.Items.Cast<ListViewItem>().Select(i => i.Text));
                // Checking "932" marks a pending change in Etat.ModifEnCours.
                uc.ListeViewSA.Items.Cast<ListViewItem>().Single(i => i.Text == "932").Checked = true;
                Assert.True(Etat.ModifEnCours);
                uc.EnregistrerSaisie();
            }

            // Only the checked line is saved, and saving clears ModifEnCours.
            Assert.Equal("932", Assert.Single(new SABAseSrv(SABAseSrv.TypeTableSAListe.LM).ObtenirLesSA()).RacineSA);
            Assert.False(Etat.ModifEnCours);
        }

        [Fact]
        public void SectionStd_AjouteeEtEnregistree()
        {
            _base.Ecrire("liste_SAC_SSR", "93411;SSR adultes;;;1;1;;", "93412;SSR enfants;;;1;1;;");
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
            SAC_SSRSrv srv = new SAC_SSRSrv();
            // The existing section has racine 93411 and suffix "1".
            srv.Enregistrer(new SABase { RacineSA = "93411", SuffixeSaisi = "1", LibelleSaisi = "Adultes", IdEtab = 1 });

            using (EcranHote ecran = new EcranHote())
            {
                ucSA_Std uc = ecran.Ouvrir(new ucSA_Std(srv));
                // Ajouter starts a new entry; code "12" and a label are typed into the edit boxes
                // before saving.
                Assert.True(uc.Ajouter());
                EcranHote.Champ<TextBox>(uc, "edCodeSA").Text = "12";
                EcranHote.Champ<TextBox>(uc, "edLibelleSaisi").Text = "Enfants";
                Assert.True(uc.EnregistrerSaisie());
            }

            // Sorted codes: the stored section reads "934111" (racine plus suffix) and the entered
            // one "93412".
            Assert.Equal(new[] { "934111", "93412" }, srv.ObtenirLesSAStd(1).Select(sa => sa.CodeSASaisi).OrderBy(c => c));
        }
    }
}
