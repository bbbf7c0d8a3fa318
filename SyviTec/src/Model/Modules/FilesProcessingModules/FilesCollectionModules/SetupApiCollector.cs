/*
 * Registers itself as an exported Module. Its base class receives two wildcard patterns, the
 * numbered setupapi logs in the Windows inf folder and the setup logs in the Windows folder
 * itself, with "Setupapi" as the base directory name.
 */
using System.IO;
using System.Collections.Generic;

using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.Modules.FilesProcessingModules.ServiceStuctures;

namespace SyviTec.Model.Modules.FilesProcessingModules.FilesCollectionModules
{
    [Export(typeof (Module))]
    public class SetupApiCollector : FilesEntitiesCollectBase
    {
        /// <summary>
        /// The path is built once when the class is first used.
        /// </summary>
        private static readonly string InfPath = Path.Combine(CommonConstants.WindowsPath, "inf");

        protected override List<SearchFileInfo> FilesToCollect
        {
            get
            {
                return new List<SearchFileInfo>()
                       {
                           new SearchFileInfo(Path.Combine(InfPath, "setupapi.*.log")),
                           new SearchFileInfo(Path.Combine(CommonConstants.WindowsPath, "setup*.log"))
                       };
            }
        }

        public override string ModuleName
        {
            get { return "Collecting setup API logs"; }
        }

        protected override string BaseDirectory
        {
            get { return "Setupapi"; }
        }
    }
}
