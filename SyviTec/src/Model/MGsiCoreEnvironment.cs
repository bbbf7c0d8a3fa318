using System.IO;
using SyviTec.Model.CommonUtilites;

namespace SyviTec.Model
{
    // ReSharper disable once InconsistentNaming
    public static class MGsiCoreEnvironment
    {
        // ReSharper disable once FieldCanBeMadeReadOnly.Global
        // ReSharper disable once InconsistentNaming
        public static string TempPath = Path.Combine(CommonConstants.LocalTempPath, "GetSystemInfo");

        // ReSharper disable once FieldCanBeMadeReadOnly.Global
        public static string DllCachePath = Path.Combine(CommonConstants.LocalTempPath, "GetSystemInfoDllCache");

        /// <summary>
        /// The core service log lives beside the temp folders, not inside them, so clearing them
        /// leaves it in place.
        /// </summary>
        public static readonly string CoreServiceLog = Path.Combine(CommonConstants.LocalTempPath, "GetSystemInfoCore.log");
    }
}
