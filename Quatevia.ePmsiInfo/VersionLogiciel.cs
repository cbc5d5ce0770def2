namespace Quatevia.ePmsiInfo
{
    /// <summary>
    /// Version du logiciel disponible sur le site de téléchargement
    /// </summary>
    public class VersionLogiciel
    {
        /// <summary>
        /// Libellé de la version tel que le serveur le donne (ex. "2016.5.0" ou "v2016.6.1b")
        /// </summary>
        public string Version { get; set; }
    }
}
