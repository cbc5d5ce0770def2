/*
 * Checks the mapping of last year's analysis sections to this year's. A 2015 establishment with
 * SAC 93111 and 93121 and SAMT 93211 is duplicated to 2016, and there 93121 is renamed 93131. The
 * ucCorrespSA screen, opened through EcranHote, proposes mappings; the test corrects and saves
 * them, then checks the stored CORRESP_AA_NA rows and the 00adnd.txt file.
 */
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
using Quatevia.ArcanhBase.Service;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Correspondance des SA de N-1 vers N (écran ucCorrespSA de l'exe, sous Xvfb), table CORRESP_AA_NA et fichier 00adnd.txt.
    /// </summary>
    public sealed class CorrespondanceTests : IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();

        public CorrespondanceTests()
        {
            _base.Ecrire("liste_SAC_MCO", "93111;Médecine;;;1;1;;", "93121;Chirurgie;;;1;1;;", "93131;Gynécologie;;;1;1;;");
            _base.Ecrire("liste_SAMT", "93211;Blocs;ICR;ICR;1;1;;");
            // Lists not needed here get a single "Sans objet" line each.
            _base.SansObjet("liste_SAC_SSR", "liste_SAMT_PRR", "liste_SA_metRR", "Liste_SA_Intervenants", "LISTE_ActSpecMCO", "LISTE_ActSpecSSR", "LISTE_BudgetsAnnexes", "LISTE_ConsultSoinsExt");
        }

        public void Dispose()
        {
            _base.Dispose();
        }

        private static int NombreErreurs()
        {
            List<CorrespAANA> corresps = new List<CorrespAANA>();
            // Builds a new screen on every call; the returned dataset holds one ERREUR row per
            // control error.
            return new ucCorrespSA().ControlerCorrespSaisie(ref corresps).Tables["ERREUR"].Rows.Count;
        }

        [Fact]
        public void Correspondance_ProposeeEnregistreeControleeExportee()
        {
            EtablissementSrv etabSrv = new EtablissementSrv();
            EtablissementENC etab = new EtablissementENC { Finess = "010000001", RaisonSociale = "CH", Annee = 2015, EncMCO = true };
            Etat.Etablissement = etab;
            etabSrv.Enregistrer(etab);
            etab.Id = etabSrv.DerniereSequence();
            foreach (string code in new[] { "93111", "93121" })
                new SAC_MCOSrv().Enregistrer(new SAC_MCO { IdEtab = etab.Id, RacineSA = code, LibelleSaisi = "SA " + code });
            new SAMT_Srv().Enregistrer(new SAMT { IdEtab = etab.Id, RacineSA = "93211", LibelleSaisi = "Blocs" });
            // The duplicate is the 2016 establishment, made current before its SAC is renamed.
            EtablissementENC etabN = etabSrv.DupliquerEtablissement(etab, 2016);
            Etat.Etablissement = etabN;
            SAC_MCO change = new SAC_MCOSrv().ObtenirLesSAC(etabN.Id).Single(s => s.RacineSA == "93121");
            change.RacineSA = "93131";
            new SAC_MCOSrv().Enregistrer(change);

            using (EcranHote ecran = new EcranHote())
            {
                ucCorrespSA uc = ecran.Ouvrir(new ucCorrespSA());
                DataGridView grille = uc.Controls.OfType<DataGridView>().Single();
                // Column 3 holds the N-1 section proposed for each row; the renamed section gets
                // no proposal.
                Assert.Equal(new[] { "93111 (SAC) - SA 93111", "", "93211 (SAMT) - Blocs" }, grille.Rows.Cast<DataGridViewRow>().Select(l => l.Cells[3].Value));
                Assert.True(uc.EnregistrerSaisie());
                // Saving succeeds, but the row without a mapping leaves one control error.
                Assert.Equal(1, NombreErreurs());

                // The missing mapping is set by hand, then saved and reloaded.
                grille.Rows[1].Cells[3].Value = "93131 (SAC) - SA 93121";
                Assert.True(uc.EnregistrerSaisie());
                uc.ChargerEcran();
                Assert.Equal("93131 (SAC) - SA 93121", grille.Rows[1].Cells[3].Value);
            }

            Assert.Equal(0, NombreErreurs());
            // CorrespAuto is true for the two proposed mappings and false for the one set by hand.
            Assert.Equal(new bool?[] { true, false, true }, new TranscodageSrv().ObtenirLesCorrespAANA(etabN).Select(c => c.CorrespAuto));
            Assert.True(new TranscodageSrv().Fichier_ADND(_base.Dossier + "00adnd.txt"));
            // Field 0 is the N-1 code, and fields 3 and 4 joined give the N code, so the renamed
            // section reads 93121>93131.
            Assert.Equal(new[] { "93111>93111", "93121>93131", "93211>93211" },
                File.ReadAllLines(_base.Dossier + "00adnd.txt", Encoding.Default).Select(l => l.Split(';')).Select(c => c[0] + ">" + c[3] + c[4]));

            // After the section is renamed back, the saved mapping no longer matches, and one
            // error is expected again.
            change.RacineSA = "93121";
            new SAC_MCOSrv().Enregistrer(change);
            Assert.Equal(1, NombreErreurs());
        }
    }
}
