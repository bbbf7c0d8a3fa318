using System;
using System.Globalization;
using System.IO;

namespace SyviTec.Model.CommonUtilites.Logging
{
    /// <summary>
    /// The core service log. Every call appends to the file and closes it again, so the log can be
    /// copied into the report while the program runs.
    /// </summary>
    public static class Logger
    {
        private static readonly object SyncRoot = new object();

        public static readonly string LogPath = MGsiCoreEnvironment.CoreServiceLog;

        public static void WriteLog(string format, params object[] args)
        {
            Write(string.Empty, format, args);
        }

        /// <summary>
        /// The category goes in square brackets before the message.
        /// </summary>
        public static void WriteLine(string format, string category, params object[] args)
        {
            Write(string.Format("[{0}] ", category), format, args);
        }

        public static void WriteError(string format, params object[] args)
        {
            Write("[ERROR] ", format, args);
        }

        public static void WriteWarning(string format, params object[] args)
        {
            Write("[WARNING] ", format, args);
        }

        public static void WriteSeparator()
        {
            Append(CommonConstants.LogSeparator);
        }

        /// <summary>
        /// A message without arguments is written as it is, so braces in it need no escaping.
        /// </summary>
        private static void Write(string prefix, string format, object[] args)
        {
            var message = args.Length > 0 ? string.Format(format, args) : format;
            Append(string.Format("{0} {1}{2}{3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
                prefix, message, Environment.NewLine));
        }

        private static void Append(string text)
        {
            lock (SyncRoot)
            {
                File.AppendAllText(LogPath, text);
            }
        }
    }
}
