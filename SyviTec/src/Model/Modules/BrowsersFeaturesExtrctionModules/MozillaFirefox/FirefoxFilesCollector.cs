/*
 * Gathers the browser's profile files into the module's output folder and reports itself enabled
 * only when FirefoxCommonConstants.FFProfilesPath exists. The copying is done by
 * FilesEntitiesCollectBase, which walks FilesToCollect and copies each match. Because
 * IncludeBaseDirectory is true, each copy goes into a subfolder named after its source's parent
 * folder, so same-named files from different profiles do not overwrite each other.
 */
using SyviTec.IEF;
using SyviTec.Model.Modules.FilesProcessingModules.FilesCollectionModules;
using SyviTec.Model.Modules.FilesProcessingModules.ServiceStuctures;
using System.Collections.Generic;
using System.IO;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;


namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MozillaFirefox
{
    /// <summary>
    /// Модуль, осуществляющий сбор файлов профилей Firefox
    /// </summary>
    [Export(typeof(Module))]
    public class FirefoxFilesCollector : FilesEntitiesCollectBase
    {
        public override ModulePriority Priority { get { return ModulePriority.Low; } }

        protected override List<SearchFileInfo> FilesToCollect
        {
            get
            {
                // A new list is built on each read; both entries search one wildcard folder level
                // under FFProfilesPath and differ only in the file name pattern.
                return new List<SearchFileInfo>()
                {
                    new SearchFileInfo(FirefoxCommonConstants.FFProfilesPath + @"\*\" + FirefoxCommonConstants.PrefsSearchPattern, string.Empty, false),
                    new SearchFileInfo(FirefoxCommonConstants.FFProfilesPath + @"\*\" + FirefoxCommonConstants.UserSearchPattern, string.Empty, false)
                };
            }
        }


        public static IEnumerable<string> GetPrefJsFiles()
        {
            // Lists files matching the same pattern as the first FilesToCollect entry, without
            // copying anything.
            return (FirefoxCommonConstants.FFProfilesPath + @"\*\" + FirefoxCommonConstants.PrefsSearchPattern).GetFilesByPattern();
        }

        protected override bool IncludeBaseDirectory { get { return true; } }

        public override string ModuleName
        {
            get { return "Collecting Mozilla Firefox files"; }
        }

        protected override string BaseDirectory
        {
            get { return "Mozilla Firefox"; }
        }

        public override bool Enabled
        {
            get
            {
                // False when the base flag is off or the profiles folder is absent; the setter
                // still stores the flag in the base.
                if (base.Enabled)
                    if (Directory.Exists(FirefoxCommonConstants.FFProfilesPath)) return true;
                return false;
            }
            set { base.Enabled = value; }
        }
    }
}
