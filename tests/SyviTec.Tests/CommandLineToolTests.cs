using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SyviTec.Model;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.Modules;
using Xunit;

namespace SyviTec.Tests
{
    public class CommandLineToolTests
    {
        /// <summary>
        /// Puts stubs/avp.com into a product folder where AvpComHelper looks, with the given
        /// profiles (none: no profiles folder at all), and removes it again.
        /// </summary>
        private sealed class AvpComStandIn : IDisposable
        {
            private readonly string _productsFolder = Path.Combine(CommonConstants.ProgramFiles, "Daldario Lab");
            private readonly string _productFolder;
            private readonly bool _productsFolderCreated;

            public AvpComStandIn(params string[] profiles)
            {
                _productsFolderCreated = !Directory.Exists(_productsFolder);
                _productFolder = Path.Combine(_productsFolder, "Test " + Guid.NewGuid().ToString("N"));
                TestEnvironment.InstallStub("avp.com", Path.Combine(_productFolder, "avp.com"));
                foreach (var profile in profiles)
                    TestEnvironment.WriteFile(Path.Combine(_productFolder, "profiles", profile), "Enabled=yes\nLevel=" + profile.Length + "\n");
            }

            public void Dispose()
            {
                Directory.Delete(_productsFolderCreated ? _productsFolder : _productFolder, true);
            }
        }

        private static string[] RunModule(string className, List<int> progress = null)
        {
            var module = TestEnvironment.Module(TestEnvironment.NewApplication(), className);
            module.LogFileBasePath = TestEnvironment.NewFolder();
            if (progress != null)
                module.DataExtractionProgressChanged += (sender, args) => progress.Add(args.Progress);

            module.StartDataExtraction();

            return File.ReadAllLines(module.LogFilePath);
        }

        [Fact]
        public void StatisticsModuleWritesOneSectionPerProfile()
        {
            using (new AvpComStandIn("Scan_My_Computer", "Updater"))
            {
                var progress = new List<int>();
                var lines = RunModule("AvpComStatisticsCollector", progress);

                Assert.Equal(new[] { "Scan_My_Computer:", "Updater:" }, lines.Where(line => line.EndsWith(":")));
                Assert.Equal(2, lines.Count(line => line == "Settings: 2"));
                Assert.Equal(progress.OrderBy(percent => percent), progress);
                Assert.Equal(100, progress.Last());
            }
        }

        [Fact]
        public void SettingsModuleWritesOneExportPerProfileAndRemovesItsTempFiles()
        {
            using (new AvpComStandIn("Scan_My_Computer", "Updater"))
            {
                var lines = RunModule("AvpComSettingsCollector");

                Assert.Equal(new[] { "Scan_My_Computer_settings:", "Updater_settings:" }, lines.Where(line => line.EndsWith("_settings:")));
                Assert.Contains("[Updater]", lines);
                Assert.Equal(new[] { "Level=16", "Level=7" }, lines.Where(line => line.StartsWith("Level=")));
                Assert.Empty(Directory.GetFiles(CommonConstants.LocalTempPath, "*_settings.txt"));
            }
        }

        [Fact]
        public void ToolWithoutProfileListRunsOnceWithoutProfile()
        {
            using (new AvpComStandIn())
            {
                Assert.Equal(new[] { ":" }, RunModule("AvpComStatisticsCollector").Where(line => line.EndsWith(":")));
                Assert.Equal(new[] { "_settings:" }, RunModule("AvpComSettingsCollector").Where(line => line.EndsWith("_settings:")));
            }
        }

        [Fact]
        public void NetworkAgentCheckOutputLandsInItsFileAndMissingFolderIsSkipped()
        {
            var checkerPath = ((string)typeof(KlnagchkOutputCollect).GetField("KlnagchkPath", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null)).Replace('\\', '/');
            var checker = CommonConstants.ProgramFiles + checkerPath;
            var vendorFolder = CommonConstants.ProgramFiles + "/" + checkerPath.Split('/')[1];
            var vendorFolderCreated = !Directory.Exists(vendorFolder);
            TestEnvironment.InstallStub("klnagchk.exe", checker);
            try
            {
                var module = TestEnvironment.Module(TestEnvironment.NewApplication(), "KlnagchkOutputCollect");
                File.Delete(module.LogFileName);

                module.StartDataExtraction();

                Assert.False(File.Exists(CommonConstants.ProgramFilesX86 + checkerPath));
                Assert.Equal(Path.Combine(MGsiCoreEnvironment.TempPath, "klnagchk_" + CommonConstants.ComputerName + ".txt"), module.LogFileName);
                Assert.Contains("Host: " + CommonConstants.ComputerName, File.ReadAllLines(module.LogFileName));
            }
            finally
            {
                if (vendorFolderCreated)
                    Directory.Delete(vendorFolder, true);
                else
                    File.Delete(checker);
            }
        }
    }
}
