/*
 * Reads registry-file text into a RegistryTreeImage and writes such an image back out as text or
 * to a file. The file classes only move lines between disk and the text classes they wrap. On
 * import, blank and header lines are skipped, continuation lines are joined into one entry, and
 * key lines set the key that later value lines join. On export, each hive is walked depth-first,
 * writing a key, its values and a blank line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;

namespace SyviTec.RegistryImages
{
    public class RegistryTreeImageFromFileTextImporter : IRegistryTreeImageImporter
    {
        private readonly RegistryTreeImageFromTextImporter _textImporter = 
            new RegistryTreeImageFromTextImporter();

        public string FileName { get; set; }

        public RegistryTreeImageFromFileTextImporter(string fileName)
        {
            FileName = fileName;
        }

        public RegistryTreeImage ImportRegistryTreeImage()
        {
            // A missing file ends in a FileNotFoundException that names the path. All lines are
            // read before any parsing starts.
            if (!File.Exists(FileName))
                throw new FileNotFoundException(string.Format("Can't open file \"{0}\"!", FileName));

            _textImporter.Lines = File.ReadAllLines(FileName);
            return _textImporter.ImportRegistryTreeImage();
        }
    }

    public class RegistryTreeImageFromTextImporter : IRegistryTreeImageImporter
    {
        private const string MultilineBinaryValueEndSymbol = "\\";
        private const string SinglelineStringValueEndSymbol = @"""";
        
        /// <summary>
        /// Set by every key line and left alone by value lines, so each value belongs to the
        /// nearest key line above it.
        /// </summary>
        private RegistryKeyNode _lastRegKey;

        public IEnumerable<string> Lines { get; set; }

        public RegistryTreeImage ImportRegistryTreeImage()
        {
            RegistryTreeImage registryTreeImage = new RegistryTreeImage();
            // A value line before the first key line of these lines must not join the last key of an
            // earlier import.
            _lastRegKey = null;

            IEnumerator<string> linesEnum = Lines.GetEnumerator();

            // ReadLineToEnd may advance this same enumerator over continuation lines, so the next
            // MoveNext starts after the last line it joined.
            while (linesEnum.MoveNext())
            {
                string line = string.Empty;

                if (string.IsNullOrEmpty(linesEnum.Current))
                    continue;

                // The pattern is not anchored, so any line that contains the header text is
                // skipped.
                if (new Regex("Windows Registry Editor Version.*").IsMatch(linesEnum.Current))
                {
                    continue;
                }

                ReadLineToEnd(linesEnum, ref line);

                // Upper-casing here stores every key path, value name and value in upper case, the
                // same case the value nodes' ToString writes.
                ParseLine(registryTreeImage, line.ToUpper(CultureInfo.InvariantCulture));
            }

            return registryTreeImage;
        }

        /// <summary>
        /// Builds one entry from several physical lines. A line ending in a backslash adds its
        /// trimmed text before the backslash, and reading goes on. A string-value line not yet
        /// ending in a quote is added trimmed, and reading goes on. The first other line is added
        /// and ends the entry. For example, "\"A\"=hex:01,\" followed by "02" gives
        /// "\"A\"=hex:01,02". If the lines run out partway, the text joined so far is kept.
        /// </summary>
        private static void ReadLineToEnd(IEnumerator<string> linesEnum, ref string line)
        {
            do
            {
                if (linesEnum.Current != null && linesEnum.Current.EndsWith(MultilineBinaryValueEndSymbol))
                {
                    line += linesEnum.Current.Trim()
                                             .Before(MultilineBinaryValueEndSymbol);
                }
                else if (linesEnum.Current != null && !linesEnum.Current.EndsWith(SinglelineStringValueEndSymbol) && RegistryValueNode.IsRegistryStringValue(linesEnum.Current))
                {
                    line += linesEnum.Current.Trim();
                }
                else
                {
                    if (string.IsNullOrEmpty(line))
                    {
                        if (linesEnum.Current != null)
                            line = linesEnum.Current.Trim();
                        break;
                    }

                    if (linesEnum.Current != null)
                        line += linesEnum.Current.Trim();
                    break;
                }

            } while (linesEnum.MoveNext());
        }

        private void ParseLine(RegistryTreeImage image, string line)
        {
            // A line that is neither a key line nor a value line stops the whole import.
            if (!RegistryKeyNode.IsRegistryKeyNodeImage(line)
                && !RegistryValueNode.IsRegistryValue(line))
                throw new ArgumentException(string.Format("Registry image contains invalid line: \"{0}\".", line));

            if (RegistryKeyNode.IsRegistryKeyNodeImage(line))
            {
                // The hive is found from the path. AddChildKey gets the full line, and the node it
                // returns receives the value lines that follow.
                RegistryKeyNode rootKey = image.GetHkeyForPath(line);
                if (rootKey == null)
                    throw new InvalidOperationException(string.Format("Invalid HKEY in registry image line: \"{0}\".", line));

                _lastRegKey = rootKey.AddChildKey(line);
            }
            else if (RegistryValueNode.IsRegistryValue(line))
            {
                if (_lastRegKey != null)
                {
                    _lastRegKey.Values.Add(RegistryValueNode.Parse(line));
                }
                else
                {
                    throw new InvalidOperationException("Registry image cannot begin with registry value image line.");
                }
            }
        }
    }

    public class RegistryTreeImageToFileExporter : IRegistryTreeImageExporter
    {
        private readonly RegistryTreeImageToTextExporter _textExporter =
            new RegistryTreeImageToTextExporter();

        public string FileName { get; set; }

        public RegistryTreeImageToFileExporter(string fileName)
        {
            FileName = fileName;
        }

        public void ExportRegistryTreeImage(RegistryTreeImage image)
        {
            // A missing folder is created first so that WriteAllLines can create the file.
            string dirName = Path.GetDirectoryName(FileName);
            if (dirName != null && !Directory.Exists(dirName))
                Directory.CreateDirectory(dirName);

            _textExporter.ExportRegistryTreeImage(image);

            File.WriteAllLines(FileName, _textExporter.Text.ToArray());
        }
    }

    public class RegistryTreeImageToTextExporter : IRegistryTreeImageExporter
    {
        public List<string> Text { get; private set; }

        public void ExportRegistryTreeImage(RegistryTreeImage image)
        {
            Text = new List<string>();
            // The header holds its own newline, so an empty line follows it in the output.
            Text.Add("Windows Registry Editor Version 5.00" + Environment.NewLine);

            InnerExportRegistryTreeImageToLines(image, Text);
        }

        private void InnerExportRegistryTreeImageToLines(RegistryTreeImage image, List<string> lines)
        {
            InnerExportRegistryKeyImageToLines(image.HKEY_CLASSES_ROOT, lines);
            InnerExportRegistryKeyImageToLines(image.HKEY_CURRENT_CONFIG, lines);
            InnerExportRegistryKeyImageToLines(image.HKEY_CURRENT_USER, lines);
            InnerExportRegistryKeyImageToLines(image.HKEY_LOCAL_MACHINE, lines);
        }

        /// <summary>
        /// Writes keys in pre-order: the key line, its values, one empty line, then each subkey in
        /// turn. Every key is therefore directly followed by its values, as the importer expects.
        /// </summary>
        private void InnerExportRegistryKeyImageToLines(RegistryKeyNode key, List<string> lines)
        {
            lines.Add(key.ToString());
            lines.AddRange(key.Values.Select(value => value.ToString()));
            lines.Add(string.Empty);

            foreach (RegistryKeyNode k in key.SubKeys)
            {
                InnerExportRegistryKeyImageToLines(k, lines);
            }
        }
    }
}
