using System.IO;
using System.IO.Compression;

namespace Quatevia.Outils.ZipLib
{
    /// <summary>Décompression d'une archive zip dans un dossier</summary>
    public class QuateviaZipNetLib
    {
        public string OutputFolder { get; set; }
        public string ZipFileName { get; set; }

        /// <summary>Extrait tous les fichiers de l'archive dans OutputFolder, en remplaçant ceux qui existent</summary>
        public void Unzip()
        {
            Directory.CreateDirectory(OutputFolder);
            using (ZipArchive archive = ZipFile.OpenRead(ZipFileName))
            {
                foreach (ZipArchiveEntry entree in archive.Entries)
                {
                    if (entree.Name.Length > 0)
                        entree.ExtractToFile(Path.Combine(OutputFolder, entree.Name), true);
                }
            }
        }
    }
}
