using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SyviTec.Model.CommonUtilites.StandardClassesExtensions
{
    static class StringExtensions
    {
        /// <summary>
        /// Culture-aware substring test built on IndexOf; an empty value always matches, at index
        /// 0.
        /// </summary>
        public static bool Contains(this string source, string value, StringComparison stringComparison)
        {
            return source.IndexOf(value, stringComparison) >= 0;
        }

        public static string GetNotDefinedIfStringEmpty(this string source)
        {
            // Null and empty both become the literal "Empty".
            return string.IsNullOrEmpty(source) ? "Empty" : source;
        }

        public static string ToTitle(this string text)
        {
            CultureInfo cultureInfos = CultureInfo.CurrentCulture;
            // Lowering first makes ToTitleCase capitalise all-caps words too, which it otherwise
            // leaves unchanged; "HELLO WORLD" becomes "Hello World".
            string formattedText = cultureInfos.TextInfo.ToLower(text);
            return cultureInfos.TextInfo.ToTitleCase(formattedText);
        }

        public static string ToTitleInvariant(this string text)
        {
            CultureInfo cultureInfos = CultureInfo.InvariantCulture;
            string formattedText = cultureInfos.TextInfo.ToLower(text);
            return cultureInfos.TextInfo.ToTitleCase(formattedText);
        }

        public static bool ContainsI(this string source, string value)
        {
            return source.Contains(value, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool ContainsChar(this string source, params char[] values)
        {
            return values.Select(c => c.ToString(CultureInfo.InvariantCulture)).Any(c => source.Contains(c, StringComparison.InvariantCulture));
        }

        public static bool EqualsI(this string source, string value)
        {
            return source.Equals(value, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool StartsWithI(this string source, string value)
        {
            return source.StartsWith(value, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool EndsWithI(this string source, string value)
        {
            return source.EndsWith(value, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string Before(this string source, char separator)
        {
            return source.Before(separator.ToString(CultureInfo.InvariantCulture));
        }

        public static string Before(this string source, string separator)
        {
            // Presence is checked with an invariant-culture comparison but the position is taken
            // ordinally; without the separator the result is empty, not the source, and it is
            // trimmed.
            return source.Contains(separator, StringComparison.InvariantCulture) ? source.Substring(0, source.IndexOf(separator, StringComparison.Ordinal)).Trim() : string.Empty;
        }

        public static string BeforeLast(this string source, char separator)
        {
            return source.BeforeLast(separator.ToString(CultureInfo.InvariantCulture));
        }

        public static string BeforeLast(this string source, string separator)
        {
            return source.Contains(separator, StringComparison.InvariantCulture) ? source.Substring(0, source.LastIndexOf(separator, StringComparison.Ordinal)).Trim() : string.Empty;
        }

        public static string After(this string source, char separator)
        {
            return source.After(separator.ToString(CultureInfo.InvariantCulture));
        }

        public static string After(this string source, string separator)
        {
            // Returns the trimmed text after the first separator; "a=b=c" with "=" gives "b=c".
            return source.Contains(separator, StringComparison.InvariantCulture) ? source.Substring(source.IndexOf(separator, StringComparison.Ordinal) + separator.Length).Trim() : string.Empty;
        }

        public static string AfterLast(this string source, char separator)
        {
            return source.AfterLast(separator.ToString(CultureInfo.InvariantCulture));
        }

        public static string AfterLast(this string source, string separator)
        {
            // Same as After but splits at the last separator; "a=b=c" with "=" gives "c".
            return source.Contains(separator, StringComparison.InvariantCulture) ? source.Substring(source.LastIndexOf(separator, StringComparison.Ordinal) + separator.Length).Trim() : string.Empty;
        }

        public static string ReplaceAll(this string source, IEnumerable<char> charactersForReplace, char newChar)
        {
            return source.ReplaceAll(charactersForReplace.Select(ch => ch.ToString(CultureInfo.InvariantCulture)), newChar.ToString(CultureInfo.InvariantCulture));
        }

        public static string ReplaceAll(this string source, IEnumerable<string> stringsForReplace, string newString)
        { 
            // Replacements run in sequence, so a later one also acts on text inserted by an
            // earlier one.
            stringsForReplace.ToList().ForEach(str => source = source.Replace(str, newString));
            return source;
        }

        public static string TrimToSize(this string source, int size)
        {
            if (source.Length > size)
            {
                // A longer string is cut to size - 1 characters, so size 80 yields 79; a size of
                // zero or less makes Substring throw.
                return source.Substring(0, size - 1);
            }

            return source;
        }
    }
}
