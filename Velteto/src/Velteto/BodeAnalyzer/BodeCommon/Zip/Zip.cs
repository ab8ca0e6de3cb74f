using System;
using System.IO;
using Ionic.Zip;

namespace Velteto.BodeAnalyzer.BodeCommon.Zip
{
    /// <summary>
    /// Packs folders into zip files and unpacks them.
    /// </summary>
    public static class Zip
    {
        /// <summary>
        /// Packs the content of a folder, with its subfolders, into the zip file.
        /// </summary>
        public static void PackDir(string dirName, string zipFile)
        {
            using (ZipFile zip = new ZipFile())
            {
                zip.AddDirectory(dirName);
                zip.Save(zipFile);
            }
        }

        /// <summary>
        /// Unpacks the zip file into the folder outPath and sets outPath to the first file unpacked.
        /// </summary>
        public static void Unpack(string zipFile, ref string outPath, bool overwrite)
        {
            string folder = outPath;
            string first = null;
            using (ZipFile zip = ZipFile.Read(zipFile))
            {
                foreach (ZipEntry entry in zip)
                {
                    entry.Extract(folder, overwrite ? ExtractExistingFileAction.OverwriteSilently : ExtractExistingFileAction.Throw);
                    if (first == null && !entry.IsDirectory)
                        first = Path.Combine(folder, entry.FileName);
                }
            }
            if (first == null)
                throw new FileNotFoundException("The archive holds no file.", zipFile);
            outPath = first;
        }
    }
}
