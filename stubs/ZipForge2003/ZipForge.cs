// Stand-in : remplace ComponentAce ZipForge (ZipForge2003.dll), qu'on ne peut pas se procurer.
// Écrit un zip standard (PKZIP) par System.IO.Compression ; seuls les membres appelés par le programme sont écrits.
using System.IO;
using System.IO.Compression;
using ComponentAce.Compression.Archiver;

namespace ComponentAce.Compression.Archiver
{
    public enum Zip64Mode { Auto }
    public enum StorePathMode { NoPath }
    public enum SpanningMode { None }

    public class ArchiverOptions
    {
        /// <summary>Seul NoPath (nom de fichier sans répertoire) est employé.</summary>
        public StorePathMode StorePath { get; set; }
    }

    public class SpanningOptions
    {
        /// <summary>Sans effet : l'archive n'est jamais découpée.</summary>
        public bool AdvancedNaming { get; set; }
    }
}

namespace ComponentAce.Compression.ZipForge
{
    public class ZipForge
    {
        private ZipArchive _archive;

        #region Propriétés
        public string FileName { get; set; }
        public Zip64Mode Zip64Mode { get; set; }
        public ArchiverOptions Options { get; } = new ArchiverOptions();
        public SpanningMode SpanningMode { get; set; }
        public SpanningOptions SpanningOptions { get; } = new SpanningOptions();
        /// <summary>Sans effet : le fichier ajouté est donné par son chemin complet.</summary>
        public string BaseDir { get; set; }
        #endregion

        #region Méthodes
        /// <summary>Crée l'archive FileName (le programme a supprimé l'ancienne juste avant).</summary>
        public void OpenArchive()
        {
            _archive = new ZipArchive(File.Create(FileName), ZipArchiveMode.Create);
        }

        /// <summary>Ajoute le fichier, sous son seul nom (texte après le dernier / ou \ du chemin).</summary>
        public void AddFiles(string fichier)
        {
            _archive.CreateEntryFromFile(fichier, fichier.Substring(fichier.LastIndexOfAny(new[] { '/', '\\' }) + 1), CompressionLevel.Optimal);
        }

        /// <summary>Écrit le répertoire central et ferme l'archive.</summary>
        public void CloseArchive()
        {
            if (_archive != null) _archive.Dispose();
            _archive = null;
        }
        #endregion
    }
}
