using System;
using SyviTec.Model.CommonUtilites;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MozillaFirefox
{
    public class FirefoxCommonConstants
    {
        /// <summary>
        /// Profiles are in the roaming application data folder, unlike Chrome, which uses local
        /// data.
        /// </summary>
        public static readonly string FFProfilesPath = System.IO.Path.Combine(CommonConstants.ApplicationData, @"Mozilla\Firefox\Profiles");

        public static readonly String PrefsSearchPattern = "prefs.js";

        public static readonly String UserSearchPattern = "user.js";

        public FirefoxCommonConstants()
        {

        }
    }
}
