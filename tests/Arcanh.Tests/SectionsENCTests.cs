/*
 * Exercises the ENC section screens (SAMT, SAC MCO, SAMT métiers and intervenants) inside an
 * EcranHote, over a temporary base. The constructor writes one small official list for each
 * screen. The Saisir and Lignes helpers fill a screen's fields and count the rows of its grid.
 * Each test calls Ajouter and EnregistrerSaisie in that order, or clicks a button, then reopens a
 * fresh screen or asks the service to check what was stored. Titres holds the titles of the
 * message boxes raised along the way. The last test imports a file with one bad line and checks
 * the report.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.Arcanh;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Ecrans des sections ENC (sous Xvfb) : SAMT, SAC MCO, SAMT métiers, SA intervenants. Les fenêtres modales
    /// (messages, rapports) sont fermées dès leur ouverture et leurs titres relevés.
    /// </summary>
    public sealed class SectionsENCTests : IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();
        private readonly EcranHote _ecran = new EcranHote();

        public SectionsENCTests()
        {
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
            // SAMT lines carry the unit nature in the third and fourth fields; "Séances" shows up
            // again in tbNatureUO.
            _base.Ecrire("liste_SAMT", "93211;Blocs opératoires;ICR;ICR;1;1;;", "93311;Hémodialyse;Séances;Séances;1;1;;");
            _base.Ecrire("liste_SAC_MCO", "93111;Médecine;;;1;1;;");
            _base.Ecrire("liste_SA_metRR", "932721;Kinésithérapeutes;;;1;1;;");
            _base.Ecrire("Liste_SA_Intervenants", "9353101;Infirmiers;;;1;1;;");
        }

        public void Dispose()
        {
            _ecran.Dispose();
            _base.Dispose();
        }

        /// <summary>
        /// Fills the code, suffix and label boxes, then checks each radio button named in choix.
        /// Codes are typed without the list's leading digits: "311" with suffix "01" is stored as
        /// 9331101.
        /// </summary>
        private static void Saisir(Control uc, string code, string suffixe, string libelle, params string[] choix)
        {
            EcranHote.Champ<Control>(uc, "edCodeSA").Text = code;
            EcranHote.Champ<Control>(uc, "edSuffixe").Text = suffixe;
            EcranHote.Champ<Control>(uc, "edLibelleSaisi").Text = libelle;
            foreach (string nom in choix)
                EcranHote.Champ<RadioButton>(uc, nom).Checked = true;
        }

        private static int Lignes(Control uc, string grille)
        {
            // Counts the rows of the named grid on the given screen.
            return EcranHote.Champ<DataGridView>(uc, grille).Rows.Count;
        }

        [Fact]
        public void SAMT_AjouteeRelueEtCodeHorsListeRefuse()
        {
            ucSAMT uc = _ecran.Ouvrir(new ucSAMT());
            Saisir(uc, "311", "01", "Dialyse", "rbSousTraitance");
            // A saved entry lets Ajouter start a new one.
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            // 999 gives 93999, which is not in liste_SAMT, so the save is refused.
            Saisir(uc, "999", "", "Inconnue", "rbInterne");
            Assert.False(uc.EnregistrerSaisie());
            // Valider refusé : la saisie reste à enregistrer
            EcranHote.Cliquer(uc, "btValider");
            // The click is refused, so the screen still counts as modified.
            Assert.True(Etat.ModifEnCours);

            uc = _ecran.Ouvrir(new ucSAMT());
            Assert.Equal(1, Lignes(uc, "grSAMT"));
            // The unit nature is taken from the official list line for 93311.
            Assert.Equal("Séances", EcranHote.Champ<Control>(uc, "tbNatureUO").Text);
            SAMT samt = Assert.Single(new SAMT_Srv().ObtenirLesSAMT());
            Assert.Equal(new object[] { "9331101", SAMT.EnumModeSAMT.SousTraitance, "Séances" }, new object[] { samt.CodeSASaisi, samt.ModeSAMT, samt.NatureUO });
            Assert.Empty(_ecran.Titres);
        }

        [Fact]
        public void SAMT_CodeChoisiDansLaListeResteAEnregistrer()
        {
            ucSAMT uc = _ecran.Ouvrir(new ucSAMT());
            // choix dans la liste de la zone de code (comme Entrée sur la ligne choisie)
            TextBox code = EcranHote.Champ<TextBox>(uc, "edCodeSA");
            code.Focus();
            code.Text = "311";
            // Selectionner is non-public on the code box and is invoked through reflection.
            code.GetType().GetMethod("Selectionner", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(code, null);

            Assert.Equal("Hémodialyse", EcranHote.Champ<Control>(uc, "edLibelleOfficiel").Text);
            // Choosing a code fills the official label and marks the screen modified without
            // saving it.
            Assert.True(Etat.ModifEnCours);
        }

        [Fact]
        public void SAMT_SectionDontLeCodeNEstPlusDansLaListeOfficielleAffichee()
        {
            // 93399 is missing from liste_SAMT, so this saved section no longer has an official
            // label.
            new SAMT_Srv().Enregistrer(new SAMT { IdEtab = 1, RacineSA = "93399", LibelleSaisi = "Ancienne", ModeSAMT = SAMT.EnumModeSAMT.Interne });
            // écran non affiché, comme pour ucSA_Std : l'erreur d'affichage reviendrait à chaque fermeture de son message
            ucSAMT uc = new ucSAMT();
            // Setting the current cell loads row 0 into the fields: code "399" without the 93
            // prefix, the entered label, and an empty official label.
            EcranHote.Champ<DataGridView>(uc, "grSAMT").CurrentCell = EcranHote.Champ<DataGridView>(uc, "grSAMT").Rows[0].Cells[0];

            Assert.Empty(_ecran.Titres);
            Assert.Equal(new[] { "399", "Ancienne", "" }, new[] { "edCodeSA", "edLibelleSaisi", "edLibelleOfficiel" }.Select(c => EcranHote.Champ<Control>(uc, c).Text));
        }

        [Fact]
        public void SAC_MCO_AjouteeRelueEtDoublonRefuse()
        {
            ucSAC_MCO uc = _ecran.Ouvrir(new ucSAC_MCO());
            // 11 gives 93111, which is in the list.
            Saisir(uc, "11", "01", "Médecine A", "rbPartielle");
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            Saisir(uc, "11", "01", "Médecine B", "rbComplete");
            // Same code and suffix as the saved section: refused as a duplicate even though the
            // label and type differ.
            Assert.False(uc.EnregistrerSaisie());

            uc = _ecran.Ouvrir(new ucSAC_MCO());
            Assert.Equal(1, Lignes(uc, "grSA"));
            Assert.True(EcranHote.Champ<RadioButton>(uc, "rbPartielle").Checked);
            Assert.Equal("Médecine A", Assert.Single(new SAC_MCOSrv().ObtenirLesSAC()).LibelleSaisi);
            Assert.Empty(_ecran.Titres);
        }

        [Fact]
        public void SAMTMetier_QuaranteSectionsPuisMaximumAtteint()
        {
            SAMTMetierSrv srv = new SAMTMetierSrv();
            // The loop saves NB_MAX_SA − 1 sections with suffixes 01 onward. The test expects 40
            // in all, so the screen adds the 40th.
            for (int i = 1; i < SAMTMetierSrv.NB_MAX_SA; i++)
                srv.Enregistrer(new SAMTMetier { IdEtab = 1, RacineSA = "932721", SuffixeSaisi = i.ToString("00"), LibelleSaisi = "Kiné " + i });

            ucSAMTMetier uc = _ecran.Ouvrir(new ucSAMTMetier());
            Assert.True(uc.Ajouter());
            Saisir(uc, "1", "40", "Kiné 40");
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            Saisir(uc, "1", "41", "Kiné 41");
            Assert.False(uc.EnregistrerSaisie());
            // Only the refusal of the 41st section raises a message box.
            Assert.Equal(new[] { "Ajout impossible" }, _ecran.Titres);

            // A fresh screen shows exactly 40 rows: 39 saved here plus 1 saved through the screen.
            Assert.Equal(40, Lignes(_ecran.Ouvrir(new ucSAMTMetier()), "grSA"));
        }

        [Fact]
        public void SAIntervenants_AjouteRelueEtSuiviIncompatibleRefuse()
        {
            ucSAIntervenants uc = _ecran.Ouvrir(new ucSAIntervenants());
            // An interim intervenant followed by amounts is accepted.
            Saisir(uc, "01", "3", "Infirmiers intérimaires", "rbInterim", "rbMontants");
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            // un salarié est suivi en minutes
            Saisir(uc, "01", "1", "Infirmiers salariés", "rbSalarie", "rbMontants");
            // The same code with a salaried type and amounts is refused.
            Assert.False(uc.EnregistrerSaisie());

            uc = _ecran.Ouvrir(new ucSAIntervenants());
            Assert.Equal(1, Lignes(uc, "grSA"));
            Assert.True(EcranHote.Champ<RadioButton>(uc, "rbMontants").Checked);
            SAIntervenant sa = Assert.Single(new SAIntervenantSrv().ObtenirLesSAIntervenants());
            // rbInterim is stored as TypeIntervenant 3 and rbMontants as SuiviSejour 2.
            Assert.Equal(new int?[] { 3, 2 }, new[] { sa.TypeIntervenant, sa.SuiviSejour });
            Assert.Empty(_ecran.Titres);
        }

        [Fact]
        public void Import_LigneEnErreurAuRapport()
        {
            // The two lines differ only in suffix and last field; the second one is expected in
            // the error report.
            _base.Ecrire("import.txt", "93111;01;Médecine;1", "93111;02;Médecine;3");
            ucSAC_MCO uc = _ecran.Ouvrir(new ucSAC_MCO());
            uc.Importer(_base.Dossier + "import.txt", false);

            Assert.Equal(new[] { "Information", "Résultat de l'import des Sections d'hospitalisations MCO" }, _ecran.Titres);
            // The report holds the text of the rejected line.
            Assert.Contains("93111;02;", File.ReadAllText(Etat.CheminEtablissement + "\\ErreurImportSAC_MCO.html"));
            // Nothing is saved when a line fails, not even the valid first line.
            Assert.Empty(new SAC_MCOSrv().ObtenirLesSAC());
        }
    }
}
