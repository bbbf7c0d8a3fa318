/*
 * Wraps the .NET registry API behind string paths whose first segment names a hive, such as
 * "HKLM\SOFTWARE\...", with short and long hive names matched case-insensitively. Each path is
 * split into a root key and a subkey path, and most operations open the key, act on it and dispose
 * it within one call. The Wow3264Redirection variants reopen the hive through OpenRemoteBaseKey on
 * the local machine name and choose the 64-bit view when redirection is off. The three Safe
 * methods take a path under HKEY_LOCAL_MACHINE with no hive prefix. Keys returned by the Open and
 * Create methods belong to the caller, who must dispose them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using Microsoft.Win32;
using SyviTec.Model.CommonUtilites.Logging;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.CommonUtilites.WinApi;

namespace SyviTec.Model.CommonUtilites.WinRegistry
{
    public static class WinRegistry
    {
        /// <summary>
        /// A full path with a hive prefix, in the form the path-based methods here accept.
        /// </summary>
        public static string AutorunPath => "HKLM\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";

        /// <summary>
        /// Maps each accepted hive prefix, short or long, to its predefined key; the comparer makes
        /// "hklm" match as well as "HKLM".
        /// </summary>
        static readonly Dictionary<string, RegistryKey> RegistryKeysMap = new Dictionary<string, RegistryKey>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"HKLM", Registry.LocalMachine},
            {"HKEY_LOCAL_MACHINE", Registry.LocalMachine},
            {"HKCU", Registry.CurrentUser},
            {"HKEY_CURRENT_USER", Registry.CurrentUser},
            {"HKCR", Registry.ClassesRoot},
            {"HKEY_CLASSES_ROOT", Registry.ClassesRoot},
            {"HKCC", Registry.CurrentConfig},
            {"HKEY_CURRENT_CONFIG", Registry.CurrentConfig},
            {"HKU", Registry.Users},
            {"HKEY_USERS", Registry.Users}
        };

        /// <summary>
        /// Turns a predefined key back into the hive value that OpenRemoteBaseKey needs. Lookups go
        /// by the static Registry instances, so only those five keys are found.
        /// </summary>
        static readonly Dictionary<RegistryKey, RegistryHive> RegistryKeyToRegistryHiveMap = new Dictionary<RegistryKey, RegistryHive>()
        {
            {Registry.LocalMachine, RegistryHive.LocalMachine},
            {Registry.CurrentUser, RegistryHive.CurrentUser},
            {Registry.ClassesRoot, RegistryHive.ClassesRoot},
            {Registry.CurrentConfig, RegistryHive.CurrentConfig},
            {Registry.Users, RegistryHive.Users}
        };

        /// <summary>
        /// keyName is relative to HKEY_LOCAL_MACHINE with no hive prefix. The stored object is cast
        /// directly, so T must match the stored type, for example int for a DWORD.
        /// </summary>
        public static T GetRegistryValueSafe<T>(string keyName, string valueName)
        {
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName))
            {
                return (T)registryKey.GetValue(valueName);
            }
        }

        /// <summary>
        /// Returns the names of the values under an HKLM-relative key, not their data.
        /// </summary>
        public static string[] GetRegistryValueSafe(string keyName)
        {
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName))
            {
                return registryKey.GetValueNames();
            }
        }

        /// <summary>
        /// Opens the HKLM-relative key for writing and wraps any SetValue failure in a message
        /// naming the value, its data, its kind and the key.
        /// </summary>
        public static void SetRegistryValueSafe<T>(string keyName, string valueName, T valueData, RegistryValueKind registryValueKind)
        {
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(keyName, true))
            {
                try
                {
                    registryKey.SetValue(valueName, valueData, registryValueKind);
                }
                catch (Exception ex)
                {
                    throw new Exception($"Cannot write the \"{valueName}\" value with this data: \"{valueData}\" and type: {registryValueKind} to key: \"{keyName}\".", ex);
                }
            }
        }

        /// <summary>
        /// The key path is created if it is absent before the write, and SetValue infers the value
        /// kind from the object's type.
        /// </summary>
        public static void SetValue(string keyName, string valueName, object value)
        {
            using (RegistryKey rootKey = CreateKey(keyName))
            {
                rootKey.SetValue(valueName, value);
            }
        }
        
        /// <summary>
        /// Same as above, but the key is created through a freshly opened base key in the view that
        /// the redirection picks.
        /// </summary>
        public static void SetValue(string keyName, string valueName, object value, Wow3264Redirection redirection)
        {
            using (RegistryKey rootKey = CreateKey(keyName, redirection))
            {
                rootKey.SetValue(valueName, value);
            }
        }

        /// <summary>
        /// throwOnMissingValue goes straight to RegistryKey.DeleteValue, which throws for a missing
        /// value only when it is true.
        /// </summary>
        public static void DeleteValue(string keyName, string valueName, bool throwOnMissingValue = true)
        {
            using (RegistryKey rootKey = OpenKey(keyName, true))
            {
                rootKey.DeleteValue(valueName, throwOnMissingValue);
            }
        }

        public static void DeleteValue(string keyName, string valueName, Wow3264Redirection redirection, bool throwOnMissingValue = true)
        {
            using (RegistryKey rootKey = OpenKey(keyName, redirection, true))
            {
                rootKey.DeleteValue(valueName, throwOnMissingValue);
            }
        }

        /// <summary>
        /// The opened subkey, and the base key opened without redirection, are disposed here.
        /// </summary>
        public static bool KeyExists(string subKeyName, Wow3264Redirection redirection)
        {
            var rootKey = GetRootKey(subKeyName);
            var keyPath = GetSubKeyPath(subKeyName);

            if (redirection == Wow3264Redirection.WithoutRedirection)
            {
                // Goes through the hive opened on the local machine name in its 64-bit view.
                rootKey = RegistryKey.OpenRemoteBaseKey(RegistryKeyToRegistryHiveMap[rootKey], Environment.MachineName, RegistryView.Registry64);
            }

            using (RegistryKey subKey = rootKey.OpenSubKey(keyPath))
            {
                if (redirection == Wow3264Redirection.WithoutRedirection)
                    rootKey.Dispose();

                return subKey != null;
            }
        }

        /// <summary>
        /// With redirection, the lookup uses the shared predefined hive key and opens no new base
        /// key.
        /// </summary>
        public static bool KeyExists(string subKeyName)
        {
            return KeyExists(subKeyName, Wow3264Redirection.WithRedirection);
        }

        /// <summary>
        /// The key is opened read-only, and GetValue gives null for a value name that does not
        /// exist.
        /// </summary>
        public static object GetValue(string keyName, string valueName, Wow3264Redirection redirection = Wow3264Redirection.WithRedirection)
        {
            using (RegistryKey rootKey = OpenKey(keyName, redirection, false))
            {
                return rootKey.GetValue(valueName);
            }
        }

        /// <summary>
        /// GetValueNames returns a filled array, so nothing reads the key after the using block
        /// disposes it.
        /// </summary>
        public static IEnumerable<string> GetValueNames(string keyName, Wow3264Redirection redirection = Wow3264Redirection.WithRedirection)
        {
            using (RegistryKey rootKey = OpenKey(keyName, redirection))
            {
                return rootKey.GetValueNames();
            }
        }

        /// <summary>
        /// Key existence is tested first, so a missing key gives false. The name match is exact and
        /// case-sensitive: "Path" does not match "PATH".
        /// </summary>
        public static bool ValueExists(string keyName, string valueName, Wow3264Redirection redirection = Wow3264Redirection.WithRedirection)
        {
            return KeyExists(keyName)
                ? GetValueNames(keyName, redirection).Any(vn => vn == valueName)
                : false;
        }

        /// <summary>
        /// Walks the tree depth first, adding each key's full name. Nested calls use the same
        /// redirection; WithoutRedirection opens keys for writing, so the caller then needs write
        /// access to the whole subtree.
        /// </summary>
        public static IEnumerable<string> GetAllRegistryKeyPaths(string root, Wow3264Redirection redirection = Wow3264Redirection.WithoutRedirection)
        {
            string subKey = GetSubKeyPath(root);
            using (RegistryKey key = redirection == Wow3264Redirection.WithoutRedirection
                            ? OpenKey(root, redirection, true)
                            : GetRootKey(root).OpenSubKey(subKey, false))
            {
                if (key != null)
                {
                    var registryKeysList = new List<string> { key.Name };
                    foreach (string subKeyName in key.GetSubKeyNames())
                        registryKeysList.AddRange(GetAllRegistryKeyPaths(root + "\\" + subKeyName, redirection));
                    return registryKeysList;
                }
            }

            // A missing root gives an empty array.
            return new string[0];
        }

        public static bool KeyRecordExists(string keyName, string valueName, Wow3264Redirection redirection = Wow3264Redirection.WithRedirection)
        {
            using (RegistryKey rootKey = OpenKey(keyName, redirection))
            {
                // A missing key has no record.
                return rootKey != null && rootKey.GetValueNames().Contains(valueName);
            }
        }

        /// <summary>
        /// Проверяет, существует ли полный путь ключа путём открытия
        /// его с правами на запись и возврата результата.
        /// </summary>
        public static bool KeyAccessible(string keyName)
        {
            string subKeyPath = GetSubKeyPath(keyName);
            RegistryKey rootKey = GetRootKey(keyName);
            // Uses the shared predefined hive key directly, so no registry view is chosen here.
            using (RegistryKey subKey = rootKey.OpenSubKey(subKeyPath, true))
            {
                return subKey != null;
            }
        }

        public static RegistryValueKind GetValueType(string path, string valueName)
        {
            // The key is opened read-only through the default redirected base key.
            using (RegistryKey branchKey = OpenKey(path))
            {
                return branchKey.GetValueKind(valueName);
            }
        }

        /// <summary>
        /// Splits at the last backslash, so "HKLM\A\B" opens "HKLM\A" for writing and deletes "B".
        /// DeleteSubKey refuses a key that still has subkeys, and a path with no backslash makes
        /// Remove throw.
        /// </summary>
        public static void DeleteKey(string fullPath)
        {
            string relativePath = fullPath.Split('\\').Last();
            string basePath = fullPath.Remove(fullPath.LastIndexOf('\\'));

            using (RegistryKey branchKey = OpenKey(basePath, true))
            {
                branchKey.DeleteSubKey(relativePath);
            }
        }

        /// <summary>
        /// Удаляет указанный подраздел реестра вместе со всеми вложенными подразделами.
        /// </summary>
        public static void DeleteKeyTree(string fullPath, Wow3264Redirection redirection)
        {
            string relativePath = fullPath.Split('\\').Last();
            string basePath = fullPath.Remove(fullPath.LastIndexOf('\\'));

            using (RegistryKey branchKey = OpenKey(basePath, redirection, true))
            {
                branchKey.DeleteSubKeyTree(relativePath);
            }
        }

        /// <summary>
        /// The parent is opened through the default redirected base key.
        /// </summary>
        public static void DeleteKeyTree(string fullPath)
        {
            string relativePath = fullPath.Split('\\').Last();
            string basePath = fullPath.Remove(fullPath.LastIndexOf('\\'));

            using (RegistryKey branchKey = OpenKey(basePath, true))
            {
                branchKey.DeleteSubKeyTree(relativePath);
            }
        }

        public static IEnumerable<string> GetKeyRecords(string path)
        {
            using (RegistryKey branchKey = OpenKey(path))
            {
                return branchKey.GetValueNames();
            }
        }

        public static IEnumerable<string> GetSubKeys(string path)
        {
            using (RegistryKey branchKey = OpenKey(path))
            {
                return branchKey.GetSubKeyNames();
            }
        }

        /// <summary>
        /// Reads the key's access rules with the key opened read-only.
        /// </summary>
        public static RegistrySecurity GetAccessControl(string path)
        {
            using (RegistryKey branchKey = OpenKey(path))
            {
                return branchKey.GetAccessControl();
            }
        }

        /// <summary>
        /// The key is opened writable before the given rules are applied to it.
        /// </summary>
        public static void SetAccessControl(string path, RegistrySecurity registrySecurity)
        {
            using (RegistryKey branchKey = OpenKey(path, true))
            {
                branchKey.SetAccessControl(registrySecurity);
            }
        }

        /// <summary>
        /// Gives null when the first segment is not a known hive name, for example "XYZ\A".
        /// </summary>
        public static RegistryKey GetFirstKey(string registryPath)
        {
            return ConvertRootKeyNameToValue(registryPath.Split('\\').First());
        }

        /// <summary>
        /// Takes the part between the first and the last backslash, so "HKLM\A\B\Val" gives "A\B"
        /// (start 5, length 8-4-1=3).
        /// </summary>
        public static string GetSubKeyFromPath(string registryPath)
        {
            int firstSlash = registryPath.IndexOf('\\');
            return registryPath.Substring(firstSlash + 1, registryPath.LastIndexOf('\\') - firstSlash - 1);
        }

        /// <summary>
        /// Takes everything after the last backslash, so "HKLM\A\Val" gives "Val"; with no
        /// backslash the whole string comes back.
        /// </summary>
        public static string GetValueFromPath(string registryPath)
        {
            return registryPath.Substring(registryPath.LastIndexOf('\\') + 1);
        }

        /// <summary>
        /// An unknown first segment falls back to HKEY_CURRENT_USER. GetSubKeyPath always drops the
        /// first segment, so "Foo\A" opens HKCU\A.
        /// </summary>
        public static RegistryKey GetRootKey(string registryPath)
        {
            return GetFirstKey(registryPath) ?? Registry.CurrentUser;
        }

        /// <summary>
        /// Drops everything up to the first backslash, so "HKLM\A\B" gives "A\B". A bare "HKLM" has
        /// no backslash and comes back whole.
        /// </summary>
        public static string GetSubKeyPath(string registryPath)
        {
            return registryPath.Substring(registryPath.IndexOf('\\') + 1);
        }

        /// <summary>
        /// Создаёт ключ или открывает существующий с правами на запись.
        /// </summary>
        public static RegistryKey CreateKey(string keyName)
        {
            var rootKey = GetRootKey(keyName);
            var keyPath = GetSubKeyPath(keyName);

            // Goes through the shared predefined hive key, with no choice of view.
            return rootKey.CreateSubKey(keyPath);
        }

        /// <summary>
        /// Создаёт ключ или открывает существующий с правами на запись
        /// через базовый ключ локального компьютера.
        /// </summary>
        static RegistryKey CreateKey(string keyName, Wow3264Redirection redirection)
        {
            var rootKey = GetRootKey(keyName);
            var keyPath = GetSubKeyPath(keyName);

            // Without redirection the 64-bit view is opened; the disabler acts on file system
            // redirection only.
            if (redirection == Wow3264Redirection.WithoutRedirection)
            {
                using (new Wow64FsRedirectionDisabler())
                {
                    rootKey = RegistryKey.OpenRemoteBaseKey(RegistryKeyToRegistryHiveMap[rootKey], Environment.MachineName, RegistryView.Registry64);
                }
            }
            else
            {
                // With no view argument, the default view of the running process is used.
                rootKey = RegistryKey.OpenRemoteBaseKey(RegistryKeyToRegistryHiveMap[rootKey], Environment.MachineName);
            }

            // Disposing the base key leaves the created subkey usable.
            using (rootKey)
            {
                return rootKey.CreateSubKey(keyPath);
            }
        }

        /// <summary>
        /// Открывает ключ через базовый ключ локального компьютера.
        /// </summary>
        public static RegistryKey OpenKey(string subKeyName, Wow3264Redirection redirection, bool writable = false)
        {
            var rootKey = GetRootKey(subKeyName);
            var keyPath = GetSubKeyPath(subKeyName);

            // The base key is opened again on every call.
            RegistryKey baseKey = OpenBaseKey(rootKey, redirection);

            // A bare hive name returns the newly opened base key itself, which the caller then
            // owns and must dispose.
            if (IsRootKey(subKeyName))
                return baseKey;

            // A missing subkey comes back as null, not as an exception.
            using (baseKey)
            {
                return baseKey.OpenSubKey(keyPath, writable);
            }
        }

        /// <summary>
        /// Like the other OpenKey, but passes the permission check and rights to OpenSubKey; a bare
        /// hive name returns the new base key.
        /// </summary>
        public static RegistryKey OpenKey(string keyName, RegistryKeyPermissionCheck permissionCheck, RegistryRights registryRights, Wow3264Redirection redirection = Wow3264Redirection.WithRedirection)
        {
            var rootKey = GetRootKey(keyName);

            if (IsRootKey(keyName))
            {
                return OpenBaseKey(rootKey, redirection);
            }
            else
            {
                var keyPath = GetSubKeyPath(keyName);

                using (RegistryKey baseKey = OpenBaseKey(rootKey, redirection))
                {
                    return baseKey.OpenSubKey(keyPath, permissionCheck, registryRights);
                }
            }
        }

        /// <summary>
        /// Without redirection, the 64-bit view is opened. Otherwise the default view is opened
        /// while file system redirection is off for the call.
        /// </summary>
        static RegistryKey OpenBaseKey(RegistryKey rootKey, Wow3264Redirection redirection)
        {
            if (redirection == Wow3264Redirection.WithoutRedirection)
            {
                return RegistryKey.OpenRemoteBaseKey(RegistryKeyToRegistryHiveMap[rootKey], Environment.MachineName, RegistryView.Registry64);
            }

            using (new Wow64FsRedirectionDisabler())
            {
                return RegistryKey.OpenRemoteBaseKey(RegistryKeyToRegistryHiveMap[rootKey], Environment.MachineName);
            }
        }

        /// <summary>
        /// Проверяет, является ли ключ корневым для текущего ключа.
        /// </summary>
        public static bool IsRootKey(string key)
        {
            return RegistryKeysMap.ContainsKey(key);
        }

        /// <summary>
        /// Открывает ключ с учётом перенаправления по умолчанию.
        /// </summary>
        public static RegistryKey OpenKey(string subKeyName, bool writable = false)
        {
            return OpenKey(subKeyName, Wow3264Redirection.WithRedirection, writable);
        }

        public static RegistryKey OpenSubKeyIfItExists(string subKey, RegistryKey openKey, bool writable)
        {
            // Gives null when the subkey is missing.
            return openKey.OpenSubKey(subKey, writable);
        }

        /// <summary>
        /// Splits "HIVE\sub\path\value" into its parts. It returns false, with all outputs null,
        /// when there are fewer than two backslashes, when the path ends in a backslash, or when
        /// the hive is unknown. For example "HKLM\A\B\V" gives LocalMachine, "A\B" and "V".
        /// </summary>
        public static bool GetBranchAndValueFromPath(string valueFullPath, out RegistryKey branchKey, out string subKeyPath, out string valueName)
        {
            branchKey = null;
            subKeyPath = null;
            valueName = null;

            if (valueFullPath.Count(character => character == '\\') < 2)
                return false;

            int lastBackSlash = valueFullPath.LastIndexOf('\\');
            if (lastBackSlash == valueFullPath.Length - 1)
                return false;

            int firstBackslash = valueFullPath.IndexOf('\\');
            // Because the assignment is inside the test, branchKey stays null on failure.
            if ((branchKey = ConvertRootKeyNameToValue(valueFullPath.Substring(0, firstBackslash))) == null)
                return false;

            subKeyPath = valueFullPath.Substring(firstBackslash + 1, lastBackSlash - firstBackslash - 1);
            valueName = valueFullPath.Substring(lastBackSlash + 1);
            return true;
        }

        /// <summary>
        /// The lookup is case-insensitive through the map's comparer and gives null for an unknown
        /// name.
        /// </summary>
        static RegistryKey ConvertRootKeyNameToValue(string registryBranchName)
        {
            return RegistryKeysMap.ContainsKey(registryBranchName) ? RegistryKeysMap[registryBranchName] : null;            
        }

        /// <summary>
        /// Runs "regedit /e" and waits for it; the exit code is not checked. A failure to run it
        /// reaches the caller.
        /// </summary>
        public static void Export(string exportPath, string registryPath)
        {
            Logger.WriteLog(@"Extracting registry image from ""{0}"" to the ""{1}"" file.", registryPath, exportPath);
            // Both paths are quoted, so spaces inside them are kept.
            string argumentsString = $@"/e ""{exportPath}"" ""{registryPath}""";

            // Disposed in the finally block, so a failed Start still releases the Process object.
            var process = new System.Diagnostics.Process();

            try
            {
                // Отключаем перенаправление файловой системы, чтобы запускался
                // 64-битный Regedit.exe, а не 32-битный.
                using (new Wow64FsRedirectionDisabler())
                {
                    process.StartInfo.FileName = "regedit.exe";
                    process.StartInfo.UseShellExecute = false;
                    process.StartInfo.Arguments = argumentsString;
                    process.Start();
                    process.WaitForExit();
                }
            }
            finally
            {
                process.Dispose();
            }

            Logger.WriteLog(@"Extraction of registry image is complete.");
        }
    }
}
