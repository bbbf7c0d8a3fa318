using System;
using System.IO;
using Xunit;

namespace SyviTec.Tests
{
    public class ReportPathTests
    {
        [Fact]
        public void NoPathGivesDefaultZipNameOnDesktop()
        {
            // A null path is replaced with a default name on the desktop.
            string path = null;

            Assert.True(CommonUtilites.ValidateAndPrepareReportPath(ref path, true));

            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetDirectoryName(path));
            Assert.StartsWith("GetSystemInfo_" + Environment.MachineName + "_", Path.GetFileName(path));
            Assert.EndsWith(".zip", path);
        }

        [Fact]
        public void GivenPathGetsZipExtensionReplacesFileAndMakesFolder()
        {
            var folder = TestEnvironment.NewFolder();
            var existing = Path.Combine(folder, "report.zip");
            File.WriteAllText(existing, "old report");
            var path = Path.Combine(folder, "report");
            var nested = Path.Combine(folder, "new", "reports", "report.zip");

            Assert.True(CommonUtilites.ValidateAndPrepareReportPath(ref path, true));
            Assert.True(CommonUtilites.ValidateAndPrepareReportPath(ref nested, true));

            // A path without an extension comes back with ".zip" appended, matching the file
            // written above.
            Assert.Equal(existing, path);
            // Preparing the path deletes an existing report there.
            Assert.False(File.Exists(existing));
            // Missing parent folders of the nested path get created.
            Assert.True(Directory.Exists(Path.GetDirectoryName(nested)));
        }
    }
}
