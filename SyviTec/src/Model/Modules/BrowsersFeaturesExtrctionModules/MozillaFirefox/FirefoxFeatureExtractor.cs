using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MozillaFirefox
{
    [Export(typeof(Module))]
    public sealed class FirefoxFeatureExtractor : BrowserFeatureExtractionBase
    {
        #region Fields

        private readonly List<FirefoxPreferencesJsParser> _innerPreferencesJsParsers = new List<FirefoxPreferencesJsParser>();


        #endregion Fields

        #region .ctor

        public FirefoxFeatureExtractor()
        {
            // Enabled is read in the constructor, so the profile list is fixed when the object is
            // created; profiles added later are not seen.
            if (Enabled)
            {
                foreach (String prefJsFileName in FirefoxFilesCollector.GetPrefJsFiles())
                {
                    try
                    {
                        _innerPreferencesJsParsers.Add(new FirefoxPreferencesJsParser(prefJsFileName));
                    }
                    catch (FileNotFoundException ex)
                    {
                        // A missing prefs file is logged and skipped; other exceptions stop the
                        // object from being built.
                        Logger.WriteError(ex.ToString());
                    }
                }
            }
        }

        #endregion .ctor

        #region Overriden and overrided members

        protected override void ExtractHomePage()
        {
            WriteTextToHomepageFile(ExtractPreference("browser.startup.homepage"));
        }

        protected override void ExtractSearchOptions()
        {
            WriteTextToSearchOptionsFile(ExtractPreference("browser.search.selectedEngine"));
        }

        /// <summary>
        /// Used for any preference name, not just search; it builds one line per profile file that
        /// sets the option.
        /// </summary>
        private string ExtractPreference(string optionName)
        {
            var stringBuilder = new StringBuilder();

            foreach (FirefoxPreferencesJsParser preferencesJsParser in _innerPreferencesJsParsers)
            {
                if (preferencesJsParser.user_pref.ContainsKey(optionName))
                {
                    stringBuilder.AppendFormat("{1}:\"{2}\" was extracted from this file: \"{0}\" ." + Environment.NewLine, preferencesJsParser.JSFileName, optionName, preferencesJsParser.user_pref[optionName]);
                }
            }
            // Returns an empty string when no file sets the option, so the caller still writes a
            // single blank line.
            return stringBuilder.ToString();
        }

        protected override void ExtractNonDefaultSettings()
        {

        }

        protected override void ExtractInstalledExtensions()
        {

        }

        protected override string BaseDirectory
        {
            get
            {
                return "Mozilla Firefox";
            }
        }
        #endregion

        #region

        public override Boolean Enabled
        {
            get
            {
                return base.Enabled && Directory.Exists(FirefoxCommonConstants.FFProfilesPath);
            }

            set
            {
                base.Enabled = value;
            }
        }
        #endregion//Properties
    }
}
