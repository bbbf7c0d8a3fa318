using System.Configuration;

namespace SyviTec.Model
{
    /// <summary>
    /// Reads the program's own config file (SyviTec.exe.config): each appSettings key is a module
    /// class name and its value switches that module on (true) or off (false).
    /// </summary>
    public class MainApplicationConfiguration
    {
        private readonly MGsiApplication _application;

        public MainApplicationConfiguration(MGsiApplication application)
        {
            _application = application;
        }

        /// <summary>
        /// A module with no key keeps its own Enabled value.
        /// </summary>
        public void SetModulesEnablePropertyFromConfigFile()
        {
            var settings = ConfigurationManager.OpenExeConfiguration(typeof(MainApplicationConfiguration).Assembly.Location).AppSettings.Settings;

            foreach (var module in _application.AvailableModules)
            {
                var setting = settings[module.GetType().Name];
                if (setting != null)
                    module.Enabled = bool.Parse(setting.Value);
            }
        }
    }
}
