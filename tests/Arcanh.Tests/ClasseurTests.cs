/*
 * Exercises the ENC workbook service end to end against a throwaway database. Each test gets a
 * fresh BaseTemporaire, whose folder serves as both the data folder and the resources folder. The
 * constructor copies the shipped template workbook into that folder and writes the label lists.
 * NouvelEtablissement saves a current establishment with three sections. Each test then generates
 * the workbook and checks one path: typing in the window and saving, reopening, export, import
 * with its controls, clearing a sheet, refusal of text in numeric cells, or patching from an older
 * version.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Quatevia.Arcanh;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;
using SpreadsheetGear;
using SpreadsheetGear.Windows.Forms;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Classeur ENC sur le modèle livré (resources\) : génération, enregistrement en base, import, effacement, patchs.
    /// </summary>
    public sealed class ClasseurTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so Etat already points at the
        /// temporary folder when the template and lists are written below.
        /// </summary>
        private readonly BaseTemporaire _base = new BaseTemporaire();

        public ClasseurTests()
        {
            // The saved workbook is stamped from this value: reopening expects "Version
            // 2016.5.0.0" in Identification!O9, and it is also the version the patch test must
            // reach.
            Etat.VersionProduit = "2016.5.0.0";
            // The template is taken from the resources folder beside the test binaries and put in
            // the temporary folder, because BaseTemporaire made that folder Etat.CheminRessources
            // too.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources", Etat.NomFichierEtapesComptables), _base.Dossier + Etat.NomFichierEtapesComptables);
            // Each list line has the form code;label;;;1;1;; and the codes 93111, 93311 and 93411
            // match the sections NouvelEtablissement creates; every other list gets a single "Sans
            // objet" line.
            _base.Ecrire("liste_SAC_MCO", "93111;Médecine;;;1;1;;");
            _base.Ecrire("liste_SAMT", "93211;Blocs;ICR;ICR;1;1;;", "93311;Dialyse;Séance;Séance;1;1;;");
            _base.Ecrire("liste_SAC_SSR", "93411;SSR adultes;;;1;1;;");
            _base.SansObjet("liste_SAMT_PRR", "liste_SA_metRR", "Liste_SA_Intervenants", "LISTE_ActSpecMCO", "LISTE_ActSpecSSR", "LISTE_BudgetsAnnexes", "LISTE_ConsultSoinsExt", "LISTE_LM", "LISTE_ActSubs");
        }

        /// <summary>
        /// Closes the database, restores the previous resources path and deletes the folder through
        /// BaseTemporaire.
        /// </summary>
        public void Dispose()
        {
            _base.Dispose();
        }

        /// <summary>Etablissement MCO et SSR (établissement courant) et une section SAC MCO, SAC SSR, SAMT dialyse</summary>
        internal static EtablissementENC NouvelEtablissement()
        {
            EtablissementENC etab = new EtablissementENC { Finess = "010000001", RaisonSociale = "CH d'essai", StatutEtab = EtablissementENC.EnumStatutEtab.Public };
            // The chained assignment sets all four flags, making the establishment both MCO and
            // SSR.
            etab.SanitaireMCO = etab.SanitaireSSR = etab.EncMCO = etab.EncSSR = true;
            // Made current before anything is saved, because the workbook services later work on
            // Etat.Etablissement.
            Etat.Etablissement = etab;
            EtablissementSrv srv = new EtablissementSrv();
            srv.Enregistrer(etab);
            // The key is read back as the last sequence and used as IdEtab of the three sections
            // below.
            etab.Id = srv.DerniereSequence();
            // Sheet 1-DA later shows these sections in row 3 as root plus suffix: 93111 with "01"
            // gives 9311101, 93411 with "1" gives 934111, and the SAMT 93311 without a suffix
            // stays 93311.
            new SAC_MCOSrv().Enregistrer(new SAC_MCO { IdEtab = etab.Id, RacineSA = "93111", SuffixeSaisi = "01", LibelleSaisi = "Médecine" });
            new SAC_SSRSrv().Enregistrer(new SAC_SSR { IdEtab = etab.Id, RacineSA = "93411", SuffixeSaisi = "1", LibelleSaisi = "SSR" });
            new SAMT_Srv().Enregistrer(new SAMT { IdEtab = etab.Id, RacineSA = "93311", LibelleSaisi = "Dialyse", TypeSAMT = SAMT.EnumTypeSAMT.Ambulatoire, ModeSAMT = SAMT.EnumModeSAMT.Interne, NatureUO = "Séance" });
            return etab;
        }

        private static IWorksheet Feuille(IWorkbook classeur, string nom) { return (IWorksheet)classeur.Sheets[nom]; }

        /// <summary>Texte tapé dans une cellule de la grille de la fenêtre du classeur, validé ou non</summary>
        private static void Taper(DataGridView grille, int ligne, int colonne, string texte, bool valider)
        {
            // Grid row and column indexes are the zero-based Cells indexes of the active sheet,
            // since WorkbookView.Cellule passes them straight through; row 6, column 8 is I7.
            grille.CurrentCell = grille[colonne, ligne];
            // false opens the editor without selecting its text.
            grille.BeginEdit(false);
            grille.EditingControl.Text = texte;
            // EndEdit sends the text through CellValuePushed to the cell's Formula setter; without
            // it the entry stays pending in the editor.
            if (valider) grille.EndEdit();
            // Lets queued work run, such as the warning box that WorkbookView posts with
            // BeginInvoke when an entry is refused.
            Application.DoEvents();
        }

        [Fact]
        public void Classeur_GenereEnregistreEtRouvert()
        {
            NouvelEtablissement();
            ClasseurENCSrv srv = new ClasseurENCSrv();
            IWorkbook classeur = srv.GenererClasseur(null);

            IWorksheet da = Feuille(classeur, "1-DA");
            // Columns 8 to 67 of row 3 of 1-DA hold the section codes; empty headers are dropped.
            string[] codes = Enumerable.Range(8, 60).Select(c => da.Cells[3, c].Text).Where(t => t != "").ToArray();
            Assert.Contains("9311101", codes);
            Assert.Contains("934111", codes);
            Assert.Contains("93311", codes);
            Assert.Equal("010000001", Feuille(classeur, "Identification").Cells["O7"].Text);

            // dans la fenêtre du classeur : une formule invalide est refusée, une valeur tapée et non validée est enregistrée
            using (EcranHote ecran = new EcranHote())
            {
                // Selected first so the view opens on 2-PCE as its active sheet.
                Feuille(classeur, "2-PCE").Select();
                frmClasseur frm = new frmClasseur(classeur, srv);
                frm.Show();
                // The grid is the only DataGridView inside the only WorkbookView of the form.
                DataGridView grille = frm.Controls.OfType<WorkbookView>().Single().Controls.OfType<DataGridView>().Single();
                // The unfinished formula makes the Formula setter throw ArgumentException, so I7
                // stays empty and a box titled "Saisie" is shown.
                Taper(grille, 6, 8, "=SUM(I6:", true);
                Assert.Null(Feuille(classeur, "2-PCE").Cells[6, 8].Value);
                // Typed with a decimal comma and left pending: the save button is expected to end
                // the entry, since I6 reads back as 12.5.
                Taper(grille, 5, 8, "12,5", false);
                // Finds the toolbar button by its text, access-key ampersand included.
                frm.Controls.OfType<ToolStrip>().Single().Items.Cast<ToolStripItem>().Single(b => b.Text == "&Enregistrer").PerformClick();
                Taper(grille, 7, 8, "7", false);
                // The answer is set before Close so the question titled "Fermeture du classeur"
                // gets No; Titres holds every box title in the order shown.
                ecran.Reponse = DialogResult.No;
                frm.Close();
                Assert.Equal(new[] { "Saisie", "Enregistrement du classeur", "Fermeture du classeur" }, ecran.Titres);
            }
            // un deuxième enregistrement du même classeur ouvert (sans sauvegarde : elle irait dans le même dossier horodaté)
            Feuille(classeur, "2-PCE").Cells[6, 8].Value = 3;
            // Returns true when the second save of the same open workbook succeeds.
            Assert.True(srv.EnregistrerClasseur(false));

            // A new service reads back the stored workbook of the current establishment.
            IWorkbook relu = new ClasseurENCSrv().OuvrirClasseurCourant();
            // I6 holds 12.5 from the typed "12,5", and I7 holds 3.0 written through the API over
            // the refused formula; both come back as double.
            Assert.Equal(new object[] { 12.5, 3.0 }, new[] { Feuille(relu, "2-PCE").Cells[5, 8].Value, Feuille(relu, "2-PCE").Cells[6, 8].Value });
            Assert.Equal("Version 2016.5.0.0", Feuille(relu, "Identification").Cells["O9"].Text);

            // export des données saisies par un service neuf, le classeur n'étant pas encore chargé
            new ClasseurENCSrv().ExporterDonneesSaisies(_base.Dossier + "export");
            // Each line is code;column;value ending in '\n', with a dot as decimal separator: I6
            // gives 2PCE_L001;C1;12.5 and I7 gives 2PCE_L002;C1;3.
            Assert.StartsWith("2PCE_L001;C1;12.5\n2PCE_L002;C1;3\n", File.ReadAllText(_base.Dossier + "export/Onglet_2-PCE.txt"));
        }

        /// <summary>
        /// Fichier d'onglet (code ligne;code colonne;valeur) : la cellule verrouillée (racine de la SA) est signalée, l'autre
        /// importée ; puis l'effacement de l'onglet actif vide la saisie et garde les lignes écrites par la génération.
        /// </summary>
        [Fact]
        public void Onglet_ImportSignaleLaCelluleVerrouilleePuisEffacement()
        {
            NouvelEtablissement();
            ClasseurENCSrv srv = new ClasseurENCSrv();
            IWorksheet da = Feuille(srv.GenererClasseur(null), "1-DA");
            int col = 8;
            while (da.Cells[3, col].Text != "9311101") col++;
            // lignes répétées pour une même cellule : texte puis nombre, deux montants dans une cellule en pourcentage
            da.Cells[7, col].NumberFormat = "0%";
            // Line codes map to rows: L001 to row 5, L002 to row 6, L003 to row 7, and L019 to row
            // 23, which holds the locked root 93111 written by generation.
            _base.Ecrire("Onglet_1-DA.txt", "1DA_L001;9311101;12.5", "1DA_L019;9311101;5", "1DA_L002;9311101;a", "1DA_L002;9311101;4", "1DA_L003;9311101;10", "1DA_L003;9311101;5");

            // Selected so that the import and SupprimerDonneesFeuille act on 1-DA as the active
            // sheet.
            da.Select();
            dsControle ds = new dsControle();
            // Control errors are collected in ds.ERREUR; exactly two are expected, in the order
            // asserted next.
            srv.Importer("TEXT", _base.Dossier + "Onglet_1-DA.txt", ref ds);
            Assert.Equal(new[] { "C110", "C106" }, ds.ERREUR.Rows.Cast<dsControle.ERREURRow>().Select(r => r.CodeControle));
            // Row 5 gets 12.5; row 6 keeps 4 after the text "a"; row 7 gets 0.15 from the amounts
            // 10 and 5, that is 15 read as a percentage.
            Assert.Equal(new object[] { 12.5, 4.0, 0.15 }, new[] { da.Cells[5, col].Value, da.Cells[6, col].Value, da.Cells[7, col].Value });
            // The locked cell keeps its generated text despite the L019 line.
            Assert.Equal("93111", da.Cells[23, col].Text);

            // Clearing returns true, empties the entered value and leaves the generated root in
            // row 23.
            Assert.True(srv.SupprimerDonneesFeuille());
            Assert.Null(da.Cells[5, col].Value);
            Assert.Equal("93111", da.Cells[23, col].Text);
        }

        [Fact]
        public void Export_TexteDansUneCelluleNumerique()
        {
            NouvelEtablissement();
            ClasseurENCSrv srv = new ClasseurENCSrv();
            // Text goes into I7, a numeric input cell, through the API rather than the grid.
            Feuille(srv.GenererClasseur(null), "2-PCE").Cells["I7"].Value = "En attente";

            srv.ExporterDonneesSaisies(_base.Dossier + "export");
            // The text is exported as it stands after a semicolon; the file is read with
            // Encoding.Default.
            Assert.Contains(";En attente", File.ReadAllText(_base.Dossier + "export/Onglet_2-PCE.txt", Encoding.Default));
        }

        [Fact]
        public void Enregistrement_TexteDansUneCelluleNumeriqueRefuse()
        {
            EtablissementENC etab = NouvelEtablissement();
            ClasseurENCSrv srv = new ClasseurENCSrv();
            Feuille(srv.GenererClasseur(null), "2-PCE").Cells["I7"].Value = "douze";

            // A save with the default argument must throw, and the message names the cell and the
            // sheet.
            ArcanhInfoException ex = Assert.Throws<ArcanhInfoException>(() => srv.EnregistrerClasseur());
            Assert.StartsWith("La cellule 'I7' de l'onglet '2-PCE' doit être au format numérique.", ex.Message);
            // Nothing was stored for the establishment.
            Assert.False(srv.ClasseurExist(etab.Id));
        }

        /// <summary>
        /// Classeur enregistré en version 2016.1 : au démarrage suivant, chaque patch 2016.x le met à sa version et l'inscrit dans PATCH.
        /// </summary>
        [Fact]
        public void Patch_ClasseurDUneVersionAnterieureMisAJour()
        {
            EcransBaseTests.DonnerExecutableEntree(_base.Dossier);
            EtablissementENC etab = NouvelEtablissement();
            ClasseurENCSrv srv = new ClasseurENCSrv();
            Feuille(srv.GenererClasseur(null), "2-PCE").Cells["I7"].Value = 4;
            // The workbook is stamped 2016.1.0.0 before saving, and the software version is
            // recorded as 2016.1.0.0 too, so the patcher finds an older stored workbook.
            srv.SetVersionClasseurENC("2016.1.0.0");
            Assert.True(srv.EnregistrerClasseur(false));
            new ParamSrv().EnregistrerVersionLogiciel("2016.1.0.0");

            PatcheurENCSrv patcheur = new PatcheurENCSrv();
            Assert.True(patcheur.Patcher());

            // One patch per later version, from 2016.2.0.0 to 2016.5.0.0, must be marked done,
            // each reporting one workbook patched.
            Assert.Equal(new[] { "2016.2.0.0", "2016.3.0.0", "2016.4.0.0", "2016.5.0.0" }, patcheur.ObtenirLesPatchs().Where(p => p.Fait && p.Description.EndsWith("1 classeur(s) patché(s)")).Select(p => p.Version));
            Assert.Equal("2016.5.0.0", srv.ObtenirVersionClasseur(etab.Id));
            // Set again because OuvrirClasseurCourant opens the workbook of the current
            // establishment.
            Etat.Etablissement = etab;
            IWorkbook relu = new ClasseurENCSrv().OuvrirClasseurCourant();
            Assert.Equal("Version 2016.5.0.0", Feuille(relu, "Identification").Cells["O9"].Text);
            // The value entered before patching survives as a double.
            Assert.Equal(4.0, Feuille(relu, "2-PCE").Cells["I7"].Value);
        }
    }
}
