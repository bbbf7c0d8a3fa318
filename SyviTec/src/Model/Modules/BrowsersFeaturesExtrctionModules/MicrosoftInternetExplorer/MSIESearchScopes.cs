using System.Collections.Generic;
using SyviTec.IEF;
using SyviTec.Model.CommonUtilites.WinRegistry;
using SyviTec.Model.Modules.RegistryDataExtractionModules;
using SyviTec.Model.Modules.RegistryDataExtractionModules.ServiceStuctures;
using Microsoft.Win32;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MicrosoftInternetExplorer
{
    [Export(typeof(CommonInterfaces.Module))]
    public class MSIESearchScopes : RegistryDataExtractionBase
    {
        #region Overriden and overrided members

        public override ModulePriority Priority
        {
            get
            {
                return ModulePriority.Low;
            }
        }

        protected override List<RegistryDataExtractionInfo> RegistryExtractionItems
        {
            get
            {
                // Exports one branch, the current user's search scopes, to SearchScopes.reg in the
                // base directory.
                return new List<RegistryDataExtractionInfo>
                       {
                           new RegistryDataExtractionInfo(@"SearchScopes",
                                                          Registry.CurrentUser + @"\Software\Microsoft\Internet Explorer\SearchScopes")
                       };
            }
        }

        protected override string BaseDirectory
        {
            // This is nested under the Internet Explorer folder that IEFeaturesExtractor also
            // uses.
            get { return @"Microsoft Internet Explorer\Search Scopes"; }
        }

        #endregion
    }
}
