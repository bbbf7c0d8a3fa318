/*
 * Reports the versions of driver files in the system drivers folder that match three name
 * patterns, searching that folder only and not its subfolders.
 */
using System.Collections.Generic;
using System.IO;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;


namespace SyviTec.Model.Modules.FilesVersionsExtractionModules
{
    [Export(typeof(Module))]
    public class KlDriversRootModulesVersExtractor : ProductModulesVersionsExtractorBase
    {
        protected override IEnumerable<string> FilesSearchPaths
        {
            get
            {
                return new List<string>()
                {
                    Path.Combine(CommonConstants.System,@"drivers"),
                };
            }
        }

        /// <summary>
        /// True makes the base turn off WOW64 file system redirection on a 64-bit system, so a
        /// 32-bit process reads the native drivers folder instead of the redirected one.
        /// </summary>
        protected override bool NeedWow64FsRedirectionDisable
        {
            get { return true; }
        }

        protected override IEnumerable<string> FilesSearchPatterns
        {
            // kl*.sys matches any driver whose name starts with kl; the other two entries are
            // exact file names.
            get { return new List<string>()
            {
                "kl*.sys",
                "kneps.sys",
                "cm_km_w.sys"
            }; }
        }

        public override string ModuleName
        {
            get { return "Getting information about versions of drivers of Daldario Lab products"; }
        }

        public override string LogFileName
        {
            get
            {
                return Path.Combine(MGsiCoreEnvironment.TempPath, string.Format(@"KL_Drivers_Versions_{0}.txt", CommonConstants.ComputerName));
            }
        }
    }
}
