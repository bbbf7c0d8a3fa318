#define LOGGING
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using SyviTec.Model.Modules.FilesProcessingModules.ServiceStuctures;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.CommonUtilites.WinApi;


namespace SyviTec.Model.Modules.FilesProcessingModules
{
    /// <summary>
    /// абстрактный класс для модулей, осуществляющих поиск и обработку файлов
    /// </summary>
    public abstract class FilesCollectionModuleBase : Module
    {
        private const decimal MaxExecutionProgressPercent = 100;
        private const decimal MinExecutionProgressPercent = 0;

        /// <summary>
        /// устанавливает дейтсвие для собираемых файлов
        /// </summary>
        /// <example>действиями являютеся: копирование, перемещение, перелинковка и пр. </example>
        protected Action<string> FileCollectAction;

        /// <summary>
        /// действие для собираемых файлов
        /// </summary>
        /// <param name="filePath">полный путь и имя файла</param>
        /// <param name="additionData">нужно для передачи дополнительных данных в действие, можно передавать null </param>
        protected abstract void FilesCollectAction(string filePath, Object additionData);

        public override string LogFileName
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// шаблон имени иди расширения файла для сбора
        /// </summary>
        protected virtual List<SearchFileInfo> FilesToCollect { get; set; }

        /// <summary>
        /// список файлов не подлежащих сбору
        /// </summary>
        protected virtual List<string> ExcludedFiles { get; set; }

        /// <summary>
        /// включить ограничение на количество собираемых файлов
        /// </summary>
        protected virtual bool FilesCountConstraintEnabled { get; set; }

        /// <summary>
        /// количество собираемых файлов
        /// </summary>
        protected virtual int CountOfLastFilesForCollect { get; set; }

        /// <summary>
        /// поиск и обработка файлов
        /// </summary>
        /// <param name="setProgressValue">Действие по обновлению значения прогресса</param>
        protected override void ExtractData(Action<int> setProgressValue)
        {
            Logger.WriteLog(string.Format("{0}: ExtractData(Action<int> setProgressValue): Data extracting started.", ModuleName));
            WriteToLogTemplatesList();
            // A null or empty template list ends the run after the template log, so progress is
            // never reported for it.
            if (FilesToCollect == null) return;
            if (!FilesToCollect.Any()) return;
            // Each template gets an equal share of 100 percent. With 3 templates the step is
            // 33.33..., and rounding the running total reports 33, 67 and 100, so the last
            // template always lands on 100.
            decimal filesDecimalProgressStep = MaxExecutionProgressPercent / FilesToCollect.Count;
            decimal currentExecutionProgress = MinExecutionProgressPercent;
            foreach (SearchFileInfo sources in FilesToCollect)
            {
                // Templates that ask for it are searched with WOW64 file system redirection turned
                // off, and it is turned back on when the using block ends.
                if (sources.DisableWow64Redirect)
                {
                    using (new Wow64FsRedirectionDisabler())
                    {
                        // AdditionalData is cast to string, so a template must carry a string or
                        // null there. Any other type throws here.
                        InnerCollectFiles(sources.SearchPattern,(string)sources.AdditionalData);
                    }
                }
                else InnerCollectFiles(sources.SearchPattern, (string)sources.AdditionalData);
                currentExecutionProgress += filesDecimalProgressStep;
                setProgressValue(Convert.ToInt32(currentExecutionProgress));
            }
            Logger.WriteSeparator();
        }

        /// <summary>
        /// Expands one search pattern, drops files that match any exclusion regex, and passes each
        /// remaining file to FilesCollectAction along with the template's destination subfolder.
        /// </summary>
        private void InnerCollectFiles(string searchPattern,string alternateDestinationPath)
        {
            string[] resultFilesForTemplates = searchPattern.GetFilesByPattern().ToArray();
            // A pattern that matches nothing collects nothing and does not create the destination
            // folder.
            if (resultFilesForTemplates.Length == 0) return;
            foreach (string file in resultFilesForTemplates)
            {
                // Exclusions are regular expressions matched anywhere in the full path, not file
                // names. A new Regex is built for every file and pattern pair.
                if (ExcludedFiles != null && ExcludedFiles.Any(exFileRegex => new Regex(exFileRegex).IsMatch(file)))
                {
                    continue;
                }
                FilesCollectAction(file, alternateDestinationPath);
            }
        }

        /// <summary>
        /// записать в лог файла сущности которые будут искаться
        /// </summary>
        [Conditional("LOGGING")]
        private void WriteToLogTemplatesList()
        {
            Logger.WriteSeparator();
            Logger.WriteLog("List of templates to collect:");
            foreach (SearchFileInfo t in FilesToCollect ?? new List<SearchFileInfo>())
            {
                Logger.WriteLine(t.ToString(), "TEMPLATE");
            }
            Logger.WriteSeparator();
        }
    }
}
