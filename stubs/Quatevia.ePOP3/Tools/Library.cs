// Stand-in : remplace Library de la bibliothèque Quatevia.ePOP3 (outils du client e-PMSI), qu'on ne peut pas se procurer.
using System.Net;

namespace Quatevia.ePOP3.Tools
{
    public static class Library
    {
        /// <summary>Proxy HTTP des paramètres donnés (avec identifiants si demandé) ; null sans proxy.</summary>
        public static WebProxy CreateProxy(bool useProxy, string host, int port, bool useAuthentification, string user, string password)
        {
            if (!useProxy) return null;
            WebProxy proxy = new WebProxy(host, port);
            if (useAuthentification) proxy.Credentials = new NetworkCredential(user, password);
            return proxy;
        }
    }
}
