using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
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
        private readonly string _ressources = Etat.CheminRessources;
        private readonly Form _hote = new Form();
        private readonly Timer _fermeur = new Timer { Interval = 50 };
        private readonly List<string> _fenetres = new List<string>();

        public SectionsENCTests()
        {
            Etat.CheminRessources = _base.Dossier;
            Etat.TypeLogicel = Etat.EnumTypeLogicel.ENC;
            Etat.ModifEnCours = false;
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
            Ecrire("liste_SAMT", "93211;Blocs opératoires;ICR;ICR;1;1;;", "93311;Hémodialyse;Séances;Séances;1;1;;");
            Ecrire("liste_SAC_MCO", "93111;Médecine;;;1;1;;");
            Ecrire("liste_SA_metRR", "932721;Kinésithérapeutes;;;1;1;;");
            Ecrire("Liste_SA_Intervenants", "9353101;Infirmiers;;;1;1;;");
            _fermeur.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    _fenetres.Add(f.Text);
                    f.Close();
                }
            };
            _fermeur.Start();
            _hote.Show();
        }

        public void Dispose()
        {
            _fermeur.Dispose();
            _hote.Dispose();
            Etat.ModifEnCours = false;
            Etat.CheminRessources = _ressources;
            _base.Dispose();
        }

        private void Ecrire(string nom, params string[] lignes)
        {
            File.WriteAllLines(_base.Dossier + nom + (nom.Contains(".") ? "" : ".TXT"), lignes, Encoding.GetEncoding(1252));
        }

        /// <summary>
        /// Ecran ouvert dans la fenêtre hôte (l'écran précédent est retiré)
        /// </summary>
        private T Ouvrir<T>() where T : Control, new()
        {
            _hote.Controls.Clear();
            T uc = new T();
            _hote.Controls.Add(uc);
            return uc;
        }

        private static void Saisir(Control uc, string code, string suffixe, string libelle, params string[] choix)
        {
            uc.Controls.Find("edCodeSA", true)[0].Text = code;
            uc.Controls.Find("edSuffixe", true)[0].Text = suffixe;
            uc.Controls.Find("edLibelleSaisi", true)[0].Text = libelle;
            foreach (string nom in choix)
                ((RadioButton)uc.Controls.Find(nom, true)[0]).Checked = true;
        }

        private static int Lignes(Control uc, string grille)
        {
            return ((DataGridView)uc.Controls.Find(grille, true)[0]).Rows.Count;
        }

        [Fact]
        public void SAMT_AjouteeRelueEtCodeHorsListeRefuse()
        {
            ucSAMT uc = Ouvrir<ucSAMT>();
            Saisir(uc, "311", "01", "Dialyse", "rbSousTraitance");
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            Saisir(uc, "999", "", "Inconnue", "rbInterne");
            Assert.False(uc.EnregistrerSaisie());

            uc = Ouvrir<ucSAMT>();
            Assert.Equal(1, Lignes(uc, "grSAMT"));
            Assert.Equal("Séances", uc.Controls.Find("tbNatureUO", true)[0].Text);
            SAMT samt = Assert.Single(new SAMT_Srv().ObtenirLesSAMT());
            Assert.Equal(new object[] { "9331101", SAMT.EnumModeSAMT.SousTraitance, "Séances" }, new object[] { samt.CodeSASaisi, samt.ModeSAMT, samt.NatureUO });
            Assert.Empty(_fenetres);
        }

        [Fact]
        public void SAC_MCO_AjouteeRelueEtDoublonRefuse()
        {
            ucSAC_MCO uc = Ouvrir<ucSAC_MCO>();
            Saisir(uc, "11", "01", "Médecine A", "rbPartielle");
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            Saisir(uc, "11", "01", "Médecine B", "rbComplete");
            Assert.False(uc.EnregistrerSaisie());

            uc = Ouvrir<ucSAC_MCO>();
            Assert.Equal(1, Lignes(uc, "grSA"));
            Assert.True(((RadioButton)uc.Controls.Find("rbPartielle", true)[0]).Checked);
            Assert.Equal("Médecine A", Assert.Single(new SAC_MCOSrv().ObtenirLesSAC()).LibelleSaisi);
            Assert.Empty(_fenetres);
        }

        [Fact]
        public void SAMTMetier_QuaranteSectionsPuisMaximumAtteint()
        {
            SAMTMetierSrv srv = new SAMTMetierSrv();
            for (int i = 1; i < SAMTMetierSrv.NB_MAX_SA; i++)
                srv.Enregistrer(new SAMTMetier { IdEtab = 1, RacineSA = "932721", SuffixeSaisi = i.ToString("00"), LibelleSaisi = "Kiné " + i });

            ucSAMTMetier uc = Ouvrir<ucSAMTMetier>();
            Assert.True(uc.Ajouter());
            Saisir(uc, "1", "40", "Kiné 40");
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            Saisir(uc, "1", "41", "Kiné 41");
            Assert.False(uc.EnregistrerSaisie());
            Assert.Equal(new[] { "Ajout impossible" }, _fenetres);

            Assert.Equal(40, Lignes(Ouvrir<ucSAMTMetier>(), "grSA"));
        }

        [Fact]
        public void SAIntervenants_AjouteRelueEtSuiviIncompatibleRefuse()
        {
            ucSAIntervenants uc = Ouvrir<ucSAIntervenants>();
            Saisir(uc, "01", "3", "Infirmiers intérimaires", "rbInterim", "rbMontants");
            Assert.True(uc.EnregistrerSaisie());
            Assert.True(uc.Ajouter());
            // un salarié est suivi en minutes
            Saisir(uc, "01", "1", "Infirmiers salariés", "rbSalarie", "rbMontants");
            Assert.False(uc.EnregistrerSaisie());

            uc = Ouvrir<ucSAIntervenants>();
            Assert.Equal(1, Lignes(uc, "grSA"));
            Assert.True(((RadioButton)uc.Controls.Find("rbMontants", true)[0]).Checked);
            SAIntervenant sa = Assert.Single(new SAIntervenantSrv().ObtenirLesSAIntervenants());
            Assert.Equal(new int?[] { 3, 2 }, new[] { sa.TypeIntervenant, sa.SuiviSejour });
            Assert.Empty(_fenetres);
        }

        [Fact]
        public void Import_LigneEnErreurAuRapport()
        {
            Ecrire("import.txt", "93111;01;Médecine;1", "93111;02;Médecine;3");
            ucSAC_MCO uc = Ouvrir<ucSAC_MCO>();
            uc.Importer(_base.Dossier + "import.txt", false);

            Assert.Equal(new[] { "Information", "Résultat de l'import des Sections d'hospitalisations MCO" }, _fenetres);
            Assert.Contains("93111;02;", File.ReadAllText(Etat.CheminEtablissement + "\\ErreurImportSAC_MCO.html"));
            Assert.Empty(new SAC_MCOSrv().ObtenirLesSAC());
        }
    }
}
