using Microsoft.Win32;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MicrosoftInternetExplorer
{
    public static class CommonMsIeConstants
    {
        /// <summary>
        /// The leading backslash lets a hive name be put in front of this path to form a full key
        /// path.
        /// </summary>
        public static readonly string MsIeBasePath = @"\Software\Microsoft\Internet Explorer";

        /// <summary>
        /// Registry.LocalMachine converts to its name, HKEY_LOCAL_MACHINE, giving a full key path
        /// as a string.
        /// </summary>
        public static readonly string HKLMMsIeBasePath = Registry.LocalMachine + MsIeBasePath;

        public static readonly string HKCUMsIeBasePath = Registry.CurrentUser + MsIeBasePath;
    }
}
