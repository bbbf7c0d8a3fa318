/*
 * Reads a preferences file line by line and turns each user_pref(...) call into a key/value pair
 * of a dictionary. The constructor only checks that the file exists. The file is read anew on
 * every access of user_pref, so later edits to it show up.
 */
using System.Collections.Generic;
using System.IO;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;


namespace SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MozillaFirefox
{
    /// <summary>
    /// парсим префференсы из prefs.js
    /// </summary>
    public class FirefoxPreferencesJsParser
    {
        private const string JSPrefsStart = "user_pref(";

        /// <summary>
        /// имя префференсного JS-файла
        /// </summary>
        public string JSFileName { get; private set; }

        public FirefoxPreferencesJsParser(string fileName)
        {
            if (File.Exists(fileName))
            {
                JSFileName = fileName;
            }
            else throw new FileNotFoundException(string.Format("File \"{0}\" is not found!",fileName));
        }

        /// <summary>
        /// Парсинг префференсов 
        /// </summary>
        public IDictionary<string,string> user_pref 
        {
            get
            {
                return ParseLinesToUserPrefs(File.ReadAllLines(JSFileName));
            }
        }

        private IDictionary<string, string> ParseLinesToUserPrefs(IEnumerable<string> prefsJsFileLines)
        {
            var result = new Dictionary<string, string>();
            foreach (var fileLine in prefsJsFileLines)
            {
                // Only lines that begin exactly with JSPrefsStart count, so indented lines and
                // comment lines are skipped.
                if (!fileLine.StartsWith(JSPrefsStart))continue;
                KeyValuePair<string, string> pair = ParsePrefsLine(fileLine);
                // Dictionary.Add throws ArgumentException if the same key appears twice in the
                // file.
                result.Add(pair.Key, pair.Value);
            }
            return result;
        }

        /// <summary>
        /// возвращает префференс представленный в виде пары ключ-значение
        /// </summary>
        /// <param name="prefsLine">строка одного префференса</param>
        /// <returns>префференс представленный в виде пары ключ-значение</returns>
        private KeyValuePair<string,string> ParsePrefsLine(string prefsLine)
        {
            string internalLine = prefsLine.After(JSPrefsStart).BeforeLast(")");
            // Splitting into at most two parts cuts only at the first comma, so commas inside the
            // value stay in it. A line with no comma yields one part, and splitter[1] then throws
            // IndexOutOfRangeException.
            string[] splitter = internalLine.Split(new[] { ',' }, 2);
            return new KeyValuePair<string, string>(ExtractTextFromQuotes(splitter[0]), ExtractTextFromQuotes(splitter[1])); //other item of splitted array - prefVal
        }

        private string ExtractTextFromQuotes(string str)
        {
            return str.After("\"").Before("\"");
        }
    }
}
