using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.CommonUtilites.WinApi;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace SyviTec.Model.CommonUtilites.StandardClassesExtensions
{
    public static partial class PathUtilites
    {
        /// <summary>
        /// 32767 characters is the longest path the Windows wide-character file functions accept.
        /// </summary>
        public static readonly long MaxPathLength = 32767;
        public static readonly int MaxNtfsPathPartLength = 255;
        public static readonly int MaxFat32PathPartLength = 255;
        public static readonly string AllFilesSearchPattern = "*.*";
        public static readonly string[] MaskCharacters = new[] { "*", "?" };

        /// <summary>
        /// Returns the text before the last separator, trimmed, e.g. C:\test\win\*.exe gives
        /// C:\test\win. Throws ArgumentException when the path has no separator.
        /// </summary>
        public static string GetDirectoryOfFile(string filePath)
        {
            // Backslash wins when a path holds both kinds of separator, so a mixed path is split
            // only on backslashes.
            return filePath.BeforeLast(GetDirSeparator(filePath));
        }

        /// <summary>
        /// Returns the text after the last separator, trimmed, e.g. C:\test\win\*.exe gives *.exe.
        /// </summary>
        public static string GetFileName(string filePath)
        {
            return filePath.AfterLast(GetDirSeparator(filePath));
        }

        public static char GetDirSeparator(string filePath)
        {
            if (filePath.ContainsChar(Path.DirectorySeparatorChar))
            {
                return Path.DirectorySeparatorChar;
            }

            if (filePath.ContainsChar(Path.AltDirectorySeparatorChar))
            {
                return Path.AltDirectorySeparatorChar;
            }

            throw new ArgumentException("Path must contain \"\\\" or \"/\" symbols.");
        }

        /// <summary>
        /// Each pattern opens its own search handle, which is closed after its matches are read.
        /// Only bare file names are returned.
        /// </summary>
        public static IEnumerable<string> GetFilesByPatternsNative(IEnumerable<string> patterns)
        {
            var filePaths = new List<string>();

            foreach (string filePattern in patterns)
            {
                NativeMethods.Win32FindData fileData;

                IntPtr searchHandle = NativeMethods.FindFirstFile(filePattern, out fileData);
                if (searchHandle.Equals(NativeMethods.InvalidHandleValue))
                {
                    continue;
                }

                filePaths.Add(fileData.cFileName);
                while (NativeMethods.FindNextFile(searchHandle, out fileData))
                {
                    filePaths.Add(fileData.cFileName);
                }

                NativeMethods.FindClose(searchHandle);
            }

            return filePaths;
        }

        /// <summary>
        /// Matches of all patterns are joined in pattern order; duplicates are kept.
        /// </summary>
        public static IEnumerable<string> GetFilesByPattern(IEnumerable<string> patterns, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            List<string> pathsList = new List<string>();
            patterns.ToList().ForEach(pattern => pathsList.AddRange(GetFilesByPattern(pattern, searchOption)));

            return pathsList;
        }

        /// <summary>
        /// Method searches files by pattern with * and ? characters.
        /// </summary>
        /// <param name="pattern">c:\test\win\*.exe</param>
        /// <param name="searchOption"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetFilesByPattern(this string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            // The directory part may hold wildcards itself; every matching folder is searched for
            // the file part.
            string containingDir = GetDirectoryOfFile(pattern);
            IEnumerable<string> dirPathsCollection = GetDirectoriesByPattern(containingDir, searchOption);
            string filePattern = GetFileName(pattern);
            List<string> filePaths = new List<string>();

            foreach (string basePath in dirPathsCollection)
            {
                try
                {
                    //Non-Existance of Folder will throw  DirectoryNotFoundException or FileNotFoundException
                    filePaths.AddRange(Directory.GetFiles(basePath, filePattern, searchOption));
                }
                catch (Exception ex)
                {
                    Logger.WriteWarning("An exception skipped: {0}", ex);
                    // The first empty string is the category, so {0} is empty and {1} is basePath.
                    Logger.WriteLine("{0} for files search for path {1}", String.Empty, String.Empty, basePath);
                }
            }

            return filePaths;
        }

        /// <summary>
        /// A pattern without separators gets a trailing one, so it splits into the name plus an
        /// empty last part.
        /// </summary>
        public static IEnumerable<string> GetDirectoriesByPattern(string dirPattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            if (!IsFileNameContainsPathsSeparators(dirPattern))
            {
                dirPattern += Path.DirectorySeparatorChar;
            }

            // The first part, e.g. the drive C:, is taken as literal; matching starts at index 1.
            string[] pathParts = dirPattern.Split(GetDirSeparator(dirPattern));
            var resultDirs = new List<string>();

            InnerGetDirectoriesByPattern(pathParts[0], pathParts, 1, resultDirs, searchOption);

            return resultDirs;
        }

        /// <summary>
        /// Walks the path parts one level at a time, expanding the wildcard of part partIndex inside
        /// basePath. An empty part matches every subfolder, but only with AllDirectories. Errors
        /// are logged per folder, so one unreadable folder does not stop the others.
        /// </summary>
        private static void InnerGetDirectoriesByPattern(
            string basePath, string[] pathParts, int partIndex, List<string> resultDirs, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            try
            {
                // Appends a separator so a drive part such as C: becomes the root C:\ rather than
                // the current folder of that drive.
                basePath += Path.DirectorySeparatorChar; //Add slash for diectrection search.
                string[] directories;

                if (String.IsNullOrEmpty(pathParts[partIndex]))
                {
                    if (searchOption == SearchOption.TopDirectoryOnly)
                    {
                        return;
                    }

                    directories = Directory.GetDirectories(basePath, "*");
                }
                else
                {
                    directories = Directory.GetDirectories(basePath, pathParts[partIndex]);
                }

                foreach (string dir in directories)
                {
                    try
                    {
                        if (IsThisLevelOfDirHierarchyLast(pathParts, partIndex, searchOption))
                        {
                            resultDirs.Add(dir);
                        }
                        else
                        {
                            // The search option is not passed on, so deeper levels use
                            // TopDirectoryOnly.
                            InnerGetDirectoriesByPattern(dir, pathParts, partIndex + 1, resultDirs);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteError("An exception occurred {0} for path: {1}.", ex, dir);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError("An exception occurred {0} for path: {1}.", ex, basePath);
            }
        }

        /// <summary>
        /// True when partIndex is the last part; with TopDirectoryOnly also when the next part is empty
        /// or is a final "*".
        /// </summary>
        private static bool IsThisLevelOfDirHierarchyLast(string[] pathParts, int partIndex, SearchOption searchOption)
        {
            int nextIndex = partIndex + 1;
            // When partIndex is the last index the first test short-circuits, so pathParts[nextIndex]
            // is never read out of range.
            if (partIndex == pathParts.Length - 1 || ((String.IsNullOrEmpty(pathParts[nextIndex]) ||
                    (pathParts[nextIndex] == "*" && nextIndex == pathParts.Length - 1)) && searchOption == SearchOption.TopDirectoryOnly))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits a full path at its last separator. Throws a plain Exception when the input has no
        /// separator; the defaults set below are then never returned.
        /// </summary>
        public static void GetFilePathAndNameUnsafe(this string fullFileName, out string filePath, out string fileName, out char dirSep)
        {
            filePath = fileName = String.Empty;
            dirSep = Path.DirectorySeparatorChar; //Set default value.

            if (IsFileNameContainsPathsSeparators(fullFileName))
            {
                dirSep = GetDirSeparator(fullFileName);
                filePath = fullFileName.BeforeLast(dirSep);
                fileName = fullFileName.AfterLast(dirSep);
            }
            else
            {
                throw new Exception("File name or directory path is invalid.");
            }
        }

        /// <summary>
        /// Method searches all files by the patter or only all distinct folder locations.
        /// </summary>
        /// <param name="searchPattern"></param>
        /// <returns>List of directories where file pattern was found</returns>
        public static List<string> FindFileOnComputer(string searchPattern, bool onlyFileLocations)
        {
            List<string> filePaths = new List<string>();
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            foreach (DriveInfo drive in allDrives)
            {
                // Drives that are not ready, such as an empty optical drive, are skipped because
                // reading them would throw.
                if (drive.IsReady)
                {
                    string dirPath = Path.Combine(drive.RootDirectory.FullName, searchPattern);
                    IEnumerable<string> files = GetFilesByPattern(dirPath, SearchOption.AllDirectories);
                    foreach (string file in files)
                    {
                        if (onlyFileLocations)
                        {
                            if (!filePaths.Contains(Path.GetDirectoryName(file)))
                                filePaths.Add(Path.GetDirectoryName(file));
                        }
                        else
                        {
                            filePaths.Add(file);
                        }
                    }
                }
            }

            return filePaths;
        }

        /// <summary>
        /// Method checks rights for current user on specified directory/
        /// </summary>
        /// <param name="path">Directory path</param>
        /// <param name="userDomain">User domain</param>
        /// <param name="userName">User name</param>
        /// <param name="requestedRights">
        ///     Values from:
        ///         http://msdn.microsoft.com/en-us/library/system.security.accesscontrol.filesystemrights.aspx
        /// </param>
        /// <returns>True or false.</returns>
        public static bool CheckFileSystemRights(
            string path, string userDomain, string userName, FileSystemRights requestedRights)
        {
            var dirInfo = new DirectoryInfo(path);
            // Only the access section is read, which needs less privilege than reading owner or
            // audit data.
            DirectorySecurity dirACL = dirInfo.GetAccessControl(AccessControlSections.Access);
            AuthorizationRuleCollection rules = dirACL.GetAccessRules(true, true, typeof(NTAccount));

            NTAccount userIdentity = new NTAccount(userDomain, userName);
            FileSystemRights allowedRights = 0;
            FileSystemRights deniedRights = 0;
            foreach (FileSystemAccessRule fileSystemAccessRule in rules)
            {
                // Ignore rules that don't apply to users.
                if (userIdentity.IsValidTargetType(fileSystemAccessRule.IdentityReference.GetType()))
                {
                    // Convert to NTAccount to check whether it applies to our user.
                    if (userIdentity.Translate(fileSystemAccessRule.IdentityReference.GetType()).Equals(fileSystemAccessRule.IdentityReference))
                    {
                        if (fileSystemAccessRule.AccessControlType == AccessControlType.Allow)
                            allowedRights |= fileSystemAccessRule.FileSystemRights;
                        else
                            deniedRights |= fileSystemAccessRule.FileSystemRights;
                    }
                }
            }

            // Every requested right must be allowed, and none of them denied.
            return (requestedRights & allowedRights) == requestedRights && (requestedRights & deniedRights) == 0;
        }

        /// <summary>
        /// Writes two rules: a Set rule for the folder itself, then an inherit-only rule for its
        /// contents. Returns false if either change fails, and the ACL is then left unwritten.
        /// </summary>
        public static bool SetAcl(
            string pathname, FileSystemRights userRights, string userDomain, string userName, bool inheritSubDirectories)
        {
            // Prepare file system access rule for specified user
            pathname = pathname.TrimEnd('\\');
            var rule = new FileSystemAccessRule(
                new NTAccount(userDomain, userName), userRights, InheritanceFlags.None,
                PropagationFlags.NoPropagateInherit, AccessControlType.Allow);

            // Load ACL for specified directory this time including the Access section!
            var directory = new DirectoryInfo(pathname);
            DirectorySecurity core = directory.GetAccessControl(AccessControlSections.Access);

            // Append specified rule
            bool modifiedSuccessfully;
            // Set replaces any existing Allow rules for this account on the folder itself.
            core.ModifyAccessRule(AccessControlModification.Set, rule, out modifiedSuccessfully);

            if (!modifiedSuccessfully)
            {
                return false;
            }

            // Set inheritance flags for subelements
            InheritanceFlags inheritance = InheritanceFlags.ObjectInherit;
            if (inheritSubDirectories)
            {
                inheritance = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
            }

            // Prepare inherited rule for all subelements
            rule = new FileSystemAccessRule(rule.IdentityReference, userRights, inheritance, PropagationFlags.InheritOnly, AccessControlType.Allow);

            // Apply inherited rule
            core.ModifyAccessRule(AccessControlModification.Add, rule, out modifiedSuccessfully);

            if (!modifiedSuccessfully)
            {
                return false;
            }

            // Apply composed ACL to specified directory
            directory.SetAccessControl(core);

            return true;
        }

        /// <summary>
        /// Method returns all parts of path after last path delimiter.
        /// </summary>
        /// <param name="filePath"> Path to file or folder.</param>
        /// <returns></returns>
        public static string GetLastBaseDirectoryForFile(this string filePath)
        {
            // Returns the name of the folder directly holding the path, e.g. C:\a\b\c.txt gives b.
            return Path.GetDirectoryName(filePath).AfterLast(GetDirSeparator(filePath));
        }

        /// <summary>
        /// Method combines directory and file path multiple times.
        /// </summary>
        /// <param name="directory">Single directory.</param>
        /// <param name="file">Single file.</param>
        /// <param name="withDistinction"> If TRUE only distinct paths are returned.</param>
        /// <returns></returns>
        public static IEnumerable<string> MultiplePathCombine(string directory, string file, bool withDistinction = true)
        {
            if (String.IsNullOrEmpty(directory))
            {
                throw new ArgumentException("Argument \"directory\" can't be empty.");
            }

            if (String.IsNullOrEmpty(file))
            {
                throw new ArgumentException("Argument \"file\" can't be empty.");
            }

            return MultiplePathCombine(new[] { directory }, new[] { file }, withDistinction);
        }

        /// <summary>
        /// Method combines directory and files path multiple times.
        /// </summary>
        /// <param name="directory">Single directory.</param>
        /// <param name="files">Single or multiple files.</param>
        /// <param name="withDistinction"> If TRUE only distinct paths are returned.</param>
        /// <returns></returns>
        public static IEnumerable<string> MultiplePathCombine(string directory, IEnumerable<string> files, bool withDistinction = true)
        {
            if (String.IsNullOrEmpty(directory))
            {
                throw new ArgumentException("Argument \"directory\" can't be empty.");
            }

            return MultiplePathCombine(new[] { directory }, files, withDistinction);
        }

        /// <summary>
        /// Method combines directories and file path multiple times.
        /// </summary>
        /// <param name="directories">Single or multiple directories.</param>
        /// <param name="file">Single file.</param>
        /// <param name="withDistinction"> If TRUE only distinct paths are returned.</param>
        /// <returns></returns>
        public static IEnumerable<string> MultiplePathCombine(IEnumerable<string> directories, string file, bool withDistinction = true)
        {
            if (String.IsNullOrEmpty(file))
            {
                throw new ArgumentException("Argument \"file\" can't be empty.");
            }

            return MultiplePathCombine(directories, new[] { file }, withDistinction);
        }

        /// <summary>
        /// Method combines directories and file path multiple times.
        /// </summary>
        /// <param name="directories">Single or multiple directories.</param>
        /// <param name="files">Single of multiple directories.</param>
        /// <param name="withDistinction">If TRUE only distinct paths are returned.</param>
        /// <remarks>
        /// Lazy evaluation must be avoided - do not use IEnumerable<> as arguments.
        /// Also avoid yield return pattern.
        /// </remarks>
        /// <returns></returns>
        public static IEnumerable<string> MultiplePathCombine(IEnumerable<string> directories, IEnumerable<string> files, bool withDistinction = true)
        {
            var pathsList = new List<string>();
            // Materialised once, so each input sequence is enumerated a single time even though it
            // is looped over many times.
            string[] filesArr = (files as string[]) ?? files.ToArray();
            if (!filesArr.Any())
            {
                throw new ArgumentException("Argument \"files\" can't be empty.");
            }

            string[] directoriesArr = (directories as string[]) ?? directories.ToArray();
            if (!directoriesArr.Any())
            {
                throw new ArgumentException("Argument \"directories\" can't be empty.");
            }

            foreach (string directory in directoriesArr)
            {
                foreach (string file in filesArr)
                {
                    // A backslash is added only when the directory lacks one, so C:\a and C:\a\
                    // both give C:\a\x.
                    pathsList.Add(directory + (!directory.EndsWith(@"\") ? @"\" : string.Empty) + file);
                }
            }

            if (withDistinction)
            {
                // Comparison ignores case, so C:\A\x and c:\a\X count as one; the first one keeps
                // its place.
                pathsList = pathsList.Distinct(StringComparer.InvariantCultureIgnoreCase).ToList();
            }

            return pathsList;
        }


        /// <summary>
        /// Up to 5 attempts one second apart, so a locked file can cost about 5 seconds. Errors are
        /// never thrown to the caller.
        /// </summary>
        private static readonly TimeSpan DeleteFileAttemptPollingInterval = TimeSpan.FromSeconds(1);
        private const int MaxAttemptToDeleteFileCount = 5;

        public static void TryDeleteFile(string filePath)
        {
            // A missing file is not an error; the method returns at once.
            if (!File.Exists(filePath))
            {
                return;
            }

            for (int cycleNum = 0; cycleNum < MaxAttemptToDeleteFileCount; ++cycleNum)
            {
                try
                {
                    File.Delete(filePath);
                    Logger.WriteLog("File \"{0}\" was deleted.", filePath);
                    break;
                }
                catch (Exception ex)
                {
                    Logger.WriteSeparator();
                    Logger.WriteLog("Delete file \"{0}\". Attempt with number {1} failed with exception {2}", filePath, cycleNum, ex);
                    Logger.WriteSeparator();
                    // Sleeps after the last failed attempt too, before giving up.
                    Thread.Sleep(DeleteFileAttemptPollingInterval);
                }
            }
        }
    }
}
