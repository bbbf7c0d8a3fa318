/*
 * Exports the tool's settings for each profile into a temporary file, then appends all of these
 * files to the module's log under headings and separators. The temporary files are deleted even
 * when a step fails. The file list is instance state: it is filled during the base run and read
 * afterwards, so the join must follow base.ExtractData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.CommonUtilites;

namespace SyviTec.Model.Modules.AvpComModules
{
    [Export(typeof(Module))]
    class AvpComSettingsCollector : AvpComDataCollectionForAllProfiles
    {
        /// <summary>
        /// Paths of the temporary files the tool actually produced, in profile order; both the join
        /// and the cleanup read this list.
        /// </summary>
        readonly List<string> _profilesSettingsFiles = new List<string>();

        protected override void ExtractDataForProfile(string avpComFileName, string profileName)
        {
            // Формируем временный путь к файлу для каждого профиля.
            string dataFilePath = GetTempSettingsFile(profileName);

            // The profile name goes unquoted and the output path is quoted. For example, profile X
            // gives EXPORT X "...\X_settings.txt", and an empty profile leaves two spaces.
            string argumentsString = $@"{AvpComOption} {profileName} ""{dataFilePath}""";

            using (var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = avpComFileName,
                    Arguments = argumentsString,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = CommonConstants.LocalTempPath
                }
            })
            {
                process.Start();
                process.WaitForExit();
            }

            // Only files the tool wrote are recorded, so a profile with no output is left out of
            // the join.
            if (System.IO.File.Exists(dataFilePath)) _profilesSettingsFiles.Add(dataFilePath);

            Logger.WriteLog(@"File ""{0}"" executed with arguments ""{1}"".", avpComFileName, argumentsString);
        }

        protected override void ExtractData(Action<int> setProgressValue)
        {
            try
            {
                base.ExtractData(setProgressValue);
                JoinSettingsExportFiles(_profilesSettingsFiles, LogFilePath);
            }
            finally 
            {
                // Runs whether the join succeeded or not, and skips a file that is already gone.
                _profilesSettingsFiles.ForEach(file =>
                {
                    if (System.IO.File.Exists(file)) System.IO.File.Delete(file);
                });
            }
        }

        protected override string AvpComOption => "EXPORT";
        /// <summary>
        /// Функция задает наименование для простого текстового файла с данными
        /// </summary>
        public override string LogFileName => $@"AvpComSettings_{Environment.MachineName}.txt";
        /// <summary>
        /// Функция задает наименование модуля
        /// </summary>
        public override string ModuleName => "Collecting the \"avp.com\" settings";

        private string GetTempSettingsFile(string profileName)
        {
            // Characters not allowed in file names become '_', so "a/b" and "a:b" both map to
            // "a_b_settings.txt".
            string fileName = profileName.ReplaceAll(Path.GetInvalidFileNameChars(), '_');
            return Path.Combine(CommonConstants.LocalTempPath, $@"{fileName}_settings.txt");
        }

        void JoinSettingsExportFiles(IEnumerable<string> files, string outputFileName)
        {
            // With no files, the log is not touched.
            if (!_profilesSettingsFiles.Any())
                return;

            foreach (var file in files)
            {
                // Each block is the file's base name and a colon, then a separator, then the
                // file's lines joined again with newlines, then another separator; for example
                // "X_settings:" heads profile X.
                var tempFileContents = File.ReadAllLines(file);
                File.AppendAllText(outputFileName,
                    $@"{Path.GetFileNameWithoutExtension(file)}:{Environment.NewLine}");

                File.AppendAllText(outputFileName, CommonConstants.LogSeparator);
                File.AppendAllText(outputFileName,
                    string.Join(Environment.NewLine, tempFileContents) + Environment.NewLine);
                File.AppendAllText(outputFileName, CommonConstants.LogSeparator);
            }
        }
    }
}
