using System.Text.RegularExpressions;

namespace SyviTec.RegistryImages
{
    /// <summary>
    /// Expressions for the value lines of a registry export: "name"=... or @=..., where the data
    /// is a quoted string or type:data (dword:, hex:, hex(2): and so on).
    /// </summary>
    internal static class RegistryImageRegExpressions
    {
        /// <summary>
        /// The name part of a value line that starts it: "name" or @.
        /// </summary>
        private const string NamePart = @"(@|""[^""]*"")";

        /// <summary>
        /// A whole value line.
        /// </summary>
        public static readonly Regex RegistryValueRegex = new Regex("^" + NamePart + @"=("".*""|[^""=:]+:.*)$");

        /// <summary>
        /// The first line of a string value, which may go on over the next lines.
        /// </summary>
        public static readonly Regex RegistryStringValueRegex = new Regex("^" + NamePart + @"=""");

        /// <summary>
        /// The quoted name, e.g. "Start Page"; an @ value has none.
        /// </summary>
        public static readonly Regex ParamNameRegex = new Regex(@"^""[^""]*""(?==)");

        /// <summary>
        /// The type with the = before it and the : after it, e.g. =dword:.
        /// </summary>
        public static readonly Regex TypeNameRegex = new Regex("(?<=^" + NamePart + @")=[^""=:]+:");

        /// <summary>
        /// A quoted string value with the = before it, e.g. ="text".
        /// </summary>
        public static readonly Regex StrValueRegex = new Regex("(?<=^" + NamePart + @")="".*""$");

        /// <summary>
        /// Typed data with the type before it, e.g. =dword:00000001.
        /// </summary>
        public static readonly Regex NonStrValueRegex = new Regex("(?<=^" + NamePart + @")=[^""=:]+:.*$");
    }
}
