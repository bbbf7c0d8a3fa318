/*
 * Reports the versions of cached database files in both application data locations. It searches
 * every subfolder for the listed double-extension patterns and writes the report through
 * ProductModulesVersionsExtractorBase. Each version is read from a temporary copy placed in
 * CommonConstants.LocalTempPath, which is deleted afterwards.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.CommonUtilites.Logging;


namespace SyviTec.Model.Modules.FilesVersionsExtractionModules
{
    [Export(typeof(Module))]
    class KlBasesFilesVersExtractor : ProductModulesVersionsExtractorBase
    {
        protected override IEnumerable<string> FilesSearchPaths
        {
            get
            {
                return new List<string>
                    {
                        Path.Combine(CommonConstants.CommonApplicationData, @"Daldario Lab\*\Bases\Cache\"),
                        Path.Combine(CommonConstants.ApplicationData, @"Daldario Lab\*\Bases\Cache\")
                    };
            }
        }

        protected override SearchOption FilesSearchOptions { get { return SearchOption.AllDirectories; } }

        protected override IEnumerable<string> FilesSearchPatterns
        {
            get
            {
                return new List<string> { "*.dll.*", "*.exe.*", "*.sys.*", "*.kdl.*", "*.enc1.*" };
            }
        }

        /// <summary>
        /// Вернуть версию указанного файла из Cache, прочитав ее из временной копии файла
        /// </summary>
        protected override string GetVersionForFile(string file)
        {
            Logger.WriteLog("Extracting version for cached file: \"{0}\"",file);
            
            var extension = Path.GetExtension(file);
            // The random name keeps the original extension and avoids clashing with existing files
            // in the shared temp folder, since File.Copy without overwrite throws if the target
            // exists.
            var newFilename = Path.GetRandomFileName() + extension;
            var newCommonFilePath = Path.Combine(CommonConstants.LocalTempPath, newFilename);
            File.Copy(file, newCommonFilePath);
            Logger.WriteLog("File copied from \"{0}\" to \"{1}\".", file, newCommonFilePath);
            // FileVersion is null when the copy has no version resource, and the report line then
            // shows an empty version.
            var fileVersion = FileVersionInfo.GetVersionInfo(newCommonFilePath).FileVersion;
            // The copy is removed as soon as the version string is held, so each call leaves at
            // most one temporary file in existence at a time.
            PathUtilites.TryDeleteFile(newCommonFilePath);
         
            return fileVersion;
        }

        public override string ModuleName
        {
            get { return "Getting information about versions of databases files for Daldario Lab products"; }
        }

        public override string LogFileName
        {
            get
            {
                // The report name includes the computer name, e.g. KL_Bases_Files_Versions_PC1.txt
                // on a machine named PC1.
                return Path.Combine(MGsiCoreEnvironment.TempPath, string.Format(@"KL_Bases_Files_Versions_{0}.txt", CommonConstants.ComputerName));
            }
        }
    }
}
