/*
 * Tests the ePMSI client classes against a local HTTP server that replays canned responses in
 * order and records each requested path and query. GetInfoPMSI is built from a ParamInfoPMSI whose
 * URL points at that server, and parses the reply during construction. GetVersions reads its URL
 * from the URL_EPMSI appSetting instead. It is therefore run inside a separate application domain
 * whose configuration file names the server, and its result comes back as domain data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Quatevia.ePmsiInfo;
using Quatevia.ePmsiInfo.EnumParamEpmsi;
using Xunit;

namespace Arcanh.Tests
{
    public class EPmsiInfoTests
    {
        /// <summary>Serveur HTTP sur 127.0.0.1 (port libre) : une réponse de la file par requête, URL reçues notées.</summary>
        internal sealed class ServeurEPmsi : IDisposable
        {
            private readonly HttpListener _ecoute = new HttpListener();
            public readonly List<string> Urls = new List<string>();
            public readonly string Adresse;

            public ServeurEPmsi(params string[] reponses)
            {
                // Binding a TcpListener to port 0 lets the system choose a free loopback port. The
                // listener is stopped at once so that HttpListener can take that port.
                TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
                libre.Start();
                int port = ((IPEndPoint)libre.LocalEndpoint).Port;
                libre.Stop();
                _ecoute.Prefixes.Add("http://127.0.0.1:" + port + "/");
                _ecoute.Start();
                // Adresse ends with "?" so the client appends its query string directly.
                Adresse = "http://127.0.0.1:" + port + "/findFileData.do?";
                Queue<string> file = new Queue<string>(reponses);
                Task.Run(() =>
                {
                    while (true)
                    {
                        HttpListenerContext ctx;
                        // GetContext throws once Dispose closes the listener, which ends the
                        // background loop.
                        try { ctx = _ecoute.GetContext(); } catch { return; }
                        // The URL list is also read by the test thread, hence the lock.
                        lock (Urls) Urls.Add(ctx.Request.Url.PathAndQuery);
                        // Each request consumes the next queued response, so a test queues one
                        // response per expected request.
                        byte[] corps = Encoding.Default.GetBytes(file.Dequeue());
                        ctx.Response.OutputStream.Write(corps, 0, corps.Length);
                        ctx.Response.Close();
                    }
                });
            }

            public void Dispose() { _ecoute.Close(); }
        }

        private static ParamInfoPMSI Param(string url)
        {
            // Every field holds a valid value; the rejection test then breaks one at a time.
            return new ParamInfoPMSI { UrlAdressEpmsi = url, Finess = "010000001", Annee = 2016, Periode = 0, ChampDuPMSI = ChampPMSI.mco, StatutEtablissement = StatutEtab.dgf };
        }

        [Fact]
        public void GetInfoPMSI_lit_les_signatures_d_une_reponse_OK()
        {
            using (ServeurEPmsi serveur = new ServeurEPmsi("OK\r\nSIGN_A1\r\nCNAM_B2\r\nFICHIER;ver_2016\r\n"))
            {
                GetInfoPMSI info = new GetInfoPMSI(Param(serveur.Adresse));
                Assert.Equal("SIGN_A1", info.SignatureArchive);
                // In an "OK" reply, the line after OK is the archive signature and the next is
                // stored under SIGN_CNAM. A "key;value" line becomes its own entry.
                Assert.Equal("CNAM_B2", info.InfosPMSI["SIGN_CNAM"]);
                Assert.Equal("ver_2016", info.InfosPMSI["FICHIER"]);
                // The query is built as finess, year, champ, period and statut, followed by
                // fileType=ver.
                Assert.Equal("/findFileData.do?finess=010000001&year=2016&champ=mco&period=0&statut=dgf&fileType=ver", Assert.Single(serveur.Urls));
            }
        }

        [Fact]
        public void GetInfoPMSI_donne_KO_sans_table_quand_le_serveur_ne_repond_pas_OK()
        {
            using (ServeurEPmsi serveur = new ServeurEPmsi("ERREUR finess inconnu\r\n"))
            {
                GetInfoPMSI info = new GetInfoPMSI(Param(serveur.Adresse));
                // A first line other than OK gives "KO" and leaves the table null.
                Assert.Equal("KO", info.SignatureArchive);
                Assert.Null(info.InfosPMSI);
            }
        }

        [Fact]
        public void GetInfoPMSI_refuse_un_jeu_de_parametres_incomplet()
        {
            // A non-http URL and an undefined establishment status each make the constructor
            // throw. Assert.Throws requires exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => new GetInfoPMSI(Param("ftp://127.0.0.1/findFileData.do?")));
            ParamInfoPMSI sansStatut = Param("http://127.0.0.1/findFileData.do?");
            sansStatut.StatutEtablissement = StatutEtab.NON_DEFINI;
            Assert.Throws<Exception>(() => new GetInfoPMSI(sansStatut));
        }

        [Fact]
        public void GetVersions_liste_les_versions_de_la_plus_ancienne_a_la_plus_recente()
        {
            // The first response lists versions out of order, one with a "v" prefix and "b"
            // suffix. The second is a KO reply, expected to give an empty list.
            using (ServeurEPmsi serveur = new ServeurEPmsi("OK\r\n2016.10.0\r\nv2016.5.2b\r\n2016.6.0\r\n", "KO\r\n2017.1.0\r\n"))
            {
                // URL_EPMSI pointe sur le serveur de test : appSetting d'un domaine d'application dédié
                string config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".config");
                File.WriteAllText(config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"URL_EPMSI\" value=\"" + serveur.Adresse + "\"/></appSettings></configuration>");
                AppDomain domaine = AppDomain.CreateDomain("URL_EPMSI", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
                try
                {
                    domaine.DoCallBack(ListerVersions);
                    // Ordering is numeric part by part, so 2016.6.0 precedes 2016.10.0, and
                    // v2016.5.2b is placed first.
                    Assert.Equal("v2016.5.2b|2016.6.0|2016.10.0", domaine.GetData("liste"));
                    domaine.DoCallBack(ListerVersions);
                    Assert.Equal("", domaine.GetData("liste"));
                }
                finally { AppDomain.Unload(domaine); File.Delete(config); }
                // Only the first request's URL is checked: application, year, champ and statut,
                // with no finess or period.
                Assert.Equal("/findFileData.do?application=arcanh&year=2016&champ=TOUT&statut=Indifferent", serveur.Urls[0]);
            }
        }

        private static void ListerVersions()
        {
            GetVersions versions = new GetVersions("arcanh", StatutEtab.Indifferent, ChampPMSI.TOUT, 2016);
            // Only a string crosses the domain boundary: the versions are joined with "|" and
            // stored as domain data for the test to read.
            AppDomain.CurrentDomain.SetData("liste", string.Join("|", versions.ListeVersionsLogiciel.ConvertAll(v => v.Version)));
        }
    }
}
