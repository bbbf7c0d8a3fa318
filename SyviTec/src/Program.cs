using SyviTec.Model;
using SyviTec.Utilites.ToolArguments;

namespace SyviTec
{
    internal static class Program
    {
        /// <summary>
        /// SyviTec.exe [report path]: collects the data silently into one zip report.
        /// </summary>
        private static void Main(string[] args)
        {
            var controller = new SilentController.SilentController(new MGsiApplication(), new AppArguments(args));
            controller.StartDataExtraction();
        }
    }
}
