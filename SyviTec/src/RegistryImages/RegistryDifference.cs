using System.Collections.Generic;
using System.Linq;

namespace SyviTec.RegistryImages
{
    /// <summary>
    /// Compares an obtained registry image with the default one.
    /// </summary>
    public static class RegistryDifference
    {
        /// <summary>
        /// Returns an image that holds, under their keys, the values only the obtained image has
        /// (AddFlag), those only the defaults have (RemoveFlag) and those whose data differ
        /// (ChangeFlag, OldValue is the default data). Values equal in both are left out.
        /// </summary>
        public static RegistryTreeImage GetTreeDifference(RegistryTreeImage defaults, RegistryTreeImage obtained)
        {
            var difference = new RegistryTreeImage();

            foreach (var hive in difference.Hives)
                AddKeyDifference(defaults.GetHkeyForPath(hive.Path), obtained.GetHkeyForPath(hive.Path), hive);

            return difference;
        }

        /// <summary>
        /// Either key may be null when only one image has it.
        /// </summary>
        private static void AddKeyDifference(RegistryKeyNode defaultKey, RegistryKeyNode obtainedKey, RegistryKeyNode differenceHive)
        {
            var defaultValues = defaultKey != null ? defaultKey.Values : new List<RegistryValueNode>();
            var obtainedValues = obtainedKey != null ? obtainedKey.Values : new List<RegistryValueNode>();
            var changes = new List<RegistryValueNode>();

            foreach (var value in obtainedValues)
            {
                var defaultValue = defaultValues.FirstOrDefault(v => v.ValueName == value.ValueName);
                if (defaultValue == null)
                    changes.Add(new RegistryValueNode(value) { AddFlag = true });
                else if (!defaultValue.Equals(value))
                    changes.Add(new RegistryValueNode(value) { ChangeFlag = true, OldValue = defaultValue.Value });
            }

            changes.AddRange(defaultValues
                .Where(value => obtainedValues.All(v => v.ValueName != value.ValueName))
                .Select(value => new RegistryValueNode(value) { RemoveFlag = true }));

            var key = defaultKey ?? obtainedKey;
            if (changes.Any())
                differenceHive.AddChildKey(key.Path).Values.AddRange(changes);

            var defaultSubKeys = defaultKey != null ? defaultKey.SubKeys : new List<RegistryKeyNode>();
            var obtainedSubKeys = obtainedKey != null ? obtainedKey.SubKeys : new List<RegistryKeyNode>();

            foreach (var path in defaultSubKeys.Concat(obtainedSubKeys).Select(subKey => subKey.Path).Distinct())
            {
                AddKeyDifference(defaultSubKeys.FirstOrDefault(subKey => subKey.Path == path),
                                 obtainedSubKeys.FirstOrDefault(subKey => subKey.Path == path),
                                 differenceHive);
            }
        }
    }
}
