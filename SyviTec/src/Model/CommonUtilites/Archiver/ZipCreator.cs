using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace SyviTec.Model.CommonUtilites.Archiver
{
    /// <summary>
    /// Packs whole folders into one zip file. Each file is stored under its path relative to the
    /// folder that was added.
    /// </summary>
    public class ZipCreator : IDisposable
    {
        private readonly List<string> _directories = new List<string>();

        /// <summary>
        /// Raised after each file is added, with the share of files added so far.
        /// </summary>
        public event EventHandler<ProgressArgs> ProgressChanged;

        public void AddDirectory(string directoryPath)
        {
            _directories.Add(Path.GetFullPath(directoryPath));
        }

        public void CompressToFile(string zipFilePath)
        {
            var files = _directories
                .SelectMany(dir => Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                    .Select(file => new { File = file, EntryName = file.Substring(dir.Length).TrimStart(Path.DirectorySeparatorChar).Replace(Path.DirectorySeparatorChar, '/') }))
                .ToList();

            using (var archive = ZipFile.Open(zipFilePath, ZipArchiveMode.Create))
            {
                for (var i = 0; i < files.Count; i++)
                {
                    archive.CreateEntryFromFile(files[i].File, files[i].EntryName);
                    OnProgressChanged(new ProgressArgs((i + 1) * 100 / files.Count, "Adding " + files[i].EntryName));
                }
            }
        }

        private void OnProgressChanged(ProgressArgs args)
        {
            var handler = ProgressChanged;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Nothing stays open between calls: each archive is closed when CompressToFile returns.
        /// </summary>
        public void Dispose()
        {
            _directories.Clear();
        }
    }
}
