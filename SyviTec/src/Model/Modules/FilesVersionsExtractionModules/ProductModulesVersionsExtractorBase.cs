/*
 * Provides a base for modules that write a text report of file versions. For every search path and
 * every pattern, it lists the matching files and appends one line per file, with its version, to
 * LogFilePath. Subclasses supply the paths and patterns and may change the search depth, the
 * redirection switch and how a version is read. ExtractData reports progress 0 before the scan and
 * 100 after it, with no steps in between.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SyviTec.Model.CommonInterfaces;
using System;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.CommonUtilites.WinApi;


namespace SyviTec.Model.Modules.FilesVersionsExtractionModules
{
    /// <summary>
    /// базовый класс для модулей, осуществляющих сбор информации о версиях
    /// </summary>
    public abstract class ProductModulesVersionsExtractorBase : Module
    {
        private readonly string _reportFileLineFormat = @"{0} -> {1}" + Environment.NewLine;

        protected abstract IEnumerable<string> FilesSearchPaths { get; }

        protected abstract IEnumerable<string> FilesSearchPatterns { get; }

        protected virtual SearchOption FilesSearchOptions { get { return SearchOption.TopDirectoryOnly; } }

        protected virtual bool NeedWow64FsRedirectionDisable {
            get { return false; }
        }

        protected override void ExtractData(Action<int> setProgressValue)
        {
            Logger.WriteLog("ExtractData started:");
            WriteToLogGeneralInfo();

            setProgressValue(0);
            if (NeedWow64FsRedirectionDisable)
            {
                // Redirection is disabled only on a 64-bit system; elsewhere the scan runs
                // unchanged even when a subclass asks for it. The using block disposes the
                // disabler when the scan finishes or throws.
                if (Wow64FsRedirectionDisabler.Is64BitOperatingSystem)
                {
                    using (new Wow64FsRedirectionDisabler())
                    {
                        Logger.WriteLog("Wow64 FileSystem Redirection is disabled.");
                        ExtractFilesVersionInfo();
                    }
                }
                else
                {
                    ExtractFilesVersionInfo();
                }
            }
            else
            {
                ExtractFilesVersionInfo();
            }
            setProgressValue(100);
        }

        protected virtual string GetVersionForFile(string file)
        {
            // The default reads the version resource of the file in place. FileVersion is null
            // when there is none, and string.Format then writes an empty version.
            return FileVersionInfo.GetVersionInfo(file).FileVersion;
        }

        private void ExtractFilesVersionInfo()
        {
            ExtractFilesVersionInfo(FilesSearchPaths, FilesSearchPatterns);
        }

        private void ExtractFilesVersionInfo(IEnumerable<string> searchDirs, IEnumerable<string> searchPatterns)
        {
            foreach (var searchDir in searchDirs)
            {
                Logger.WriteLog( "The scope of the \"{0}\" directory", searchDir);
                // Patterns are enumerated again for every search directory, so a lazy sequence is
                // rebuilt each time.
                foreach (string pattern in searchPatterns)
                {
                    // The directory and pattern are joined with a backslash, e.g.
                    // C:\Windows\System32\drivers and kl*.sys give
                    // C:\Windows\System32\drivers\kl*.sys.
                    var startScanPath = searchDir + @"\" + pattern;
                    var filesByPattern = startScanPath.GetFilesByPattern(FilesSearchOptions).ToArray();
                    Logger.WriteLog("At path \"{0}\" found {1} files for pattern \"{2}\".", searchDir, filesByPattern.Count(), pattern);
                    // A pattern with no matches writes nothing to the report, not even its header
                    // line.
                    if (!filesByPattern.Any()) continue;
                    File.AppendAllText(LogFilePath, string.Format("The list of versions for {1} files from {0}:"+Environment.NewLine+Environment.NewLine, searchDir,pattern));
                    foreach (var file in filesByPattern)
                    {
                        File.AppendAllText(LogFilePath, string.Format(_reportFileLineFormat, file, GetVersionForFile(file)));
                    }
                    File.AppendAllText(LogFilePath, Environment.NewLine);
                }
            }
        }

        private void WriteToLogGeneralInfo()
        {
            Logger.WriteSeparator();
            Logger.WriteLog("NeedWow64FsRedirectionDisable:{0}", NeedWow64FsRedirectionDisable);
            Logger.WriteLog("FilesSearchOptions:{0}", FilesSearchOptions.ToString("G"));
            Logger.WriteSeparator();
        }
    }
}
