using System.IO;
using System.Security;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.Effects.CPUPriority;

namespace SyviTec.Model
{
    public static class MGsiCoreEnvironment
    {
        /// <summary>
        /// Every module's output goes under this folder, and it is what gets zipped; it is built
        /// from TEMP, so it throws when TEMP is unset.
        /// </summary>
        public static string TempPath = Path.Combine(CommonConstants.LocalTempPath, "GetSystemInfo");

        public static string DllCachePath = Path.Combine(CommonConstants.LocalTempPath, "GetSystemInfoDllCache");

        public static readonly string CoreServiceLog = Path.Combine(CommonConstants.LocalTempPath, "GetSystemInfoCore.log");
    }
}
