/*
 * Manages the two hidden work folders, TempPath and DllCachePath. CreateTempEnvironment makes any
 * that are missing, ClearTempEnvironment empties them but keeps them, and RollBackTempEnvironment
 * deletes them with their contents.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace SyviTec.Model
{
    // ReSharper disable once ClassNeverInstantiated.Global
    // ReSharper disable once InconsistentNaming
    public class MGsiEnvironment
    {
        /// <summary>
        /// The paths are read once during static initialization, so later changes to the
        /// MGsiCoreEnvironment fields are not seen here.
        /// </summary>
        public static readonly List<string> EnvironmentList = new List<string>
        {
            MGsiCoreEnvironment.TempPath, MGsiCoreEnvironment.DllCachePath
        };

        public static void CreateTempEnvironment()
        {
            EnvironmentList.ForEach(curDir =>
            {
                if (!Directory.Exists(curDir))
                {
                    var dirInfo = Directory.CreateDirectory(curDir);
                    // Only newly created folders are marked hidden. Existing ones keep their
                    // attributes.
                    dirInfo.Attributes |= FileAttributes.Hidden;
                }

            }
            );
        }

        public static void ClearTempEnvironment()
        {
            foreach (var dirPath in EnvironmentList)
            {
                if (Directory.Exists(dirPath))
                {
                    var directories = Directory.GetDirectories(dirPath);
                    directories.ToList().ForEach(d =>
                    {
                        // The Exists checks skip entries that disappear between listing and
                        // deletion.
                        if (Directory.Exists(d))
                            Directory.Delete(d, true);
                    });

                    var files = Directory.GetFiles(dirPath);
                    files.ToList().ForEach(f =>
                    {
                        if (File.Exists(f))
                            File.Delete(f);
                    });
                }
            }
        }

        public static void RollBackTempEnvironment()
        {
            EnvironmentList.ForEach(curDir =>
                                        {
                                            if (Directory.Exists(curDir))
                                                Directory.Delete(curDir, true);
                                        }
                );
        }
    }
}
