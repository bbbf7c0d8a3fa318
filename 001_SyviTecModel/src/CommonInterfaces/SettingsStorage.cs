using System;
using System.Security;
using SyviTec.Model.CommonUtilites.Effects.CPUPriority;

namespace SyviTec.Model.CommonInterfaces
{
    public abstract class SettingsStorage
    {
        public abstract void Save(ModuleConfiguration configuration);

        public TModuleConfiguration LoadFromFile<TModuleConfiguration>(string fileName)
            where TModuleConfiguration : ModuleConfiguration, new()
        {
            // The new instance is filled by the derived Load before this storage is attached to
            // it; fileName is not read here.
            var result = new TModuleConfiguration();

            Load(result);

            result.SettingsStorage = this;
			
            return result;
        }

        protected abstract void Load(ModuleConfiguration configuration);

        #region Events

        event EventHandler CurrentModuleDataExtractionProgressChanged;

        protected virtual void OnCurrentModuleDataExtractionProgressChanged()
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handler = CurrentModuleDataExtractionProgressChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
