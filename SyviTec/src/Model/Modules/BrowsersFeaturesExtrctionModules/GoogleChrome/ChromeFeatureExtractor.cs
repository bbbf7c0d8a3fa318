using System;
using SyviTec.Model.CommonUtilites.Logging;
using System.Linq;
using SyviTec.Model.CommonUtilites;
using Newtonsoft.Json.Linq;
using SyviTec.IEF;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules;
using Path = System.IO.Path;
using File = System.IO.File;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.GoogleChrome
{
    [Export(typeof(Module))]
    public sealed class ChromeFeatureExtractor : BrowserFeatureExtractionBase
    {
        #region Fields

        /// <summary>
        /// Only the Default profile is read; any other Chrome profiles are not examined.
        /// </summary>
        public static readonly string ChromeDefaultPreferencesBasePath = Path.Combine(CommonConstants.LocalApplicationData, @"Google\Chrome\User Data\Default");

        /// <summary>
        /// Полный путь к файлу, содержащему настройки браузера. Используется для получения:
        /// 1.Домашей страницы
        /// 2.Установленных плагинов
        /// 3.Сырого набора файлов для последующего анализа
        /// </summary>
        public static readonly string ChromePreferencesPath = Path.Combine(ChromeDefaultPreferencesBasePath, PreferencesFileName);

        public const string PreferencesFileName = @"Preferences";

        /// <summary>
        /// Полный путь к файлу, содержщащему МАС-адреса настроек браузера. Используется для получения:
        /// 1.Настроек поиска
        /// </summary>
        public static readonly string ChromeSecurePreferencesPath = Path.Combine(ChromeDefaultPreferencesBasePath, SecurePreferencesFileName);

        public const string SecurePreferencesFileName = @"Secure Preferences";

        #endregion Fields

        #region Properties

        private JObject PreferencesRoot
        {
            get
            {
                // Each read of this property reads and parses the file again, so one method may
                // parse it several times.
                return GetRootObjectFromJsonFile(ChromePreferencesPath);
            }
        }

        #endregion Properties

        #region Overriden members

        protected override void ExtractHomePage()
        {
            // A null result means the file is missing; a malformed file makes JObject.Parse throw,
            // which the base class records.
            if (PreferencesRoot != null)
            {
                Logger.WriteLog("Extraction of information about Google Chrome home pages has started.");
                JToken homepageTokenValue;
                // Each value is written only when its key is present at the top level of the JSON.
                if (PreferencesRoot.TryGetValue("homepage", out homepageTokenValue))
                    WriteTextToHomepageFile(String.Format("homepage:\"{0}\"", homepageTokenValue.Value<String>()));

                JToken homepageIsNewTabToken;
                if (PreferencesRoot.TryGetValue("homepage_is_newtabpage", out homepageIsNewTabToken))
                    WriteTextToHomepageFile(String.Format("homepage_is_newtabpage:\"{0}\"", homepageIsNewTabToken.Value<String>()));

                Logger.WriteSeparator();
            }
        }

        protected override void ExtractSearchOptions()
        {
            if (PreferencesRoot != null)
            {
                Logger.WriteLog("Preferences of json root object are loaded.");

                // A dotted JSONPath: default_search_provider_data is the object and
                // template_url_data is its child.
                JToken searchProviderSearchToken = PreferencesRoot.SelectToken("default_search_provider_data.template_url_data");

                if (searchProviderSearchToken != null)
                {
                    WriteTextToSearchOptionsFile(searchProviderSearchToken.ToString());

                    Logger.WriteLog("Default search provider for Google Chrome found successfully.");
                    Logger.WriteSeparator();
                }
                else
                {
                    Logger.WriteLog("Default search provider for Google Chrome not found.");
                }
            }
        }

        protected override void ExtractNonDefaultSettings()
        {
            string destinationFileName = System.IO.Path.Combine(LogFileBasePath, PreferencesFileName);
            // File.Copy without overwrite throws if the file is already in the output folder, for
            // example from an earlier run.
            System.IO.File.Copy(ChromePreferencesPath, destinationFileName);
            Logger.WriteLog("Copy file from \"{0}\" to \"{1}\"", ChromePreferencesPath, destinationFileName);
            Logger.WriteSeparator();
        }

        protected override void ExtractInstalledExtensions()
        {
            if (PreferencesRoot != null)
            {
                Logger.WriteLog("Extraction of information about Google Chrome home pages has started.");

                //получаем значения в тегэ settings (часть запуска расширений)
                var extensionSettings = PreferencesRoot.SelectToken("extensions.settings");
                // Each child of extensions.settings is a property keyed by the extension id.
                if (extensionSettings != null && extensionSettings.Any())
                {
                    foreach (var item in extensionSettings)
                    {
                        // item.Path is the full JSONPath of that property, so this builds
                        // "extensions.settings.<id>.manifest.name".
                        var descriptionPath = item.Path + ".manifest.name";
                        var descriptionToken = PreferencesRoot.SelectToken(descriptionPath);

                        // Extensions with no manifest name are skipped.
                        if (descriptionToken != null)
                        {
                            WriteTextToPluginsFile(descriptionToken.Value<string>());
                        }

                    }
                }
                Logger.WriteSeparator();
            }
        }

        public override bool Enabled
        {
            get
            {
                // Stays false while the Chrome preferences file is missing, whatever value was
                // set.
                return base.Enabled && File.Exists(ChromePreferencesPath);
            }

            set
            {
                base.Enabled = value;
            }
        }
        #endregion

        #region Private methods

        protected override string BaseDirectory
        {
            get
            {
                return "Google Chrome";
            }
        }

        private JObject GetRootObjectFromJsonFile(string filePath)
        {
            Logger.WriteSeparator();
            if (File.Exists(filePath))
            {
                Logger.WriteLog("File \"{0}\" found.", filePath);
                return JObject.Parse(File.ReadAllText(filePath));
            }
            else
            {
                Logger.WriteLog("The \"{0}\" file was not found. Google Chrome might not be installed.", filePath);
                return null;
            }
        }
        #endregion
    }
}
