using System;
using System.Collections.Generic;

namespace SyviTec.RegistryImages
{
    /// <summary>
    /// A registry snapshot: the keys and values under the four hive roots.
    /// </summary>
    public class RegistryTreeImage
    {
        public RegistryTreeImage()
        {
            HKEY_CLASSES_ROOT = new RegistryKeyNode("HKEY_CLASSES_ROOT");
            HKEY_CURRENT_CONFIG = new RegistryKeyNode("HKEY_CURRENT_CONFIG");
            HKEY_CURRENT_USER = new RegistryKeyNode("HKEY_CURRENT_USER");
            HKEY_LOCAL_MACHINE = new RegistryKeyNode("HKEY_LOCAL_MACHINE");
        }

        public RegistryKeyNode HKEY_CLASSES_ROOT { get; private set; }

        public RegistryKeyNode HKEY_CURRENT_CONFIG { get; private set; }

        public RegistryKeyNode HKEY_CURRENT_USER { get; private set; }

        public RegistryKeyNode HKEY_LOCAL_MACHINE { get; private set; }

        internal IEnumerable<RegistryKeyNode> Hives
        {
            get { return new[] { HKEY_CLASSES_ROOT, HKEY_CURRENT_CONFIG, HKEY_CURRENT_USER, HKEY_LOCAL_MACHINE }; }
        }

        public static RegistryTreeImage Import(IRegistryTreeImageImporter importer)
        {
            return importer.ImportRegistryTreeImage();
        }

        /// <summary>
        /// The hive root that a key line or key path starts with; null for any other root.
        /// </summary>
        public RegistryKeyNode GetHkeyForPath(string keyPath)
        {
            var rootName = keyPath.Trim('[', ']').Split('\\')[0];

            foreach (var hive in Hives)
            {
                if (hive.Path.Equals(rootName, StringComparison.OrdinalIgnoreCase))
                    return hive;
            }

            return null;
        }
    }
}
