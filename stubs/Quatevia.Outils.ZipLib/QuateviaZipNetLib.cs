// Stand-in : remplace la bibliothèque Quatevia.Outils.ZipLib (QuateviaZipNetLib), qu'on ne peut pas se procurer.
// Zip standard (PKZIP) par System.IO.Compression ; seuls les membres appelés par le programme sont écrits.
using System.IO;
using System.IO.Compression;

namespace Quatevia.Outils.ZipLib
{
    public class QuateviaZipNetLib
    {
        #region Propriétés
        /// <summary>Répertoire dont tout le contenu est mis dans l'archive (ZipFolder).</summary>
        public string FolderToZip { get; set; }
        /// <summary>Chemin de l'archive à créer ou à lire.</summary>
        public string ZipFileName { get; set; }
        /// <summary>Répertoire où l'archive est décompressée (Unzip).</summary>
        public string OutputFolder { get; set; }
        #endregion

        #region Méthodes
        /// <summary>Zippe tout FolderToZip (noms relatifs au répertoire) ; une archive existante est remplacée.</summary>
        public void ZipFolder()
        {
            using (ZipArchive za = new ZipArchive(File.Create(ZipFileName), ZipArchiveMode.Create))
                AjouterRepertoire(za, FolderToZip, "");
        }

        private static void AjouterRepertoire(ZipArchive za, string rep, string prefixe)
        {
            foreach (string f in Directory.GetFiles(rep))
                za.CreateEntryFromFile(f, prefixe + Path.GetFileName(f), CompressionLevel.Optimal);
            foreach (string d in Directory.GetDirectories(rep))
                AjouterRepertoire(za, d, prefixe + Path.GetFileName(d) + "/");
        }

        /// <summary>Décompresse ZipFileName dans OutputFolder ; les fichiers existants sont remplacés.</summary>
        public void Unzip()
        {
            using (ZipArchive za = ZipFile.OpenRead(ZipFileName))
                foreach (ZipArchiveEntry e in za.Entries)
                {
                    if (e.Name == "" || e.FullName.EndsWith("\\")) continue; // entrée de répertoire
                    string dest = Path.Combine(OutputFolder, e.FullName.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(dest));
                    e.ExtractToFile(dest, true);
                }
        }
        #endregion
    }
}
