namespace SyviTec.Model.Modules.RegistryDataExtractionModules.ServiceStuctures
{
    /// <summary>
    /// A registry branch to export and the name of the .reg file it goes to.
    /// </summary>
    public class RegistryDataExtractionInfo
    {
        public RegistryDataExtractionInfo(string exportFileName, string registryPath)
        {
            ExportFileName = exportFileName;
            RegistryPath = registryPath;
        }

        public string ExportFileName { get; private set; }

        public string RegistryPath { get; private set; }
    }
}
