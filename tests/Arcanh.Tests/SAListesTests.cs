using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Quatevia.ArcanhBase.Service.ImportFichier;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Listes de SA d'un établissement : tables par liste, libellés officiels chargés depuis les .TXT des ressources.
    /// </summary>
    public sealed class SAListesTests : System.IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();
        private readonly string _ressources = Etat.CheminRessources;

        public SAListesTests()
        {
            Etat.CheminRessources = _base.Dossier;
            Etat.TypeLogicel = Etat.EnumTypeLogicel.ENC;
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
        }

        public void Dispose()
        {
            Etat.CheminRessources = _ressources;
            _base.Dispose();
        }

        private void EcrireRessource(string table, params string[] lignes)
        {
            File.WriteAllLines(_base.Dossier + table + ".TXT", lignes, Encoding.GetEncoding(1252));
        }

        [Fact]
        public void SABase_EnregistreesPuisRelues()
        {
            EcrireRessource("LISTE_LM", "931;Blanchisserie;;;1;1;;", "932;Restauration;;;1;;;");
            SABAseSrv srv = new SABAseSrv(SABAseSrv.TypeTableSAListe.LM);
            LibelleOfficiel resto = srv.ObtenirLibellesSAOfficiel().Single(l => l.Code == "932");
            srv.Enregistrer(new List<SABase> { new SABase { IdEtab = 1, IdLibelle = resto.Id } }, true);

            SABase sa = Assert.Single(new SABAseSrv(SABAseSrv.TypeTableSAListe.LM).ObtenirLesSA());
            Assert.Equal("932", sa.RacineSA);
            Assert.Equal("Restauration", sa.LibOfficiel.Libelle);
        }

        [Fact]
        public void SABase_ImportRejeteAvecLigneEnErreur()
        {
            EcrireRessource("LISTE_LM", "931;Blanchisserie;;;1;1;;");
            File.WriteAllLines(_base.Dossier + "import.txt", new[] { "931", "999" });
            SABAseSrv srv = new SABAseSrv(SABAseSrv.TypeTableSAListe.LM);

            dsControle ds = srv.ImporterSABaseListCheckBox(_base.Dossier + "import.txt", false);

            dsControle.ERREURRow erreur = Assert.Single(ds.ERREUR.Rows.Cast<dsControle.ERREURRow>());
            Assert.Equal(new object[] { "CG003", Controle.LIB_CG003, "999", 2, true }, new object[] { erreur.CodeControle, erreur.NomControle, erreur.Erreur, erreur.Ligne, erreur.Bloquant });
            Assert.Equal(1, ds.NombreErreurBloquante);
            Assert.Empty(srv.ObtenirLesSA());
            Assert.Equal(1, Etat.BaseArcanh.SelectionCount("SELECT COUNT(*) FROM ERREUR WHERE CodeControle = 'CG003'"));
        }

        [Fact]
        public void Libelles_ChargesUneSeuleFoisDepuisLeFichier()
        {
            EcrireRessource("liste_SAC_PSY", "93441;Psychiatrie générale;;;1;;;");
            Assert.Equal("Psychiatrie générale", Assert.Single(new LibelleOfficielSrv("liste_SAC_PSY").ObtenirLibellesOfficiels()).Libelle);

            EcrireRessource("liste_SAC_PSY", "93441;Psychiatrie générale;;;1;;;", "93442;Autre;;;1;;;");
            Assert.Single(new LibelleOfficielSrv("liste_SAC_PSY").ObtenirLibellesOfficiels());
        }

        [Fact]
        public void SAStd_AjoutModificationSuppressionEtSequence()
        {
            EcrireRessource("liste_SAC_PSY", "93441;Psychiatrie générale;;;1;;;");
            SA_Std_Srv srv = new SA_Std_Srv(SABase.enumTypeSA.SAC_PSY);
            srv.Enregistrer(new SABase { RacineSA = "93441", SuffixeSaisi = "1", LibelleSaisi = "Adultes", IdEtab = 1 });
            srv.Enregistrer(new SABase { RacineSA = "93441", SuffixeSaisi = "2", LibelleSaisi = "Enfants", IdEtab = 1 });
            Assert.Equal(2, srv.DerniereSequence());

            SABase premiere = srv.ObtenirLesSAStd(1)[0];
            premiere.LibelleSaisi = "Adultes A";
            srv.Enregistrer(premiere);
            srv.SupprimerParId(2);

            SABase reste = Assert.Single(srv.ObtenirLesSAStd(1));
            Assert.Equal(new object[] { 1L, "93441", "1", "Adultes A", SABase.enumTypeSA.SAC_PSY }, new object[] { reste.Id, reste.RacineSA, reste.SuffixeSaisi, reste.LibelleSaisi, reste.TypeSA });
            Assert.Equal("Psychiatrie générale", reste.LibOfficiel.Libelle);
            Assert.Equal(2, srv.DerniereSequence());
        }
    }
}
