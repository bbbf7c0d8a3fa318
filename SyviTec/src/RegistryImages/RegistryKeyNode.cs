using System;
using System.Collections.Generic;
using System.Linq;

namespace SyviTec.RegistryImages
{
    /// <summary>
    /// One key of a registry image, named by its full path, e.g. HKEY_CURRENT_USER\SOFTWARE.
    /// </summary>
    public class RegistryKeyNode
    {
        private const char PathSeparator = '\\';

        public RegistryKeyNode(string path)
        {
            Path = path;
            SubKeys = new List<RegistryKeyNode>();
            Values = new List<RegistryValueNode>();
        }

        public string Path { get; private set; }

        public List<RegistryKeyNode> SubKeys { get; private set; }

        public List<RegistryValueNode> Values { get; private set; }

        /// <summary>
        /// A key line of an export: the path in square brackets.
        /// </summary>
        public static bool IsRegistryKeyNodeImage(string line)
        {
            return line.StartsWith("[") && line.EndsWith("]");
        }

        /// <summary>
        /// Returns the key that a key line under this key names, adding the keys on its path that
        /// are not here yet. A line naming this key itself returns this key.
        /// </summary>
        public RegistryKeyNode AddChildKey(string keyLine)
        {
            var names = keyLine.Trim('[', ']').Split(PathSeparator);
            var key = this;

            foreach (var name in names.Skip(Path.Split(PathSeparator).Length))
            {
                var childPath = key.Path + PathSeparator + name;
                var child = key.SubKeys.FirstOrDefault(subKey => subKey.Path.Equals(childPath, StringComparison.OrdinalIgnoreCase));
                if (child == null)
                {
                    child = new RegistryKeyNode(childPath);
                    key.SubKeys.Add(child);
                }

                key = child;
            }

            return key;
        }

        public override string ToString()
        {
            return "[" + Path + "]";
        }
    }
}
