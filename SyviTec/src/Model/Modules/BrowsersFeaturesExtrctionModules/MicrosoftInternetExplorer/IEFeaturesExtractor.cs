using System;
using System.IO;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites.WinRegistry;
using SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules;
using SyviTec.Properties;
using SyviTec.RegistryImages;
using Microsoft.Win32;
using SyviTec.IEF;
using Path = System.IO.Path;

namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MicrosoftInternetExplorer
{
    [Export(typeof(Module))]
    internal class IEFeaturesExtractor : BrowserFeatureExtractionBase
    {
        #region Fields

        private const string StartPageRegistryValueName = @"Start Page";

        private const string SecondaryStartPagesRegistryValueName = @"Secondary Start Pages";

        private static readonly string HKCU_IESettingsRegistryPath = Registry.CurrentUser + @"\Software\Microsoft\Internet Explorer\Main";

        /// <summary>
        /// Default and obtained images are kept in the DLL cache folder, not in the report folder,
        /// and each run overwrites them.
        /// </summary>
        private static readonly string HKLM_DefaultsPath = Path.Combine(MGsiCoreEnvironment.DllCachePath, "HKLM_IE_DEFAULTS.reg");

        private static readonly string HKLM_ObtainedPath = Path.Combine(MGsiCoreEnvironment.DllCachePath, "HKLM_IE_OBTAINED.reg");

        private static readonly string HKCU_DefaultsPath = Path.Combine(MGsiCoreEnvironment.DllCachePath, "HKCU_IE_DEFAULTS.reg");

        private static readonly string HKCU_ObtainedPath = Path.Combine(MGsiCoreEnvironment.DllCachePath, "HKCU_IE_OBTAINED.reg");

        #endregion

        #region Overriden members

        public override ModulePriority Priority
        {
            get
            {
                return ModulePriority.Low;
            }
        }

        protected override void ExtractHomePage()
        {
            GetPrimaryHomePage();
            GetSecondaryHomePages();
        }

        private void GetPrimaryHomePage()
        {
            var startPageRegValuePresent =
               WinRegistry.ValueExists(HKCU_IESettingsRegistryPath, StartPageRegistryValueName);

            if (startPageRegValuePresent)
            {

                WriteTextToHomepageFile("Primary start page:");
                var startPageRegValue = (string)WinRegistry.GetValue(HKCU_IESettingsRegistryPath, StartPageRegistryValueName);
                // The extra newline leaves a blank line after the primary page in the report.
                WriteTextToHomepageFile(startPageRegValue + Environment.NewLine);
            }
        }

        private void GetSecondaryHomePages()
        {
            var secondaryStartPagesPresent =
                WinRegistry.ValueExists(HKCU_IESettingsRegistryPath, SecondaryStartPagesRegistryValueName);

            if (secondaryStartPagesPresent)
            {
                WriteTextToHomepageFile("Secondary start pages:");
                WriteTextToHomepageFile(GetSecondaryHomePagesString());
            }
        }

        private static String GetSecondaryHomePagesString()
        {
            var valueType = WinRegistry.GetValueType(HKCU_IESettingsRegistryPath, SecondaryStartPagesRegistryValueName);

            switch (valueType)
            {
                // Multi-string values give one page per line.
                case RegistryValueKind.MultiString:
                    return string.Join(Environment.NewLine,
                        (string[])WinRegistry.GetValue(HKCU_IESettingsRegistryPath, SecondaryStartPagesRegistryValueName));

                case RegistryValueKind.String:
                    return ((string)WinRegistry.GetValue(HKCU_IESettingsRegistryPath, SecondaryStartPagesRegistryValueName));

                default:
                    // Any other value kind throws; the base class records the error, and the lines
                    // written earlier in the file stay in place.
                    throw new Exception(String.Format("Invalid type of registry value  {0}: {1}", SecondaryStartPagesRegistryValueName, valueType));
            }
        }

        protected override void ExtractSearchOptions()
        {

        }

        protected override void ExtractNonDefaultSettings()
        {
            // The default images must be written before they are compared; they come from embedded
            // resources.
            UnloadMsIeDefaultSettingsToCache();
            WinRegistry.Export(HKLM_ObtainedPath, CommonMsIeConstants.HKLMMsIeBasePath);
            String hklmDifferenceFilePath = Path.Combine(LogFileBasePath, "MsIe_HKLM_SettingDifference.txt");
            // The HKLM branch is exported and compared before the HKCU branch, so a failure in the
            // HKLM part means the HKCU difference is not produced.
            TakeSettingsDifference(HKLM_DefaultsPath, HKLM_ObtainedPath, hklmDifferenceFilePath);

            WinRegistry.Export(HKCU_ObtainedPath, CommonMsIeConstants.HKCUMsIeBasePath);
            String hkcuDifferenceFilePath = Path.Combine(LogFileBasePath, "MsIe_HKCU_SettingDifference.txt");
            TakeSettingsDifference(HKCU_DefaultsPath, HKCU_ObtainedPath, hkcuDifferenceFilePath);
        }

        protected override void ExtractInstalledExtensions()
        {

        }

        protected override string BaseDirectory
        {
            get { return @"Microsoft Internet Explorer"; }
        }
        #endregion

        #region Private methods
        private void UnloadMsIeDefaultSettingsToCache()
        {
            File.WriteAllText(HKLM_DefaultsPath, Resources.HKLM_IE_DEFAULTS);
            File.WriteAllText(HKCU_DefaultsPath, Resources.HKCU_IE_DEFAULTS);
        }
        private void TakeSettingsDifference(string defaultSettingsFilePath, string obtainedSettingsFilePath, string differenceFilePath)
        {
            var obtainedImage = RegistryTreeImage.Import(new RegistryTreeImageFromFileTextImporter(obtainedSettingsFilePath));
            var defaultImage = RegistryTreeImage.Import(new RegistryTreeImageFromFileTextImporter(defaultSettingsFilePath));

            // The default image is passed first and the obtained image second.
            RegistryTreeImage differenceImage = RegistryDifference.GetTreeDifference(defaultImage, obtainedImage);
            new RegistryTreeImageToFileExporter(differenceFilePath).ExportRegistryTreeImage(differenceImage);
        }
        #endregion
    }
}
