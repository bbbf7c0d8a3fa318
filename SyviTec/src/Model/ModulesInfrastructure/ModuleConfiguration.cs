using SyviTec.Model.CommonInterfaces;

namespace SyviTec.Model.ModulesInfrastructure
{
    /// <summary>
    /// A module's settings, linked to the storage that loaded them.
    /// </summary>
    public class ModuleConfiguration
    {
        public SettingsStorage SettingsStorage { get; set; }
    }
}
