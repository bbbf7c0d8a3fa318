/*
 * Base class for storage back ends that fill and save module configurations. LoadFromFile creates
 * an empty configuration of the requested type, has the subclass's Load fill it, and then stores
 * this storage on it through its SettingsStorage property.
 */
using SyviTec.Model.ModulesInfrastructure;

namespace SyviTec.Model.CommonInterfaces
{
    public abstract class SettingsStorage
    {
        public TModuleConfiguration LoadFromFile<TModuleConfiguration>(string fileName)
            where TModuleConfiguration : ModuleConfiguration, new()
        {
            TModuleConfiguration moduleConfiguration = new TModuleConfiguration();
            Load(moduleConfiguration);
            // Assigned only after Load returns, so Load works on a configuration whose
            // SettingsStorage this method has not yet set.
            moduleConfiguration.SettingsStorage = this;

            return moduleConfiguration;
        }

        protected abstract void Load(ModuleConfiguration configuration);

        public abstract void Save(ModuleConfiguration configuration);

        private event System.EventHandler CurrentModuleDataExtractionProgressChanged;

        protected virtual void OnCurrentModuleDataExtractionProgressChanged()
        {
            System.EventHandler handler = CurrentModuleDataExtractionProgressChanged;
            if (handler != null)
            {
                handler(this, System.EventArgs.Empty);
            }
        }
    }
}
