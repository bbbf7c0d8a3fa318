using System;
using System.IO;

namespace SyviTec.Model.CommonUtilites
{
    public class CommonConstants
    {
        private const string TempFolderName = "Temp";

        /// <summary>
        /// The Windows folder is taken as the parent of the system folder, and the drive root is
        /// derived from it.
        /// </summary>
        public static readonly string WindowsPath = Directory.GetParent(Environment.GetFolderPath(Environment.SpecialFolder.System)).FullName;

        public static readonly string RootCatalog = Path.GetPathRoot(WindowsPath);

        public static readonly string System = Environment.GetFolderPath(Environment.SpecialFolder.System);

        /// <summary>
        /// Both Program Files paths are built from the system drive root rather than read from the
        /// environment, so they assume the default folder names.
        /// </summary>
        public static readonly string ProgramFiles = Path.Combine(RootCatalog, "Program Files");

        public static readonly string ProgramFilesX86 = Path.Combine(RootCatalog, "Program Files (x86)");

        public static readonly string WindowsTemp = Path.Combine(WindowsPath, "Temp");

        public static readonly string ApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        public static readonly string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public static readonly string LocalApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        /// <summary>
        /// Read from the TEMP variable, so this is null when the variable is unset, and the paths
        /// combined from it then throw.
        /// </summary>
        public static readonly string LocalTempPath = Environment.GetEnvironmentVariable("TEMP");

        public static readonly string CommonDoucments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// LocalSettings is the parent of the local application data folder; the two Temp paths
        /// below cover both folder layouts.
        /// </summary>
        public static readonly string LocalSettings = Directory.GetParent(LocalApplicationData).FullName;

        public static readonly string HardcodeLocalTemp = Path.Combine(LocalApplicationData, TempFolderName);

        public static readonly string HardcodeLocalTempWinXP = Path.Combine(LocalSettings, TempFolderName);

        public static readonly string ComputerName = Environment.MachineName;

        /// <summary>
        /// Two hundred dashes followed by a newline, used to split log sections.
        /// </summary>
        public static readonly string LogSeparator = new string('-', 200) + Environment.NewLine;
    }
}
