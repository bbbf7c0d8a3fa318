using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyviTec.Model.CommonUtilites.AvpCom
{
    /// <summary>
    /// Finds the product's command-line tools and asks them which profiles an option accepts.
    /// </summary>
    public static class AvpComHelper
    {
        private const string AvpComFileName = "avp.com";
        private const string ProductsFolderName = "Daldario Lab";
        private const string ProfilesListHeader = "Available profiles:";

        /// <summary>
        /// Every avp.com in a product folder of Daldario Lab under both Program Files folders.
        /// </summary>
        public static IEnumerable<string> GetAvpComPaths()
        {
            return new[] { CommonConstants.ProgramFiles, CommonConstants.ProgramFilesX86 }
                .Select(programFiles => Path.Combine(programFiles, ProductsFolderName))
                .Where(Directory.Exists)
                .SelectMany(Directory.GetDirectories)
                .Select(productFolder => Path.Combine(productFolder, AvpComFileName))
                .Where(File.Exists)
                .ToList();
        }

        /// <summary>
        /// Runs "avp.com HELP option" and returns the profile names listed under its "Available
        /// profiles:" line, one a line, up to a blank line. isValidCommand is false when the tool
        /// prints no such list, as an older avp.com does.
        /// </summary>
        public static IEnumerable<string> GetAvailableProfilesForAvpCommand(string avpComFileName, string option, out bool isValidCommand)
        {
            var lines = CommandPromptUtils.GetProgramOutput(avpComFileName, "HELP " + option)
                .Split('\n')
                .Select(line => line.Trim())
                .ToList();

            var headerIndex = lines.IndexOf(ProfilesListHeader);
            isValidCommand = headerIndex >= 0;
            if (!isValidCommand)
                return Enumerable.Empty<string>();

            return lines.Skip(headerIndex + 1).TakeWhile(line => line.Length > 0).ToList();
        }
    }
}
