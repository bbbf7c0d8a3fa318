using System.Collections.Generic;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MicrosoftInternetExplorer;
using SyviTec.Model.Modules.RegistryDataExtractionModules;
using SyviTec.Model.Modules.RegistryDataExtractionModules.ServiceStuctures;
using SyviTec.IEF;
using Microsoft.Win32;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MicrosoftInternetExplorer
{
    [Export(typeof(Module))]
    public class MSIERegistryPathExtractor : RegistryDataExtractionBase
    {
        #region Overridden members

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
                // Each entry is written to its own .reg file whose name is the first argument, so
                // the names must be unique.
                return new List<RegistryDataExtractionInfo>
                           {
                               new RegistryDataExtractionInfo(@"HKLM_IE_Toolbar",
                                                              CommonMsIeConstants.HKLMMsIeBasePath + @"\Toolbar"),

                               new RegistryDataExtractionInfo(@"HKCU_IE_Toolbar",
                                                              CommonMsIeConstants.HKCUMsIeBasePath + @"\Toolbar"),


                               new RegistryDataExtractionInfo(@"HKLM_IE_Explorer_Bars",
                                                              CommonMsIeConstants.HKLMMsIeBasePath + @"\Explorer Bars"),

                               new RegistryDataExtractionInfo(@"HKCU_IE_Explorer_Bars",
                                                              CommonMsIeConstants.HKCUMsIeBasePath + @"\Explorer Bars"),

                               new RegistryDataExtractionInfo(@"HKLM_IE_MenuExt",
                                                              CommonMsIeConstants.HKLMMsIeBasePath + @"\MenuExt"),
                             
                               new RegistryDataExtractionInfo(@"HKCU_IE_MenuExt",
                                                              CommonMsIeConstants.HKCUMsIeBasePath + @"\MenuExt"),

                               new RegistryDataExtractionInfo(@"HKLM_IE_Extensions",
                                                              CommonMsIeConstants.HKLMMsIeBasePath + @"\Extensions"),
                           };
            }
        }

        protected override string BaseDirectory
        {
            get
            {
                return @"Microsoft Internet Explorer\Extensions (registry images)";
            }
        }
       
        #endregion
    }
}
