/*
 * Seeds a temporary base with SA reference lists and builds an establishment with one section of
 * each kind, optionally with a saved workbook. It then drives TransmissionENCSrv through the
 * e-PMSI export, the drop-folder transmission, the send screen and the Aramis export. xUnit
 * creates a fresh instance per test, so the constructor and Dispose frame each test. Archives are
 * inspected through their nested Data.zip, and EcranHote.Titres records the modal boxes each
 * scenario raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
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
using SpreadsheetGear;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Envoi de l'ENC (export de l'archive e-PMSI, transmission au dossier de dépôt qui tient lieu de plateforme) et
    /// export Aramis, pour un établissement MCO et SSR ; environnement e-PMSI VALID (signature sans les fichiers
    /// installés). Les boîtes modales sont fermées par un minuteur qui note leur titre.
    /// </summary>
    public sealed class TransmissionTests : IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();
        /// <summary>
        /// Only the transmission test writes this file, but Dispose deletes it after every test;
        /// File.Delete does not throw when the file is absent.
        /// </summary>
        private readonly string _configEPop = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ePOP3.config");
        /// <summary>
        /// The host closes modal boxes and keeps their titles in Titres, which the tests count.
        /// </summary>
        private readonly EcranHote _ecran = new EcranHote { Reponse = DialogResult.OK };

        public TransmissionTests()
        {
            Etat.VersionProduit = "2016.5.0.0";
            // _base.Dossier is concatenated without a separator, so it must already end with one.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources", Etat.NomFichierEtapesComptables), _base.Dossier + Etat.NomFichierEtapesComptables);
            // Lines use the semicolon layout code;label;...; for example, 93311 Dialyse is the
            // SAMT whose workbook column NouvelEtablissement fills.
            _base.Ecrire("liste_SAC_MCO", "93111;Médecine;;;1;1;;");
            _base.Ecrire("liste_SAMT", "93311;Dialyse;Séance;Séance;1;1;;");
            _base.Ecrire("liste_SAC_SSR", "93411;SSR adultes;;;1;1;;");
            _base.Ecrire("liste_SAMT_PRR", "932711;Balnéothérapie;;;1;1;;");
            _base.Ecrire("liste_SA_metRR", "93272;Kinésithérapie;;;1;1;;");
            _base.Ecrire("Liste_SA_Intervenants", "93531;Infirmiers;;;1;1;;");
            _base.Ecrire("LISTE_ActSpecSSR", "936612;Activité spécifique;;;1;1;;");
            _base.SansObjet("LISTE_ActSpecMCO", "LISTE_BudgetsAnnexes", "LISTE_ConsultSoinsExt", "LISTE_LM", "LISTE_ActSubs");
        }

        public void Dispose()
        {
            // The screen is released first, then the config file, then the temporary base it may
            // still point at.
            _ecran.Dispose();
            File.Delete(_configEPop);
            _base.Dispose();
        }

        /// <summary>Etablissement du classeur (ClasseurTests) et une section de chaque autre sorte ; classeur enregistré (1-DA : 7 unités d'œuvre MCO à la SAMT) si demandé.</summary>
        private EtablissementENC NouvelEtablissement(bool classeur)
        {
            EtablissementENC etab = ClasseurTests.NouvelEtablissement();
            // Enregistrer is private and reached by reflection; it sets the e-PMSI environment to
            // VALID, which later names the drop subfolder and appears in the screen title.
            typeof(ParamSrv).GetMethod("Enregistrer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new ParamSrv(), new object[] { "ENVIRONNEMENT_PMSI", "VALID" });
            // The code is the root plus the entered suffix: 93272 + "01" gives 9327201, and 93531
            // + "1" gives 935311, the codes checked in the Aramis file.
            new SAMTMetierSrv().Enregistrer(new SAMTMetier { IdEtab = etab.Id, RacineSA = "93272", SuffixeSaisi = "01", LibelleSaisi = "Kiné" });
            new SAMTPlateauxSrv().Enregistrer(new SAMTPlateaux { IdEtab = etab.Id, RacineSA = "932711", LibelleSaisi = "Balnéo" });
            new SAIntervenantSrv().Enregistrer(new SAIntervenant { IdEtab = etab.Id, RacineSA = "93531", SuffixeSaisi = "1", LibelleSaisi = "IDE", TypeIntervenant = 1, SuiviSejour = 1 });
            SABAseSrv actSpec = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecSSR);
            // Takes the first official label of the ActSpecSSR list, so the Aramis check only
            // tests its 936612 prefix.
            actSpec.Enregistrer(new SABase { IdEtab = etab.Id, IdLibelle = actSpec.ObtenirLibellesSAOfficiel()[0].Id });
            if (!classeur) return etab;

            ClasseurENCSrv classeurSrv = new ClasseurENCSrv();
            // The workbook is generated with a null argument; only sheet 1-DA is needed.
            IWorksheet da = (IWorksheet)classeurSrv.GenererClasseur(null).Sheets["1-DA"];
            // InitVariables runs after generation and before the _F1_Admin positions below are
            // read.
            classeurSrv.InitVariables();
            // Maps each import code found in the code column, between the first and last table
            // rows, to its row, then takes the NBUO_MCO row.
            int ligne = ClasseurBaseSrv.RepertorierLignes(da, classeurSrv._F1_Admin.ColCodeImport, classeurSrv._F1_Admin.TabLigneDeb, classeurSrv._F1_Admin.TabLigneFin, null)["NBUO_MCO"];
            // col moves right from the first data column until the SA code row reads 93311.
            int col = classeurSrv._F1_Admin.TabColDeb;
            while (da.Cells[classeurSrv._F1_Admin.LigneCodeSA, col].Text != "93311") col++;
            // 7 units for 93311; the export test finds this as SAMT_SPECIF_MCO;93311;NBUO_MCO;7.
            da.Cells[ligne, col].Value = 7;
            Assert.True(classeurSrv.EnregistrerClasseur(false));
            return etab;
        }

        /// <summary>
        /// A pop archive holds Data.zip, which is opened as a nested archive without extracting it
        /// to disk.
        /// </summary>
        private static string[] Entrees(string archivePop)
        {
            using (ZipArchive pop = ZipFile.OpenRead(archivePop))
            using (ZipArchive data = new ZipArchive(pop.GetEntry("Data.zip").Open()))
                return data.Entries.Select(e => e.FullName).ToArray();
        }

        [Fact]
        public void Export_UneArchiveParChampAvecLesFichiersDuChamp()
        {
            NouvelEtablissement(true);
            string dossier = Directory.CreateDirectory(_base.Dossier + "export").FullName;
            List<string> etapes = new List<string>();

            // The callback keeps only the third argument, the step message; the last one is
            // expected to be null.
            Assert.True(new TransmissionENCSrv().TraiterArchiveEPMSI(dossier, "VALID", (n, e, m) => etapes.Add(m)));

            // Gives one archive per field, named finess.arc<field>.year.pop.zip.
            Assert.Equal(new[] { "010000001.arcmco.2016.pop.zip", "010000001.arcssr.2016.pop.zip" }, Directory.GetFiles(dossier).Select(Path.GetFileName).OrderBy(n => n));
            foreach (string champ in new[] { "mco", "ssr" })
            {
                string[] entrees = Entrees(Path.Combine(dossier, "010000001.arc" + champ + ".2016.pop.zip"));
                // Each field holds 21 files with its own enc prefix, the import_data archive among
                // them.
                Assert.Equal(21, entrees.Count(n => n.StartsWith("010000001.2016.enc" + champ + ".")));
                Assert.Contains("010000001.2016.enc" + champ + ".import_data.zip", entrees);
            }
            // The 7 units entered on sheet 1-DA reach the SSR DA file in the e-PMSI folder.
            Assert.Contains("SAMT_SPECIF_MCO;93311;NBUO_MCO;7", File.ReadAllLines(Etat.CheminEPMSI + "010000001.2016.encssr.da"));
            Assert.Null(etapes.Last());
        }

        [Fact]
        public void Transmission_DeposeeDansLeDossierDeLEnvironnementEtJournalisee()
        {
            NouvelEtablissement(true);
            string depot = Directory.CreateDirectory(_base.Dossier + "depot").FullName;
            // DropBox points the transmission at this folder, which stands for the platform.
            File.WriteAllText(_configEPop, "DropBox=" + depot);

            // With an empty export folder and no callback, the archives go only to the drop
            // folder.
            Assert.True(new TransmissionENCSrv().TraiterArchiveEPMSI("", "VALID", null));

            Assert.Equal(new[] { "010000001.arcmco.2016.pop.zip", "010000001.arcssr.2016.pop.zip" }, Directory.GetFiles(Path.Combine(depot, "VALID")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Contains("Transmission terminée", File.ReadAllText(Etat.CheminEPMSI + "JournalTransmission.txt"));
            Assert.Equal(2, _ecran.Titres.Count); // l'avis de l'identification demandée à chaque champ
        }

        [Fact]
        public void Transmission_EchecDUnChampNArretePasLesSuivants()
        {
            NouvelEtablissement(true); // sans dossier de dépôt : chaque champ échoue

            // The call returns false, yet the count below shows the second field is still tried.
            Assert.False(new TransmissionENCSrv().TraiterArchiveEPMSI("", "VALID", null));
            Assert.Equal(2, _ecran.Titres.Count); // l'avis de l'identification, un par champ tenté
        }

        [Fact]
        public void EcranEnvoi_InactifSansClasseurEnregistre()
        {
            NouvelEtablissement(false);
            ucEnvoiENC ecran = _ecran.Ouvrir(new ucEnvoiENC());
            // DoEvents lets the control finish loading, which raises the only box recorded.
            Application.DoEvents();

            Assert.Equal(new[] { "Envoi vers la plateforme" }, _ecran.Titres);
            Assert.False(ecran.Enabled);
            Assert.False(ecran.Controls.OfType<ucEnvoiEPMSI>().Single().Enabled);
            Assert.Equal("Envoi de l'ENC vers la plateforme - VALID", ecran.Text);
        }

        [Fact]
        public void Aramis_SectionsDeChaqueSorteEtManifeste()
        {
            NouvelEtablissement(true);
            string dossier = Directory.CreateDirectory(_base.Dossier + "aramis").FullName;
            List<int> etapes = new List<int>();

            // This callback keeps the second argument, the step number, which ends with 0.
            FileInfo zip = new TransmissionENCSrv().ExporterVersAramis(dossier, (n, e, m) => etapes.Add(e));

            Assert.Equal(Path.Combine(dossier, "SA_ARCAnH_010000001_2016.zip"), zip.FullName);
            string lu = Directory.CreateDirectory(_base.Dossier + "lu").FullName;
            ZipFile.ExtractToDirectory(zip.FullName, lu);
            string[] fichiers = { Path.Combine(lu, "data.txt"), Path.Combine(lu, "SA_ARCANH.txt") };
            // Encoding.Default is needed to read the accented labels back as they were written.
            string[] sa = File.ReadAllLines(fichiers[1], Encoding.Default);
            // Order follows the section kinds; the SAC codes carry their suffix, e.g. 93111 + "01"
            // gives 9311101.
            Assert.Equal(new[] { "9311101;SAC_MCO;;Médecine", "93311;SAMT_MCO;;Dialyse", "934111;SAC_SSR;;SSR", "932711;SAMTP;;Balnéo", "9327201;SAMTM;;Kiné" }, sa.Take(5));
            Assert.StartsWith("936612;SA_SPECIFIQUE;;", sa[5]);
            Assert.Equal(new[] { "935311;SA_INTERVENANT_SALARIE;SUIVI_MINUTES;IDE" }, sa.Skip(6));
            // The manifest holds CalculVersion over data.txt then SA_ARCANH.txt, the order given
            // in fichiers.
            Assert.Equal(Quatevia.ControlIntegrite.ControlIntegrite.CalculVersion(fichiers), File.ReadAllText(Path.Combine(lu, "manifeste.mnf")).Trim());
            Assert.Equal(new[] { 1, 2, 3, 0 }, etapes);
        }
    }
}
