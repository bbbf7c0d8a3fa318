using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SyviTec.Model.CommonUtilites.StandardClassesExtensions
{
    static class StringExtensions
    {
        #region String Extensions

        public static bool Contains(this string source, string value, StringComparison stringComparison)
        {
            // An empty value gives index 0, so any source contains the empty string.
            return source.IndexOf(value, stringComparison) >= 0;
        }

        public static string GetNotDefinedIfStringEmpty(this string source)
        {
            // Null and empty both become the word Empty.
            return string.IsNullOrEmpty(source) ? "Empty" : source;
        }

        /// <summary>
        /// Lowers the text first, so words written all in capitals are title cased too, e.g. HELLO
        /// WORLD gives Hello World.
        /// </summary>
        public static string ToTitle(this string text)
        {
            CultureInfo cultureOperatingSystem = CultureInfo.CurrentCulture;
            string lowerText = cultureOperatingSystem.TextInfo.ToLower(text);
            return cultureOperatingSystem.TextInfo.ToTitleCase(lowerText);
        }

        public static string ToTitleInvariant(this string text)
        {
            CultureInfo cultureOperatingSystem = CultureInfo.InvariantCulture;
            string lowerText = cultureOperatingSystem.TextInfo.ToLower(text);
            return cultureOperatingSystem.TextInfo.ToTitleCase(lowerText);
        }

        #endregion

        #region Contains

        /// <summary>
        /// Checks that sorce string contains specifed string - ignores letter case factor.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="value">Value to check containment.</param>
        /// <returns>True if source string contains specified substring.</returns>
        public static bool ContainsI(this string source, string value)
        {
            return source.Contains(value, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks that source string contains at least one value.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="values">Values to check for containment.</param>
        /// <returns>True if source contains at least one value from specified strings.</returns>
        public static bool ContainsOrI(this string source, params string[] values)
        {
            return values.Any(source.ContainsI);
        }

        /// <summary>
        /// Checks that source string contains at least one value will convert from char
        /// using invariant culture settings.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="values">Values to check for containment.</param>
        /// <returns>True if source contains at least one value from specified chars.</returns>
        public static bool ContainsChar(this string source, params char[] values)
        {
            // Each char is turned into a one-letter string so the culture-aware Contains overload
            // above can be used.
            return values.Select(c => c.ToString(CultureInfo.InvariantCulture)).Any(c => source.Contains(c, StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Method checks that source report contains at least one value will convert from char
        /// using invariant culture settings - case is ignored.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="values">Values to check for containment.</param>
        /// <returns>True if source contains at least one value from specified chars.</returns>
        public static bool ContainsCharI(this string source, params char[] values)
        {
            return values.Select(c => c.ToString(CultureInfo.InvariantCulture)).Any(source.ContainsI);
        }

        #endregion
        #region Equals

        /// <summary>
        /// Checks that source string equals specified string - ignores letter case factor.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="value">Value to check equality.</param>
        /// <returns>True if strings are equals.</returns>
        public static bool EqualsI(this string source, string value)
        {
            return source.Equals(value, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks that source string equals at least one specified string - ignores letter case factor.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="values">Values to check equality.</param>
        /// <returns>True if source string equals at least one specified strings.</returns>
        public static bool EqualsOrI(this string source, params string[] values)
        {
            return values.Any(source.EqualsI);
        }

        #endregion
        #region StartsWith

        /// <summary>
        /// Checks that source string starts with specified string - ignores letter case factor.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="value">Value to check start with.</param>
        /// <returns>True if source string starts with specified substring.</returns>
        public static bool StartsWithI(this string source, string value)
        {
            return source.StartsWith(value, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks that source string starts with at least one value specified strings - ignores letter case factor.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="values">Values to check start with.</param>
        /// <returns>True if source string starts with at least one value from specifeid strings.</returns>
        public static bool StartsWithOrI(this string source, params string[] values)
        {
            return values.Any(source.StartsWithI);
        }

        #endregion
        #region EndsWith

        /// <summary>
        /// Checks that source string ends with specified string - ignores letter case factor.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="value">Value to check for ending.</param>
        /// <returns>True if source string ends with specified string.</returns>
        public static bool EndsWithI(this string source, string value)
        {
            return source.EndsWith(value, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks that source string ends with at least one value specified strings - ignores letter case factor.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="values">Values to check for ending.</param>
        /// <returns>True if source string ends with at least one value from specified strings.</returns>
        public static bool EndsWithOrI(this string source, params string[] values)
        {
            return values.Any(source.EndsWithI);
        }

        #endregion
        #region Before

        /// <summary>
        /// Returns substring of source string that is before first occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is before first occurence or empty if source not contains separator.</returns>
        public static string Before(this string source, char separator)
        {
            return source.Before(separator.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns substring of source string that is before first occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is before first occurence or empty if source not contains separator.</returns>
        public static string Before(this string source, string separator)
        {
            if (source.Contains(separator, StringComparison.Ordinal))
            {
                return source.Substring(0, source.IndexOf(separator, StringComparison.Ordinal)).Trim();
            }

            return string.Empty;
        }

        #endregion
        #region BeforeLast

        /// <summary>
        /// Returns substring of source string that is before last occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is before first occurence or empty if source not contains separator.</returns>
        public static string BeforeLast(this string source, char separator)
        {
            return source.BeforeLast(separator.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns substring of source string that is before last occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is before first occurence or empty if source not contains separator.</returns>
        public static string BeforeLast(this string source, string separator)
        {
            if (source.Contains(separator, StringComparison.Ordinal))
            {
                return source.Substring(0, source.LastIndexOf(separator, StringComparison.Ordinal)).Trim();
            }

            return string.Empty;
        }

        #endregion
        #region After

        /// <summary>
        /// Returns substring of source string that is after first occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is after first occurence or empty if source not contains separator.</returns>
        public static string After(this string source, char separator)
        {
            return source.After(separator.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns substring of source string that is after first occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is after first occurence or empty if source not contains separator.</returns>
        public static string After(this string source, string separator)
        {
            if (source.Contains(separator, StringComparison.Ordinal))
            {
                return source.Substring(source.IndexOf(separator, StringComparison.Ordinal) + separator.Length).Trim();
            }

            return string.Empty;
        }

        #endregion
        #region AfterLast

        /// <summary>
        /// Returns substring of source string that is after last occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is after first occurence or empty if source not contains separator.</returns>
        public static string AfterLast(this string source, char separator)
        {
            return source.AfterLast(separator.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns substring of source string that is after last occured specified separator.
        /// </summary>
        /// <param name="source">Source string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>Substring that is after first occurence or empty if source not contains separator.</returns>
        public static string AfterLast(this string source, string separator)
        {
            if (source.Contains(separator, StringComparison.Ordinal))
            {
                return source.Substring(source.LastIndexOf(separator, StringComparison.Ordinal) + separator.Length).Trim();
            }

            return string.Empty;
        }

        #endregion
        #region ReplaceAll

        public static string ReplaceAll(
            this string source, IEnumerable<char> charactersForReplace, char newChar)
        {
            return source.ReplaceAll(
                charactersForReplace.Select(ch => ch.ToString(CultureInfo.InvariantCulture)),
                newChar.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Replacements run in order, so text made by an earlier one can be matched by a later one.
        /// </summary>
        public static string ReplaceAll(
            this string source, IEnumerable<string> stringsForReplace, string newString)
        {
            (stringsForReplace.ToList()).ForEach(str => source = source.Replace(str, newString));
            return source;
        }

        /// <summary>
        /// Cuts to the first size characters, e.g. "abcdef" with size 3 gives "abc". A negative
        /// size makes Substring throw.
        /// </summary>
        public static string TrimToSize(this string source, int size)
        {
            if(size < source.Length)
            {
                return source.Substring(0, size);
            }

            return source; 
        }

        #endregion
    }
}
