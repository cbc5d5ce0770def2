/*
 * Tests the ENC services with no screen, over a temporary base. The constructor writes one
 * official list per section kind. NouvelEtablissement saves an establishment, makes it current and
 * reads back its Id. The tests cover saving, renaming, duplicating and deleting an establishment
 * with its sections; exporting every parameter file into a zip and importing it into another
 * establishment; imports rejected because of one unknown code or too many lines; N-1 imports where
 * a rejected line is followed by its corrected copy; and saving a reread list back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Quatevia.Arcanh.Domaine;
using Quatevia.Arcanh.Service;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;
using Quatevia.Outils.ZipLib;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Services ENC (établissements et sections) sur une base dans un dossier temporaire.
    /// </summary>
    public sealed class ServicesENCTests : IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();
        private readonly EtablissementSrv _etabSrv = new EtablissementSrv();

        public ServicesENCTests()
        {
            _base.Ecrire("liste_SAC_MCO", "93111;Médecine;;;1;1;;");
            _base.Ecrire("liste_SAMT", "93211;Blocs;ICR;ICR;1;1;;", "93311;Dialyse;Séance;Séance;1;1;;");
            _base.Ecrire("liste_SAC_SSR", "93411;SSR adultes;;;1;1;;");
            _base.Ecrire("liste_SAMT_PRR", "932711;Balnéothérapie;;;1;1;;");
            _base.Ecrire("liste_SA_metRR", "93272;Kinésithérapie;;;1;1;;");
            _base.Ecrire("Liste_SA_Intervenants", "93531;Infirmiers;;;1;1;;");
            _base.Ecrire("LISTE_ActSpecMCO", "HORSSSR;Activité hors SSR;;;1;1;;");
            _base.SansObjet("LISTE_ActSpecSSR", "LISTE_BudgetsAnnexes", "LISTE_ConsultSoinsExt");
        }

        public void Dispose()
        {
            _base.Dispose();
        }

        /// <summary>
        /// Sets all six sanitary and ENC flags to enc (null or true), makes the establishment
        /// current before saving it, and takes its Id from the last sequence.
        /// </summary>
        private EtablissementENC NouvelEtablissement(string finess, bool? enc)
        {
            EtablissementENC etab = new EtablissementENC { Finess = finess, RaisonSociale = "CH " + finess, StatutEtab = EtablissementENC.EnumStatutEtab.PrivéLucratif };
            etab.SanitaireMCO = etab.SanitaireSSR = etab.SanitaireHAD = etab.EncMCO = etab.EncSSR = etab.EncHAD = enc;
            Etat.Etablissement = etab;
            _etabSrv.Enregistrer(etab);
            etab.Id = _etabSrv.DerniereSequence();
            return etab;
        }

        [Fact]
        public void Etablissement_EnregistreRenommeDupliqueSupprime()
        {
            EtablissementENC etab = NouvelEtablissement("010000001", null);
            new SAC_MCOSrv().Enregistrer(new SAC_MCO { IdEtab = etab.Id, RacineSA = "93111", SuffixeSaisi = "01", LibelleSaisi = "Médecine", TypeHospit = SAC_MCO.EnumTypeHospit.Partielle });
            // The establishment's folder is created so the change of Finess has a folder to carry
            // over; it is checked under the new name below.
            Directory.CreateDirectory(Etat.CheminEtablissement);

            // ModifierFiness reports success. The in-memory object is then updated and saved by
            // the test itself.
            Assert.True(_etabSrv.ModifierFiness("020000002", etab));
            etab.Finess = "020000002";
            _etabSrv.Enregistrer(etab);
            EtablissementENC lu = Assert.Single(_etabSrv.ObtenirLesEtablissements());
            Assert.Equal("020000002", lu.Finess);
            Assert.Equal(EtablissementENC.EnumStatutEtab.PrivéLucratif, lu.StatutEtab);
            // A private for-profit status gives a non-public establishment.
            Assert.False(lu.EtablissementPublic);
            Assert.True(Directory.Exists(_base.Dossier + "etab_020000002"));

            // The original year is 2016, per the assertion below. The copy for 2017 brings its SAC
            // along: 93111 with suffix 01 gives 9311101, and Partielle reads as "Hospitalisation
            // partielle".
            EtablissementENC copie = _etabSrv.DupliquerEtablissement(lu, 2017);
            Assert.Equal(new[] { 2016, 2017 }, _etabSrv.ObtenirLesEtablissements().Select(e => e.Annee));
            SAC_MCO sac = Assert.Single(new SAC_MCOSrv().ObtenirLesSAC(copie.Id));
            Assert.Equal("9311101", sac.CodeSASaisi);
            Assert.Equal("Hospitalisation partielle", sac.TypeHospitLibelle);

            // la copie, enregistrée sans ENC HAD quand un autre établissement (ENC HAD) est courant, garde sa correspondance N-1/N
            Etat.Etablissement = new EtablissementENC { EncHAD = true };
            // copie is not the current establishment at this point: another object with EncHAD
            // true is.
            new TranscodageSrv().EnregistrerCorrespAANA(copie, new List<CorrespAANA> { new CorrespAANA() });
            copie.EncHAD = false;
            _etabSrv.Enregistrer(copie);
            Assert.Single(new TranscodageSrv().ObtenirLesCorrespAANA(copie));

            // Deleting the copy also removes its sections, while the original keeps its own.
            _etabSrv.SupprimerParId(copie.Id);
            Assert.Equal(etab.Id, Assert.Single(_etabSrv.ObtenirLesEtablissements()).Id);
            Assert.Empty(new SAC_MCOSrv().ObtenirLesSAC(copie.Id));
            Assert.Single(new SAC_MCOSrv().ObtenirLesSAC(etab.Id));

            // un autre établissement prend ce Finess (pour une autre année) : le dossier du Finess et ses fichiers restent
            File.WriteAllText(_base.Dossier + "etab_020000002/garde.txt", "");
            // A second establishment takes the same Finess; the call succeeds and the file already
            // in that folder is kept.
            Assert.True(_etabSrv.ModifierFiness("020000002", NouvelEtablissement("030000003", null)));
            Assert.True(File.Exists(_base.Dossier + "etab_020000002/garde.txt"));
        }

        [Fact]
        public void Parametrage_ExportePuisImporteDansUnAutreEtablissement()
        {
            EtablissementENC source = NouvelEtablissement("010000001", true);
            new SAC_MCOSrv().Enregistrer(new SAC_MCO { IdEtab = source.Id, RacineSA = "93111", SuffixeSaisi = "01", LibelleSaisi = "Médecine" });
            new SAC_SSRSrv().Enregistrer(new SAC_SSR { IdEtab = source.Id, RacineSA = "93411", SuffixeSaisi = "1", LibelleSaisi = "SSR" });
            new SAMT_Srv().Enregistrer(new SAMT { IdEtab = source.Id, RacineSA = "93311", LibelleSaisi = "Dialyse", TypeSAMT = SAMT.EnumTypeSAMT.Ambulatoire, ModeSAMT = SAMT.EnumModeSAMT.SousTraitance, NatureUO = "Séance" });
            new SAMTMetierSrv().Enregistrer(new SAMTMetier { IdEtab = source.Id, RacineSA = "93272", SuffixeSaisi = "01", LibelleSaisi = "Kiné" });
            new SAMTPlateauxSrv().Enregistrer(new SAMTPlateaux { IdEtab = source.Id, RacineSA = "932711", LibelleSaisi = "Balnéo" });
            new SAIntervenantSrv().Enregistrer(new SAIntervenant { IdEtab = source.Id, RacineSA = "93531", SuffixeSaisi = "1", LibelleSaisi = "IDE", TypeIntervenant = 1, SuiviSejour = 1 });
            SABAseSrv actSpec = new SABAseSrv(SABAseSrv.TypeTableSAListe.ActSpecMCO);
            // Index 0 is HORSSSR, the only line in LISTE_ActSpecMCO.
            actSpec.Enregistrer(new SABase { IdEtab = source.Id, IdLibelle = actSpec.ObtenirLibellesSAOfficiel()[0].Id });

            // Les fichiers de l'archive import_data.zip (TransmissionENCSrv.FichierImportDATA_ZIP)
            string rep = _base.Dossier + "Fic_import" + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(rep);
            // The identity export is non-public and is called through reflection.
            typeof(EtablissementSrv).GetMethod("GenererFichierExportParam", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_etabSrv, new object[] { rep + "Param_IDENT.txt" });
            new SAC_MCOSrv().GenererFichierExportParam(rep + "Param_SAC_MCO.txt");
            new SAC_SSRSrv().GenererFichierExportParam(rep + "Param_SAC_SSR.txt");
            new SAMT_Srv().GenererFichierExportParam(rep + "Param_SAMT.txt");
            new SAMTMetierSrv().GenererFichierExportParam(rep + "Param_SAMT_METIERS.txt");
            new SAMTPlateauxSrv().GenererFichierExportParam(rep + "Param_SAMT_PLATEAUX.txt");
            new SAIntervenantSrv().GenererFichierExportParam(rep + "Param_SA_INTERV.txt");
            actSpec.GenererFichierExportParam(rep + "Param_Act_Spec_MCO.txt");
            // The whole folder is zipped into import_data.zip.
            new QuateviaZipNetLib { FolderToZip = rep, ZipFileName = _base.Dossier + "import_data.zip" }.ZipFolder();

            EtablissementENC cible = NouvelEtablissement("020000002", null);
            // Only a path is passed in; cible was made current by NouvelEtablissement, and the
            // checks below read it back.
            dsControle ds = _etabSrv.ImporterParametrage(_base.Dossier + "import_data.zip");

            // The returned dataset has no alert content.
            Assert.DoesNotContain("alertes", ds.GetXml());
            EtablissementENC lu = _etabSrv.ObtenirLesEtablissements().Single(e => e.Id == cible.Id);
            // The flags of cible were null; after the import they hold the source's true values.
            Assert.True(lu.EncMCO == true && lu.EncSSR == true && lu.EncHAD == true && lu.SanitaireMCO == true);
            Assert.Equal("9311101", Assert.Single(new SAC_MCOSrv().ObtenirLesSAC(cible.Id)).CodeSASaisi);
            // SSR keeps the one-character suffix: 93411 plus "1" gives 934111, while MCO gives
            // 93111 plus "01", that is 9311101.
            Assert.Equal("934111", Assert.Single(new SAC_SSRSrv().ObtenirLesSAC_SSR(cible.Id)).CodeSASaisi);
            SAMT samt = Assert.Single(new SAMT_Srv().ObtenirLesSAMT(cible.Id));
            Assert.True(samt.EstSAMT_DialsyeOURadioT && samt.ModeSAMT == SAMT.EnumModeSAMT.SousTraitance && samt.NatureUO == "Séance");
            Assert.Equal("9327201", Assert.Single(new SAMTMetierSrv().ObtenirLesSAMTMetiers(cible.Id)).CodeSASaisi);
            Assert.True(Assert.Single(new SAMTPlateauxSrv().ObtenirLesSAMTPlateaux(cible.Id)).EstSABalneo);
            Assert.Equal(1, Assert.Single(new SAIntervenantSrv().ObtenirLesSAIntervenants(cible.Id)).TypeIntervenant);
            Assert.Equal("HORSSSR", Assert.Single(actSpec.ObtenirLesSA(cible)).RacineSA);
        }

        /// <summary>
        /// Fichier d'une ligne valide et d'une ligne au code inconnu : la ligne 2 est signalée et rien n'est importé.
        /// </summary>
        [Fact]
        public void Sections_ImportAvecUneLigneEnErreur()
        {
            EtablissementENC etab = NouvelEtablissement("010000001", true);
            var cas = new List<Tuple<string[], Func<string, dsControle>, Func<int>>>
            {
                Tuple.Create(new[] { "93111;01;Médecine;1", "99999;01;Inconnue;1" }, (Func<string, dsControle>)(f => new SAC_MCOSrv().ImporterSAC(f, false, false)), (Func<int>)(() => new SAC_MCOSrv().ObtenirLesSAC().Count)),
                Tuple.Create(new[] { "93211;01;Blocs;1;1;ICR", "99999;01;Inconnue;1;1;ICR" }, (Func<string, dsControle>)(f => new SAMT_Srv().ImporterSAMT(f, false, false)), (Func<int>)(() => new SAMT_Srv().ObtenirLesSAMT().Count)),
                Tuple.Create(new[] { "93531;1;IDE;1;1", "99999;1;Inconnue;1;1" }, (Func<string, dsControle>)(f => new SAIntervenantSrv().ImporterSAIntervenant(f, false, false)), (Func<int>)(() => new SAIntervenantSrv().ObtenirLesSAIntervenants().Count)),
                Tuple.Create(new[] { "93272;01;Kiné", "99999;01;Inconnue" }, (Func<string, dsControle>)(f => new SAMTMetierSrv().ImporterSAMT(f, false)), (Func<int>)(() => new SAMTMetierSrv().ObtenirLesSAMTMetiers().Count)),
            };
            foreach (var c in cas)
            {
                // The same import.txt is rewritten for each case.
                _base.Ecrire("import.txt", c.Item1);
                dsControle ds = c.Item2(_base.Dossier + "import.txt");
                dsControle.ERREURRow erreur = Assert.Single(ds.ERREUR.Rows.Cast<dsControle.ERREURRow>());
                Assert.True(erreur.Bloquant);
                Assert.Equal("CC02", erreur.CodeControle);
                // The error text is the raw rejected line.
                Assert.Equal(c.Item1[1], erreur.Erreur);
                // One unknown line blocks the whole file, so the count stays at zero.
                Assert.Equal(0, c.Item3());
            }
        }

        /// <summary>
        /// Fichier de 51 sections PSY valides : la 51e dépasse le maximum de 50 et rien n'est importé.
        /// </summary>
        [Fact]
        public void SAC_PSY_ImportAuDelaDuMaximumRefuse()
        {
            NouvelEtablissement("010000001", true);
            _base.Ecrire("liste_SAC_PSY", "93441;Psychiatrie générale;;;1;1;;");
            // Writes 51 valid lines, with suffixes 1 to 51.
            _base.Ecrire("import.txt", Enumerable.Range(1, 51).Select(i => "93441;" + i + ";Adultes " + i).ToArray());

            dsControle ds = new SAC_PSYSrv().ImporterSA(_base.Dossier + "import.txt", false, false);
            dsControle.ERREURRow erreur = Assert.Single(ds.ERREUR.Rows.Cast<dsControle.ERREURRow>());
            Assert.Equal(new object[] { "CG010", 51 }, new object[] { erreur.CodeControle, erreur.Ligne });
            Assert.Empty(new SAC_PSYSrv().ObtenirLesSAStd());
        }

        /// <summary>
        /// Import N-1 des SA intervenants, puis des SAC SSR et MCO : une ligne sans libellé, rejetée, puis la même ligne corrigée, qui est importée.
        /// </summary>
        [Fact]
        public void ImportN1_LigneCorrigeeApresUneLigneRejetee()
        {
            NouvelEtablissement("010000001", true);
            // The first line has an empty label; the second is the same line corrected.
            _base.Ecrire("import.txt", "93531;1;;1;1", "93531;1;IDE;1;1");

            dsControle ds = new SAIntervenantSrv().ImporterSAIntervenant(_base.Dossier + "import.txt", false, true);
            // In this mode the rejected line is reported as CC06, yet the corrected line is still
            // imported.
            Assert.Equal("CC06", Assert.Single(ds.ERREUR.Rows.Cast<dsControle.ERREURRow>()).CodeControle);
            Assert.Equal("IDE", Assert.Single(new SAIntervenantSrv().ObtenirLesSAIntervenants()).LibelleSaisi);

            // The SSR import gives CC05 for the empty label and keeps the corrected line.
            _base.Ecrire("import.txt", "93411;1;", "93411;1;SSR");
            ds = new SAC_SSRSrv().ImporterSAC_SSR(_base.Dossier + "import.txt", false);
            Assert.Equal("CC05", Assert.Single(ds.ERREUR.Rows.Cast<dsControle.ERREURRow>()).CodeControle);
            Assert.Equal("SSR", Assert.Single(new SAC_SSRSrv().ObtenirLesSAC_SSR()).LibelleSaisi);

            _base.Ecrire("import.txt", "93111;01;;1", "93111;01;MCO;1");
            ds = new SAC_MCOSrv().ImporterSAC(_base.Dossier + "import.txt", false, true);
            Assert.Equal("CC05", Assert.Single(ds.ERREUR.Rows.Cast<dsControle.ERREURRow>()).CodeControle);
            Assert.Equal("MCO", Assert.Single(new SAC_MCOSrv().ObtenirLesSAC()).LibelleSaisi);
        }

        [Fact]
        public void SAMTMetier_ListeRelueCompleteeEtReenregistree()
        {
            EtablissementENC etab = NouvelEtablissement("010000001", true);
            SAMTMetierSrv srv = new SAMTMetierSrv();
            srv.Enregistrer(new SAMTMetier { IdEtab = etab.Id, RacineSA = "93272", SuffixeSaisi = "01", LibelleSaisi = "Kiné" });
            // Reads the list back, adds a second entry, and saves the whole list.
            QuateviaList<SAMTMetier> liste = srv.ObtenirLesSAMTMetiers();
            liste.Add(new SAMTMetier { IdEtab = etab.Id, RacineSA = "93272", SuffixeSaisi = "02", LibelleSaisi = "Kiné 2" });

            srv.Enregistrer(liste);
            // Both entries are stored, in suffix order: 93272 with 01 and 93272 with 02.
            Assert.Equal(new[] { "9327201", "9327202" }, srv.ObtenirLesSAMTMetiers().Select(s => s.CodeSASaisi));
        }
    }
}
