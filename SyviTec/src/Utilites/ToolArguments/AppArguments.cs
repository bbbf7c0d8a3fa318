namespace SyviTec.Utilites.ToolArguments
{
    /// <summary>
    /// The command line of the tool: the first argument is the report path.
    /// </summary>
    public class AppArguments
    {
        /// <summary>
        /// Null when no path is given, so the default report path is used.
        /// </summary>
        public string OutputPath;

        public AppArguments(string[] args)
        {
            OutputPath = args.Length > 0 ? args[0] : null;
        }
    }
}
