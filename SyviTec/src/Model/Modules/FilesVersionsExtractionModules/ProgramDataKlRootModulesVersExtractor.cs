/*
 * Reports file versions for modules found directly in each product folder under Daldario Lab, in
 * both common and per-user application data. The base class searches each path and pattern pair in
 * the top directory only, without turning off WOW64 redirection, and appends the results to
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
    public class ProgramDataKlRootModulesVersExtractor : ProductModulesVersionsExtractorBase
    {
        protected override IEnumerable<string> FilesSearchPaths
        {
            get
            {
                return new List<string>()
                {
                    Path.Combine(CommonConstants.CommonApplicationData, @"Daldario Lab\*"),
                    Path.Combine(CommonConstants.ApplicationData, @"Daldario Lab\*"),
                };
            }
        }

        protected override IEnumerable<string> FilesSearchPatterns
        {
            get { return new List<string>() { "*.dll", "*.exe", "*.sys", "*.kdl", "*.enc1" }; }
        }

        public override string ModuleName
        {
            get { return "Getting information about versions of modules from Program Data of Daldario Lab products"; }
        }

        public override string LogFileName
        {
            get
            {
                // The ProgramData_Root prefix keeps this report apart from the Program Files
                // report, which uses the same patterns.
                return Path.Combine(MGsiCoreEnvironment.TempPath, string.Format(@"ProgramData_Root_KL_Files_Versions_{0}.txt", CommonConstants.ComputerName));
            }
        }
    }
}
