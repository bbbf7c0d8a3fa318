using SyviTec.IEF;
using SyviTec.Model.Modules.FilesProcessingModules.ServiceStuctures;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;


namespace SyviTec.Model.Modules.FilesProcessingModules.FilesListCollecting
{
    /// <summary>
    /// Сбор информации о каталогах \Kaspersky Lab\
    /// </summary>
    [Export(typeof(Module))]
    public class KlProgramDataFolderOverview : FilesListCollectBase
    {
        /// <summary>
        /// Each Daldario Lab folder under common and per-user application data is listed with no
        /// alternate destination, which this base does not use.
        /// </summary>
        protected override List<SearchFileInfo> FilesToCollect
        {
            get
            {
                var commonFolderKlData= Path.Combine(CommonConstants.CommonApplicationData, @"Daldario Lab\*");
                var localKlData = Path.Combine(CommonConstants.ApplicationData, @"Daldario Lab\*");
                return new List<string>
                {
                     commonFolderKlData,
                     localKlData
                }.Select(dir => new SearchFileInfo(dir, null, false)).ToList();}
        }

        /// <summary>
        /// The computer name keeps reports from different machines distinct in the shared temp
        /// folder.
        /// </summary>
        public override string LogFileName
        {
            get
            {
                return Path.Combine(MGsiCoreEnvironment.TempPath, string.Format("ApplicationDataKl_Folders_Overview_{0}.txt", CommonConstants.ComputerName));
            }
        }

        public override string ModuleName
        {
            get { return "Overview of Daldario Lab files in Application Data"; }
        }
    }
}
