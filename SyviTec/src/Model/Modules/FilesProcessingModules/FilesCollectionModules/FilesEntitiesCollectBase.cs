using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyviTec.Annotations;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.CommonUtilites.Logging;


namespace SyviTec.Model.Modules.FilesProcessingModules.FilesCollectionModules
{
    /// <summary>
    /// класс - исполнитель по копированию файлов поиск которых осуществляется по созданному шаблону.
    /// По окончании процесса копирования создает отчетный список с копированными файлами
    /// </summary>
    public class FilesEntitiesCollectBase : FilesCollectionModuleBase
    {
        #region парамерты действия

        /// <summary>
        /// сохранять имя каталога исходного файла
        /// </summary>
        protected virtual bool IncludeBaseDirectory { get; set; }

        #endregion

        #region список собираемых-несобираемых файлов

        /// <summary>
        /// список сохраняемых\обработанных файлов
        /// </summary>
        private readonly List<string> _collectedFilesList = new List<string>(); 

        #endregion

        /// <summary>
        /// обработка и копирование файлов
        /// </summary>
        /// <param name="setProgressValue">Действие по обновлению значения прогресса</param>
        protected override void ExtractData(Action<int> setProgressValue)
        {
            // The list is cleared first so that a repeated run only counts, and only trims, the
            // files copied in that run.
            _collectedFilesList.Clear();
            base.ExtractData(setProgressValue);
            // Trimming happens after every template is copied, so the count limit applies across
            // all templates together and not per template.
            if (FilesCountConstraintEnabled) ShrinkFilesToCount();
            Logger.WriteLog("{0}: ExtractData(Action<int> setProgressValue): Data extracting finished. Collected {1} files.",ModuleName, _collectedFilesList.Count);
        }

        protected override void FilesCollectAction(string filePath, Object alternativePath)
        {
            // The destination argument is a string or null.
            if (alternativePath != null && alternativePath.GetType() != typeof (string))
                throw new InvalidCastException("Argument additionData may be string!");
            // A null or empty alternative path means files go directly into LogFileBasePath.
            String destinationPath = Path.Combine(LogFileBasePath, (string) alternativePath ?? string.Empty);
            if (!Directory.Exists(destinationPath))
            {
                Directory.CreateDirectory(destinationPath);
                Logger.WriteLog("Created folder {0}.", destinationPath);
            }
            // The destination folder is created even when filePath is null.
            if (filePath == null) return;
            string destFilePath = Path.Combine(destinationPath, Path.GetFileName(FileNameTransform(filePath)));
            // Without the base directory, files with the same name from different sources would
            // collide. The later one gets a random suffix instead of overwriting.
            if (!IncludeBaseDirectory)
            {
                if (File.Exists(destFilePath))
                {
                    Logger.WriteLog("File duplicate \"{0}\" at destination folder \"{1}\"", destFilePath, destinationPath);
                    destFilePath = GetNameForDuplicateFile(destFilePath);
                    Logger.WriteLog("File rename to {0}.", destFilePath);
                }
            }
            else
            {
                // With the base directory, the source's parent folder name becomes a subfolder.
                // Two sources with the same parent name and file name are kept apart the same way.
                destFilePath = GetPathWithBaseDirectory(filePath, destFilePath);
                if (File.Exists(destFilePath)) destFilePath = GetNameForDuplicateFile(destFilePath);
            }
            File.Copy(filePath, destFilePath, true);
            Logger.WriteLog("Copy file from \"{0}\" to \"{1}\"", filePath, destFilePath);
            _collectedFilesList.Add(destFilePath);
        }

        /// <summary>
        /// метод трансформации имени файла
        /// </summary>
        /// <param name="originalFileName">оригинал имени файла</param>
        /// <returns>трансформированное имя файла</returns>
        protected virtual string FileNameTransform(string originalFileName)
        {
            return originalFileName;
        }

        private string GetPathWithBaseDirectory(string sourceFilePath, string destFilePath)
        {
            string baseDirectoryName = sourceFilePath.GetLastBaseDirectoryForFile();
            string directory = Path.Combine(Path.GetDirectoryName(destFilePath), baseDirectoryName);
            if (!Directory.Exists(directory)) Directory.CreateDirectory(directory);
            return Path.Combine(directory, Path.GetFileName(destFilePath));
        }

        private string GetNameForDuplicateFile(string filePath)
        {
            // For example, "prefs.js" becomes "prefs <random name>.js", where the random part
            // comes from GetRandomFileName and contains its own dot.
            return Path.Combine(Path.GetDirectoryName(filePath)
                , Path.GetFileNameWithoutExtension(filePath) + " " + Path.GetRandomFileName() + Path.GetExtension(filePath));
        }

        private void ShrinkFilesToCount()
        {
            // Newest first by last write time. Everything past the first
            // CountOfLastFilesForCollect entries is deleted from the destination. A count of 0
            // deletes every collected file.
            IOrderedEnumerable<string> filesByLastWriteTime = _collectedFilesList.OrderByDescending(File.GetLastWriteTime);
            List<string> filesForDelete = filesByLastWriteTime.Skip(CountOfLastFilesForCollect).ToList();
            // Deleted files leave _collectedFilesList, so the count logged afterwards is of the kept
            // files.
            filesForDelete.ForEach(File.Delete);
            _collectedFilesList.RemoveAll(filesForDelete.Contains);
        }
    }
}
