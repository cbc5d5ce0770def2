/*
 * Tests the SA list services directly on a temporary base, with no screen involved. The
 * constructor makes a plain establishment with Id 1 the current one, and each test writes the list
 * files it needs with BaseTemporaire.Ecrire. One test saves an LM list entry by label id and reads
 * back its code and official label. Another checks that official labels are loaded once from their
 * file, and that a failed load is retried on the next call. The last test adds, edits and deletes
 * standard SA, checks the sequence, and saves the list back as a whole.
 */
using System.Collections.Generic;
using System.Linq;
using Quatevia.ArcanhBase.Common;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Xunit;

namespace Arcanh.Tests
{
    /// <summary>
    /// Listes de SA d'un établissement : tables par liste, libellés officiels chargés depuis les .TXT des ressources.
    /// </summary>
    public sealed class SAListesTests : System.IDisposable
    {
        private readonly BaseTemporaire _base = new BaseTemporaire();

        public SAListesTests()
        {
            Etat.Etablissement = new EtablissementBase { Id = 1, Finess = "010000001" };
        }

        public void Dispose()
        {
            _base.Dispose();
        }

        [Fact]
        public void SABase_EnregistreesPuisRelues()
        {
            // Each line is semicolon-separated, with the code in the first field and the official
            // label in the second.
            _base.Ecrire("LISTE_LM", "931;Blanchisserie;;;1;1;;", "932;Restauration;;;1;;;");
            SABAseSrv srv = new SABAseSrv(SABAseSrv.TypeTableSAListe.LM);
            LibelleOfficiel resto = srv.ObtenirLibellesSAOfficiel().Single(l => l.Code == "932");
            // The SA is saved with only its label id. Its code and label must come back through
            // the reread below.
            srv.Enregistrer(new List<SABase> { new SABase { IdEtab = 1, IdLibelle = resto.Id } }, true);

            // A fresh service instance is used so the data comes from the base and not from the
            // first instance.
            SABase sa = Assert.Single(new SABAseSrv(SABAseSrv.TypeTableSAListe.LM).ObtenirLesSA());
            Assert.Equal("932", sa.RacineSA);
            Assert.Equal("Restauration", sa.LibOfficiel.Libelle);
        }

        [Fact]
        public void Libelles_ChargesUneSeuleFoisDepuisLeFichier()
        {
            // fichier absent : le chargement manqué est refait à l'appel suivant
            Assert.Throws<ArcanhException>(() => new LibelleOfficielSrv("liste_SAC_PSY").ObtenirLibellesOfficiels());
            // Once the file exists, a new service instance loads it successfully.
            _base.Ecrire("liste_SAC_PSY", "93441;Psychiatrie générale;;;1;;;");
            Assert.Equal("Psychiatrie générale", Assert.Single(new LibelleOfficielSrv("liste_SAC_PSY").ObtenirLibellesOfficiels()).Libelle);

            // The file is rewritten with two labels, but the reread still has one, so the first
            // successful load is kept across service instances.
            _base.Ecrire("liste_SAC_PSY", "93441;Psychiatrie générale;;;1;;;", "93442;Autre;;;1;;;");
            Assert.Single(new LibelleOfficielSrv("liste_SAC_PSY").ObtenirLibellesOfficiels());
        }

        [Fact]
        public void SAStd_AjoutModificationSuppressionEtSequence()
        {
            _base.Ecrire("liste_SAC_PSY", "93441;Psychiatrie générale;;;1;;;");
            SA_Std_Srv srv = new SA_Std_Srv(SABase.enumTypeSA.SAC_PSY);
            srv.Enregistrer(new SABase { RacineSA = "93441", SuffixeSaisi = "1", LibelleSaisi = "Adultes", IdEtab = 1 });
            srv.Enregistrer(new SABase { RacineSA = "93441", SuffixeSaisi = "2", LibelleSaisi = "Enfants", IdEtab = 1 });
            // Two inserts bring the last sequence to 2.
            Assert.Equal(2, srv.DerniereSequence());

            // Element 0 is the first section saved; the assertions below expect it to have Id 1.
            SABase premiere = srv.ObtenirLesSAStd(1)[0];
            premiere.LibelleSaisi = "Adultes A";
            srv.Enregistrer(premiere);
            // Deleting Id 2 leaves the last sequence at 2, as asserted below, so the number is not
            // handed back.
            srv.SupprimerParId(2);

            SABase reste = Assert.Single(srv.ObtenirLesSAStd(1));
            // Id is compared as a long, and TypeSA comes from the list type given to the service.
            Assert.Equal(new object[] { 1L, "93441", "1", "Adultes A", SABase.enumTypeSA.SAC_PSY }, new object[] { reste.Id, reste.RacineSA, reste.SuffixeSaisi, reste.LibelleSaisi, reste.TypeSA });
            Assert.Equal("Psychiatrie générale", reste.LibOfficiel.Libelle);
            Assert.Equal(2, srv.DerniereSequence());

            // la liste relue, enregistrée entière, remplace celle de l'établissement sans rien perdre
            srv.Enregistrer(new List<SABase>(srv.ObtenirLesSAStd(1)));
            // Saving the reread list as a whole keeps the edited label and does not add a
            // duplicate.
            Assert.Equal("Adultes A", Assert.Single(srv.ObtenirLesSAStd(1)).LibelleSaisi);
        }
    }
}
