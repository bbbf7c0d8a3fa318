namespace SyviTec.Model.Modules.FilesProcessingModules.ServiceStuctures
{
    /// <summary>
    /// One search template of a files module: the pattern, the data handed to the collect action
    /// (the destination subfolder for the copying modules) and whether WOW64 file system
    /// redirection is turned off during the search.
    /// </summary>
    public class SearchFileInfo
    {
        public SearchFileInfo(string searchPattern)
            : this(searchPattern, string.Empty, false)
        {
        }

        public SearchFileInfo(string searchPattern, object additionalData, bool disableWow64Redirect)
        {
            SearchPattern = searchPattern;
            AdditionalData = additionalData;
            DisableWow64Redirect = disableWow64Redirect;
        }

        public string SearchPattern { get; private set; }

        public object AdditionalData { get; private set; }

        public bool DisableWow64Redirect { get; private set; }

        public override string ToString()
        {
            return string.Format("SearchPattern: \"{0}\" AdditionalData: \"{1}\" DisableWow64Redirect: {2}",
                SearchPattern, AdditionalData, DisableWow64Redirect);
        }
    }
}
