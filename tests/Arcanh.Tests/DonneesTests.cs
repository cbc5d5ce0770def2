/*
 * Exercises the data layer against a throwaway database. Each test opens a BaseTemporaire in a
 * using block, then drives the services (patches, parameters, transcoding) or GestionBase directly
 * through Etat.BaseArcanh, and checks what reads back. The Format helper builds the FormatFichier
 * that GestionBase uses both to bind insert values and to filter selections. Some tests close the
 * base through Etat.BaseArcanh.FermetureBase and then read through a new service, to check that
 * values are found again after the close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Quatevia.ArcanhBase.DAL;
using Quatevia.ArcanhBase.Domaine;
using Quatevia.ArcanhBase.Service;
using Xunit;

namespace Arcanh.Tests
{
    public class DonneesTests
    {
        /// <summary>
        /// Fields are added in argument order. A field can carry a fixed value that is bound as-is
        /// instead of one read from a file.
        /// </summary>
        private static FormatFichier Format(params ChampFormat[] champs)
        {
            FormatFichier format = new FormatFichier();
            format.ChampsFormat.AddRange(champs);
            return format;
        }

        [Fact]
        public void Patchs_EnregistresPuisMisAJour()
        {
            using (new BaseTemporaire())
            {
                PatcheurBaseSrv patcheur = new PatcheurBaseSrv();
                Assert.Empty(patcheur.ObtenirLesPatchs());
                // ID = -1 marks a patch not yet stored. Enregistrer is expected to insert it, and
                // later to update the same row once it comes back from the base. The following
                // Assert.Single fails if the second Enregistrer added a row instead.
                patcheur.Enregistrer(new Patch { ID = -1, Version = "2016.1.0.0", NomPatch = "P1", Date = new DateTime(2016, 5, 1), Description = "d" });

                Patch patch = Assert.Single(patcheur.ObtenirLesPatchs());
                Assert.Equal("P1", patch.NomPatch);
                Assert.False(patch.Fait);
                patch.Fait = true;
                patcheur.Enregistrer(patch);

                // A fresh service reads back Fait and the date unchanged, so both survive the
                // round trip.
                patch = Assert.Single(new PatcheurBaseSrv().ObtenirLesPatchs());
                Assert.True(patch.Fait);
                Assert.Equal(new DateTime(2016, 5, 1), patch.Date);
            }
        }

        [Fact]
        public void Parametres_ConservesApresReouverture()
        {
            using (new BaseTemporaire())
            {
                ParamSrv param = new ParamSrv();
                // On an empty base the software version reads as null, while the current user and
                // the PMSI environment read as empty strings.
                Assert.Null(param.ObtenirVersionLogiciel());
                Assert.Equal("", param.ObtenirUtilEnCours());
                Assert.Equal("", param.ObtenirEnvironnementPMSI());
                param.EnregistrerVersionLogiciel("2016.5.0.0");
                param.EnregistrerUtilEnCours("A");
                // A second write to the same key replaces the first, so the read after reopening
                // expects "B".
                param.EnregistrerUtilEnCours("B");

                Etat.BaseArcanh.FermetureBase();
                Assert.Equal("2016.5.0.0", new ParamSrv().ObtenirVersionLogiciel());
                Assert.Equal("B", new ParamSrv().ObtenirUtilEnCours());

                Etat.BaseArcanh.FermetureBase();
                // The base is closed before SuppressionBase, which is expected to return true; a
                // later read then finds no version, as on a new base.
                Assert.True(Etat.BaseArcanh.SuppressionBase());
                Assert.Null(new ParamSrv().ObtenirVersionLogiciel());
            }
        }

        [Fact]
        public void Parametres_EcritsHorsDeLaTransactionEnCours()
        {
            using (new BaseTemporaire())
            {
                // The parameter is written while a transaction is open, and that transaction is
                // then rolled back. The read still finds "A", so parameter writes are expected to
                // stay out of the current transaction.
                Etat.BaseArcanh.DemarrerTransaction();
                new ParamSrv().EnregistrerUtilEnCours("A");
                Etat.BaseArcanh.AnnulerTransaction();
                Assert.Equal("A", new ParamSrv().ObtenirUtilEnCours());
            }
        }

        [Fact]
        public void Transaction_AnnuleeEfface_NonImbriquee()
        {
            using (new BaseTemporaire())
            {
                GestionBase bdd = Etat.BaseArcanh;
                Assert.True(bdd.CreationNouvelleTable(Requetes.CREATION_TABLE_PARAM));
                // Start is called twice and rollback twice. Afterwards the test expects no
                // transaction to remain and the inserted row to be gone.
                bdd.DemarrerTransaction();
                bdd.DemarrerTransaction();
                Assert.True(bdd.Insertion(Requetes.INSERTION_PARAM, Format(new ChampFormat("Cle", 0, 0, DbType.String, "K", null), new ChampFormat("Valeur", 0, 0, DbType.String, "V", null))));
                bdd.AnnulerTransaction();
                bdd.AnnulerTransaction();

                Assert.False(bdd.TransactionExiste());
                Assert.Equal(0, bdd.SelectionCount("SELECT COUNT(*) FROM PARAM"));
            }
        }

        [Fact]
        public void Parametres_LiesSansTenirCompteDeLaCasse()
        {
            using (new BaseTemporaire())
            {
                GestionBase bdd = Etat.BaseArcanh;
                bdd.CreationNouvelleTable(Requetes.CREATION_TABLE_PARAM);
                // noms en minuscules, champ en trop et champ répété
                Assert.True(bdd.Insertion(Requetes.INSERTION_PARAM, Format(new ChampFormat("cle", 0, 0, DbType.String, "K", null),
                    new ChampFormat("ID", 0, 0, DbType.Int32, -1, null), new ChampFormat("VALEUR", 0, 0, DbType.String, null, null), new ChampFormat("Cle", 0, 0, DbType.String, "X", null))));

                List<List<object>> lignes = bdd.Selection("SELECT Cle, Valeur FROM param");
                // The first "cle" value wins over the repeated "Cle" = "X", the extra ID field
                // does not make the insert fail, and the null VALEUR is stored as DBNull.
                Assert.Equal("K", Assert.Single(lignes)[0]);
                Assert.Equal(DBNull.Value, lignes[0][1]);
                Assert.True(bdd.VerificationTableExist("Param"));
                // No matching row gives null from SelectionScalar, and a query on a missing table
                // makes ExecuterRequete return false rather than throw.
                Assert.Null(bdd.SelectionScalar("SELECT Valeur FROM PARAM WHERE Cle = 'absente'"));
                Assert.False(bdd.ExecuterRequete("SELECT * FROM TABLE_ABSENTE"));
            }
        }

        [Fact]
        public void InsertionParFichier_ChampsParPosition()
        {
            using (new BaseTemporaire())
            {
                GestionBase bdd = Etat.BaseArcanh;
                // The SA_X statements carry a {0} placeholder for the table name, replaced here by
                // SA_TEST.
                string table = Requetes.SA_X_CREATION_TABLE.Replace("{0}", "SA_TEST");
                Assert.True(bdd.CreationNouvelleTable(table));
                // Fields at positions 0, 1 and 2 take the matching semicolon-separated columns of
                // each line. idEtab, at position -1, takes its fixed value 7 on every row.
                FormatFichier format = Format(new ChampFormat("Code", 0, 0, DbType.String, null, null), new ChampFormat("Suffixe", 1, 0, DbType.String, null, null),
                    new ChampFormat("Libelle", 2, 0, DbType.String, null, null), new ChampFormat("idEtab", -1, 0, DbType.Int64, 7L, null));
                // The stream holds three lines: "A;;Lib A", an empty line and "B". Two rows are
                // expected, so the empty line is skipped.
                using (StreamReader fichier = new StreamReader(new MemoryStream(System.Text.Encoding.Default.GetBytes("A;;Lib A\r\n\r\nB\r\n"))))
                    Assert.True(bdd.InsertionParFichierParFormat(Requetes.SA_X_INSERTION.Replace("{0}", "SA_TEST"), fichier, format, true));

                // Selection binds IdEtab = 7 into the SA_X select, so only rows inserted with that
                // establishment id come back.
                List<List<object>> lignes = bdd.Selection(Requetes.SA_X_SELECTION.Replace("{0}", "SA_TEST"), Format(new ChampFormat("IdEtab", 0, 0, DbType.Int64, 7L, null)));
                Assert.Equal(2, lignes.Count);
                // Columns 1 to 4 hold idEtab, code, suffix and label. The empty middle column of
                // "A;;Lib A" becomes DBNull, and "B", with no separators, leaves both suffix and
                // label DBNull.
                Assert.Equal(new object[] { 7L, "A", DBNull.Value, "Lib A" }, lignes[0].GetRange(1, 4));
                Assert.Equal(new object[] { "B", DBNull.Value, DBNull.Value }, lignes[1].GetRange(2, 3));
                // The file insertion leaves no transaction open once it returns.
                Assert.False(bdd.TransactionExiste());
            }
        }

        [Fact]
        public void Transcodage_FichiersADND()
        {
            using (BaseTemporaire baseTemp = new BaseTemporaire())
            {
                Etat.Etablissement = new EtablissementBase { Id = 3, Finess = "010000001", Annee = 2016 };
                new TranscodageSrv().EnregistrerCorrespAANA(Etat.Etablissement, new List<CorrespAANA> {
                    new CorrespAANA { CodeSA_AA = "93121", LibelleSA_AA = "Urgences", TypeSA_AA = SABase.enumTypeSA.SAC, CodeSA_NA = "93122", SuffixeSA_NA = "01", LibelleSA_NA = "Urgences & SMUR", CorrespAuto = true } });

                TranscodageSrv transcodage = new TranscodageSrv();
                // The text export writes one line per correspondence in the order AA code, AA
                // label, AA type, NA code, NA suffix, NA label. The HTML export escapes "&" as
                // "&amp;".
                Assert.True(transcodage.Fichier_ADND(baseTemp.Dossier + "00adnd.txt"));
                Assert.True(transcodage.Fichier_ADND_HTML(baseTemp.Dossier + "00adnd.html"));
                Assert.Equal(new[] { "93121;Urgences;SAC;93122;01;Urgences & SMUR" }, File.ReadAllLines(baseTemp.Dossier + "00adnd.txt"));
                Assert.Contains("<td>Urgences &amp; SMUR</td>", File.ReadAllText(baseTemp.Dossier + "00adnd.html"));

                new TranscodageSrv().SupprimerCorrespAANA(Etat.Etablissement);
                Assert.Empty(new TranscodageSrv().ObtenirLesCorrespAANA(Etat.Etablissement));
                // After deletion the list is empty, and exporting into a directory that does not
                // exist returns false instead of throwing.
                Assert.False(transcodage.Fichier_ADND(baseTemp.Dossier + "absent" + Path.DirectorySeparatorChar + "00adnd.txt"));
            }
        }
    }
}
