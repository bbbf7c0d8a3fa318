using System.IO;

namespace SyviTec.Model.CommonUtilites.StandardClassesExtensions
{
    public static partial class PathUtilites
    {
        /// <summary>
        /// True when the path holds a separator that GetDirSeparator accepts.
        /// </summary>
        public static bool IsFileNameContainsPathsSeparators(string filePath)
        {
            return filePath.ContainsChar(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
