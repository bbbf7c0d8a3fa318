/*
 * Represents one registry value line: a name, an optional type and its value text, plus flags that
 * mark it as added, removed or changed. Parse splits a line into these three parts using the
 * shared regular expressions. ToString builds the line again in upper case, with any flag prefix
 * in front. Equality compares only the three parts.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;

namespace SyviTec.RegistryImages
{
    public class RegistryValueNode : IEquatable<RegistryValueNode>
    {
        internal bool AddFlag { get; set; }
        internal bool RemoveFlag { get; set; }
        internal bool ChangeFlag { get; set; }

        public string ValueName { get; set; }
        public string Value { get; set; }
        public string TypeName { get; set; }
        /// <summary>
        /// Written, in parentheses, only when ChangeFlag is set.
        /// </summary>
        public string OldValue { get; set; }

        public RegistryValueNode(string name, string typeName, string value)
        {
            ValueName = name;
            TypeName = typeName;
            Value = value;

            OldValue = string.Empty;
            AddFlag = RemoveFlag = ChangeFlag = false;
        }

        public RegistryValueNode(RegistryValueNode other)
        {
            ValueName = (string)other.ValueName.Clone();
            TypeName = (string)other.TypeName.Clone();
            Value = (string)other.Value.Clone();
            OldValue = (string)other.OldValue.Clone();

            AddFlag = other.AddFlag;
            RemoveFlag = other.RemoveFlag;
            ChangeFlag = other.ChangeFlag;
        }

        /// <summary>
        /// Writes a quoted name, or @ when the name is empty, then =. After that comes type:value
        /// when a type is set, or the quoted value when it is not. For example, name "Path" with no
        /// type and value "x" gives "PATH"="X".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrEmpty(ValueName))
                sb.AppendFormat(@"""{0}""", ValueName);
            else
            {
                sb.Append("@");
            }

            sb.Append("=");

            if (!string.IsNullOrEmpty(TypeName))
            {
                sb.AppendFormat("{0}:{1}", TypeName, Value);
            }
            else
            {
                sb.AppendFormat(@"""{0}""", Value);
            }

            // If several flags are set, the later check wins: CHANGE beats REMOVE, and REMOVE
            // beats ADD. The old value is appended after upper-casing, so it keeps its case.
            string flagPrefix = string.Empty;
            string stampInfo = string.Empty;
            if (AddFlag) flagPrefix = "[ADD] ";
            if (RemoveFlag) flagPrefix = "[REMOVE] ";
            if (ChangeFlag)
            {
                flagPrefix = "[CHANGE] ";
                stampInfo = string.Format(" ({0})", OldValue);
            }

            return flagPrefix + sb.ToString().ToUpper(CultureInfo.InvariantCulture) + stampInfo;
        }

        public static RegistryValueNode Parse(string line)
        {
            if (IsRegistryValue(line))
            {
                string valueName = string.Empty;
                string typeName = string.Empty;
                string value = string.Empty;

                Match valueNameMatch = RegistryImageRegExpressions.ParamNameRegex.Match(line);
                if (valueNameMatch.Success)
                    valueName = valueNameMatch.Value.After(@"""").Before(@"""");

                Match typeNameMatch = RegistryImageRegExpressions.TypeNameRegex.Match(line);
                // The type name is the match with one character removed from each end.
                if (typeNameMatch.Success)
                    typeName = line.Substring(typeNameMatch.Index + 1, typeNameMatch.Length - 2);

                Match valueStrMatch = RegistryImageRegExpressions.StrValueRegex.Match(line);
                Match valueNonStrMatch = RegistryImageRegExpressions.NonStrValueRegex.Match(line);
                if (valueStrMatch.Success)
                {
                    // Everything between the first and the last quote is kept, so quotes inside
                    // the value survive.
                    value = valueStrMatch.Value.After(@"""").BeforeLast(@"""");
                }
                else if (valueNonStrMatch.Success)
                {
                    value = valueNonStrMatch.Value.After(":");
                }

                return new RegistryValueNode(valueName, typeName, value);
            }
            // A rejected line ends in an exception; this method never returns null.
            throw new InvalidCastException(string.Format("The {0} registry value image is not valid.", line));
        }

        public static bool IsRegistryValue(string line)
        {
            return RegistryImageRegExpressions.RegistryValueRegex.IsMatch(line);
        }

        public static bool IsRegistryStringValue(string line)
        {
            return RegistryImageRegExpressions.RegistryStringValueRegex.IsMatch(line);
        }

        /// <summary>
        /// Uses ordinal string comparison. The flags and OldValue are ignored.
        /// </summary>
        public bool Equals(RegistryValueNode other)
        {
            if (ValueName == other.ValueName &&
                TypeName == other.TypeName && Value == other.Value)
                return true;
            return false;
        }
    }
}
