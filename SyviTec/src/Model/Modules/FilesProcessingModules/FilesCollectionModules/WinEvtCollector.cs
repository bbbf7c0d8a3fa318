/*
 * Registers itself as an exported Module. It gives its base class the event log files to collect,
 * "Eventlogs" as the base directory name, and Security.evtx as an excluded file.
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
    public class WinEvtCollector : FilesEntitiesCollectBase
    {
        protected override List<SearchFileInfo> FilesToCollect
        {
            get
            {
                // The .evtx entries under winevt\Logs pass true as the third argument, and the
                // .evt entries under Config pass false. One Config entry is a wildcard pattern.
                return new List<SearchFileInfo>
                       {
                           new SearchFileInfo(Path.Combine(CommonConstants.System, "winevt\\Logs\\System.evtx"), string.Empty, true),
                           new SearchFileInfo(Path.Combine(CommonConstants.System, "winevt\\Logs\\Application.evtx"), string.Empty, true),
                           new SearchFileInfo(Path.Combine(CommonConstants.System, "winevt\\Logs\\Daldario Event Log.evtx"), string.Empty, true),

                           new SearchFileInfo(Path.Combine(CommonConstants.System, "Config\\System.evt"), string.Empty, false),
                           new SearchFileInfo(Path.Combine(CommonConstants.System, "Config\\Application.evt"), string.Empty, false),
                           new SearchFileInfo(Path.Combine(CommonConstants.System, "Config\\SysEvent.evt"), string.Empty, false),
                           new SearchFileInfo(Path.Combine(CommonConstants.System, "Config\\AppEvent.evt"), string.Empty, false),
                           new SearchFileInfo(Path.Combine(CommonConstants.System, "Config\\Torravik*.evt"), string.Empty, false),
                       };
            }
        }

        public override string ModuleName
        {
            get { return "Collecting Windows event logs"; }
        }

        protected override string BaseDirectory
        {
            get { return "Eventlogs"; }
        }

        protected override List<string> ExcludedFiles
        {
            // ReSharper disable once StringLiteralTypo
            get { return new List<string> {"Security.evtx" }; }
        }
    }
}
