using System;
using System.IO;

using System.Globalization;
using System.Windows.Forms;
using SyviTec.GUIViewAndController.GUI;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;

namespace SyviTec
{
    public static class CommonUtilites
    {
        // ReSharper disable once InconsistentNaming
        public static string DefaultReportExtension = ".zip";

        public static string CreateLogsArchivePath(string ext)
        {
            return Path.Combine(GetDefaultArchivePath(), CreateGsiLogName(ext));
        }

        public static string GetDefaultArchivePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }

        /// <summary>
        /// The invariant culture's default date-time text contains slashes, a space and colons, and
        /// all of them become underscores, so the name has no path separators or colons. An
        /// extension passed without a dot, such as "zip", gains one and becomes ".zip".
        /// </summary>
        public static string CreateGsiLogName(string ext)
        {
            var normalDateTimeFormatString = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            var reportName = string.Join("_",
                                         new[]
                                             {
                                                 "GetSystemInfo",
                                                 Environment.MachineName,
                                                 Environment.UserName,
                                                 normalDateTimeFormatString.Replace(':', '_')
                                                                            .Replace('/', '_')
                                                                            .Replace(' ', '_')
                                             });


            if (!ext.StartsWith("."))
                ext = "." + ext;

            return reportName + ext;
        }

        // ReSharper disable once InconsistentNaming
        public static string CorrectReportFileNameIfNeed(string fullFileName)
        {
            string filePath, fileName;
            char dirSeparator;

            // The split's own separator is used again when rejoining, so the path keeps the
            // separator style it came with.
            fullFileName.GetFilePathAndNameUnsafe(out filePath, out fileName, out dirSeparator);

            if (string.IsNullOrEmpty(fileName))
                fileName = CreateGsiLogName(DefaultReportExtension);

            if (string.IsNullOrEmpty(filePath))
                filePath = GetDefaultArchivePath();

            // The check is a plain suffix test, so "report" becomes "report.zip" and "report.txt"
            // becomes "report.txt.zip".
            if (!fileName.EndsWith(DefaultReportExtension))
                fileName += DefaultReportExtension;

            return filePath + dirSeparator + fileName;
        }

        // ReSharper disable once InconsistentNaming
        public static bool ValidateAndPrepareReportPath(ref string outputPath, bool silentMode = false)
        {
            // The path is passed by ref, so the caller gets back the generated or corrected path
            // even when the method returns false.
            if (string.IsNullOrEmpty(outputPath))
                outputPath = CreateLogsArchivePath(DefaultReportExtension);
            else
            {
                outputPath = CorrectReportFileNameIfNeed(outputPath);
            }

            try
            {        
                if (File.Exists(outputPath))
                {
                    if (!silentMode)
                    {
                        // Both No and Cancel return false and leave the existing file in place.
                        if (MessageBox.Show(string.Format("Are you sure you want to replace existing file {0}?",
                            outputPath), Application.ProductName,
                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) !=
                            DialogResult.Yes)
                            return false;
                        
                        File.Delete(outputPath);
                    }
                    else
                    {
                        File.Delete(outputPath);
                    }
                }

                var folderName = Path.GetDirectoryName(outputPath);
                // A bare root such as "C:\" has no directory name, so the method returns false
                // here.
                if (string.IsNullOrEmpty(folderName))
                    return false;

                if(!Directory.Exists(folderName))
                    Directory.CreateDirectory(folderName);
                TestFile(outputPath);
            }
            catch (Exception)
            {
                // Every exception in the block, including a failed delete or folder creation,
                // becomes a false result. The message is shown only when not silent.
                if (!silentMode)
                    ExceptionHelper.ShowErrorMessage(string.Format("Cannot create the {0} report file. File path is incorrect.", outputPath));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Probes write access to the final path. DeleteOnClose removes the probe file on Close,
        /// and File.Delete does not throw when the file is already gone.
        /// </summary>
        private static void TestFile(string filePath)
        {
            // Exception will be thrown if the operation is failed.
            var fs = File.Create(filePath, 1024, FileOptions.DeleteOnClose);
            fs.Close();

            File.Delete(filePath);
        }
    }
}
