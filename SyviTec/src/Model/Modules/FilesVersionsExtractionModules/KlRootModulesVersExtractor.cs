/*
 * Reports file versions for product modules under the Daldario Lab folders in both Program Files
 * locations. The base class pairs every search path with every pattern, searches only the top
 * directory without turning off WOW64 redirection, and appends "path -> version" lines to
 * LogFileName.
 */
using System.Collections.Generic;
using System.IO;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;


namespace SyviTec.Model.Modules.FilesVersionsExtractionModules
{
    [Export(typeof(Module))]
    public class KlRootModulesVersExtractor : ProductModulesVersionsExtractorBase
    {
        protected override IEnumerable<string> FilesSearchPaths
        {
            get
            {
                return new List<string>()
                {
                    Path.Combine(CommonConstants.ProgramFiles, @"Daldario Lab\*\*"),
                    Path.Combine(CommonConstants.ProgramFilesX86, @"Daldario Lab\*\*"),
                };
            }
        }

        protected override IEnumerable<string> FilesSearchPatterns
        {
            // Unlike the bases cache extractor, these patterns match the real extension with no
            // extra suffix.
            get { return new List<string>() { "*.dll", "*.exe", "*.sys", "*.kdl", "*.enc1" }; }
        }

        public override string ModuleName
        {
            get { return "Getting information about versions of modules of Daldario Lab products"; }
        }

        public override string LogFileName
        {
            get
            {
                // The computer name in the file name keeps reports from different machines apart.
                return Path.Combine(MGsiCoreEnvironment.TempPath, string.Format(@"KL_Files_Versions_{0}.txt", CommonConstants.ComputerName));
            }
        }
    }
}
