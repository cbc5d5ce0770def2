// Stand-in : remplace la liaison (Basket.Transmitter) de la bibliothèque Quatevia.ePOP3, qu'on ne peut pas se procurer.
// La plateforme est le dossier de dépôt nommé dans ePOP3.config (voir EPOPClientConfiguration).
namespace Quatevia.ePOP3.Network
{
    public class Transmitter
    {
        internal Transmitter()
        {
        }

        /// <summary>Vérifie que la plateforme est joignable : lève une exception si le dossier de dépôt manque.</summary>
        public void TestURL()
        {
            EPOPClientConfiguration configuration = new EPOPClientConfiguration();
            configuration.LoadFromFile();
            configuration.VerifierDepot();
        }
    }
}
