// Stand-in : remplace ePOPArchive de la bibliothèque Quatevia.ePOP3 (archive au format de la plateforme e-PMSI),
// qu'on ne peut pas se procurer. L'archive est un zip qui contient DatafileName (zip des fichiers) et le
// descripteur archive.txt (ses champs, « Champ=Valeur », puis une ligne « Fichier=nom » par fichier).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

namespace Quatevia.ePOP3
{
    public class ePOPArchive
    {
        private const string DESCRIPTEUR = "archive.txt";
        private readonly List<string> _fichiers = new List<string>();

        #region Propriétés
        public string Annee { get; set; }
        public string Finess { get; set; }
        public string Periode { get; set; }
        public string Statut { get; set; }
        public string ApplicationCible { get; set; }
        public string ChampPMSI { get; set; }
        public string TypeArchive { get; set; }
        public string ApplicationGeneratrice { get; set; }
        public string SignatureApplicationGeneratrice { get; set; }
        public string NbPartiesArchive { get; set; }
        public string NumeroArchive { get; set; }
        public string DatafileName { get; set; }
        public string ArchiveID { get; set; }
        /// <summary>Chemin de l'archive construite (hors descripteur).</summary>
        public string ArchiveFilePath { get; set; }
        /// <summary>Répertoire où DatafileName est préparé (hors descripteur).</summary>
        public string RepertoireTemporaire { get; set; }
        #endregion

        #region Méthodes
        public void ajoutFichier(string fichier)
        {
            if (!File.Exists(fichier)) throw new FileNotFoundException("Fichier absent : " + fichier, fichier);
            _fichiers.Add(fichier);
        }

        /// <summary>Crée l'archive ArchiveFilePath (une archive existante est remplacée).</summary>
        public void construitArchive()
        {
            string data = CheminData();
            if (File.Exists(data)) File.Delete(data);
            using (ZipArchive za = ZipFile.Open(data, ZipArchiveMode.Create))
                foreach (string f in _fichiers) za.CreateEntryFromFile(f, EPOPClientConfiguration.NomFichier(f), CompressionLevel.Optimal);

            StringBuilder desc = new StringBuilder();
            foreach (PropertyInfo p in GetType().GetProperties())
                if (p.Name != "ArchiveFilePath" && p.Name != "RepertoireTemporaire") desc.AppendLine(p.Name + "=" + p.GetValue(this));
            foreach (string f in _fichiers) desc.AppendLine("Fichier=" + EPOPClientConfiguration.NomFichier(f));

            if (File.Exists(ArchiveFilePath)) File.Delete(ArchiveFilePath);
            using (ZipArchive za = ZipFile.Open(ArchiveFilePath, ZipArchiveMode.Create))
            {
                za.CreateEntryFromFile(data, DatafileName, CompressionLevel.NoCompression);
                using (StreamWriter sw = new StreamWriter(za.CreateEntry(DESCRIPTEUR).Open(), new UTF8Encoding(false)))
                    sw.Write(desc.ToString());
            }
        }

        /// <summary>Vérifie qu'une archive contient le descripteur et chaque fichier ajouté ; lève une exception sinon.</summary>
        public void verifieArchive(string chemin)
        {
            using (ZipArchive za = ZipFile.OpenRead(chemin))
            {
                ZipArchiveEntry data = za.GetEntry(DatafileName);
                if (data == null || za.GetEntry(DESCRIPTEUR) == null) throw new InvalidDataException("Archive e-POP incomplète : " + chemin);
                MemoryStream ms = new MemoryStream();
                using (Stream s = data.Open()) s.CopyTo(ms);
                using (ZipArchive interne = new ZipArchive(ms))
                    foreach (string f in _fichiers)
                        if (interne.GetEntry(EPOPClientConfiguration.NomFichier(f)) == null)
                            throw new InvalidDataException("Fichier absent de l'archive e-POP : " + EPOPClientConfiguration.NomFichier(f));
            }
        }

        /// <summary>Remet l'archive à vide (fichiers, fichier temporaire) ; peut être appelée plusieurs fois, même avant toute construction.</summary>
        public void razArchive()
        {
            _fichiers.Clear();
            if (RepertoireTemporaire != null && File.Exists(CheminData())) File.Delete(CheminData());
        }

        private string CheminData()
        {
            return Path.Combine(RepertoireTemporaire, DatafileName);
        }
        #endregion
    }
}
