/*
 * Computes well-known Windows folder paths and machine values once, when the class is first used,
 * from environment variables and special folders. Several paths are built from others, such as the
 * drive root of the Windows folder and Temp subfolders.
 */
using System;
using System.IO;

namespace SyviTec.Model.CommonUtilites
{
    public class CommonConstants
    {
        /// <summary>
        /// Read from the windir environment variable, e.g. C:\Windows; null when that variable is not
        /// defined.
        /// </summary>
        public static readonly string WindowsPath = global::System.Environment.GetEnvironmentVariable("windir");
        /// <summary>
        /// Drive root of WindowsPath: C:\Windows gives C:\, and both Program Files paths below are
        /// built from it.
        /// </summary>
        public static readonly string RootCatalog = Path.GetPathRoot(WindowsPath);
        public static readonly string System = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.System);
        /// <summary>
        /// If windir is undefined, WindowsPath and RootCatalog are null, and this Path.Combine
        /// throws, so the type fails to initialise.
        /// </summary>
        public static readonly string ProgramFiles = Path.Combine(RootCatalog, "Program Files");
        public static readonly string ProgramFilesX86 = Path.Combine(RootCatalog, "Program Files (x86)");
        public static readonly string WindowsTemp = Path.Combine(WindowsPath, TempFolderName);
        public static readonly string ApplicationData = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.ApplicationData);
        public static readonly string CommonApplicationData = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.CommonApplicationData);
        public static readonly string LocalApplicationData = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.LocalApplicationData);
        public static readonly string LocalTempPath = global::System.Environment.GetEnvironmentVariable("TEMP");
        public static readonly string MyDocuments = global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.Personal);
        /// <summary>
        /// Parent folder of the local application data folder; HardcodeLocalTempWinXP puts Temp
        /// under it.
        /// </summary>
        public static readonly string LocalSettings = Directory.GetParent(LocalApplicationData).FullName;
        public static readonly string HardcodeLocalTemp = Path.Combine(LocalApplicationData, TempFolderName);
        public static readonly string HardcodeLocalTempWinXP = Path.Combine(LocalSettings, TempFolderName);
        public static readonly string ComputerName = global::System.Environment.MachineName;
        /// <summary>
        /// Two hundred dashes followed by the platform newline.
        /// </summary>
        public static readonly string LogSeparator = new string('-', 200) + global::System.Environment.NewLine;

        /// <summary>
        /// This is a const, so the fields above can use it. A static readonly field here would
        /// still be null when their initializers run in textual order.
        /// </summary>
        private const string TempFolderName = "Temp";
    }
}
