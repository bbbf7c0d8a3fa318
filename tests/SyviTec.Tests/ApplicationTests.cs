using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using SyviTec.Model;
using SyviTec.Model.CommonUtilites;
using Xunit;

namespace SyviTec.Tests
{
    public class ApplicationTests
    {
        [Fact]
        public void SilentRunFromTheProgramStartEndsInZipWithServiceLog()
        {
            var report = Path.Combine(TestEnvironment.NewFolder(), "report.zip");

            TestEnvironment.Run("mono", string.Format("\"{0}\" \"{1}\"", typeof(MGsiApplication).Assembly.Location, report));

            Assert.Contains("GetSystemInfoCore.log", TestEnvironment.EntryNames(report));
        }

        [Fact]
        public void ModuleSwitchedOffInConfigFileDoesNotRun()
        {
            var config = typeof(MGsiApplication).Assembly.Location + ".config";
            var original = File.ReadAllText(config);
            var setupLog = Path.Combine(CommonConstants.WindowsPath, "setup-config-test.log");
            TestEnvironment.WriteFile(setupLog, "setup");
            try
            {
                File.WriteAllText(config, original.Replace("key=\"SetupApiCollector\" value=\"true\"", "key=\"SetupApiCollector\" value=\"false\""));
                var application = TestEnvironment.NewApplication();
                var report = Path.Combine(TestEnvironment.NewFolder(), "report.zip");

                TestEnvironment.RunToEnd(application, report);

                Assert.False(TestEnvironment.Module(application, "SetupApiCollector").Enabled);
                Assert.DoesNotContain(TestEnvironment.EntryNames(report), name => name.StartsWith("Setupapi/"));
            }
            finally
            {
                File.WriteAllText(config, original);
                File.Delete(setupLog);
            }
        }

        [Fact]
        public void LowPriorityModulesRunAfterMediumOnes()
        {
            var priorities = TestEnvironment.NewApplication().AvailableModules.Select(module => module.Priority).ToList();

            Assert.Contains(ModulePriority.Medium, priorities);
            Assert.Contains(ModulePriority.Low, priorities);
            Assert.Equal(priorities.OrderBy(priority => priority == ModulePriority.Low), priorities);
        }

        [Fact]
        public void CancelRequestEndsRunWithoutArchive()
        {
            var application = TestEnvironment.NewApplication();
            var report = Path.Combine(TestEnvironment.NewFolder(), "report.zip");
            // Asked while the first module runs, so the modules after it are skipped.
            application.AvailableModules.First(module => module.Enabled).DataExtractionProgressChanged +=
                (sender, args) => application.StopExtractDataRequest();

            TestEnvironment.RunToEnd(application, report);

            Assert.False(File.Exists(report));
            Assert.False(application.IsExtractDataRunning);
        }

        [Fact]
        public void FailingModuleIsCollectedAndLaterModulesStillRun()
        {
            var application = TestEnvironment.NewApplication();
            var report = Path.Combine(TestEnvironment.NewFolder(), "report.zip");

            TestEnvironment.RunToEnd(application, report);

            // Windows event logs need kernel32, so that module fails on this machine.
            var failing = TestEnvironment.Module(application, "WinEvtCollector");
            var later = application.AvailableModules.SkipWhile(module => module != failing).Skip(1).Where(module => module.Enabled).ToList();
            var log = TestEnvironment.ReadEntry(report, "GetSystemInfoCore.log");
            log = log.Substring(log.LastIndexOf("Data extracting started."));
            Assert.NotEmpty(application.OccurredException.InnerExceptions);
            Assert.DoesNotContain("Finished module: " + failing.ModuleName, log);
            Assert.NotEmpty(later);
            Assert.All(later, module => Assert.Contains("Starting module: " + module.ModuleName, log));

            // A later run on the same application reports its own errors only.
            var errors = application.OccurredException.InnerExceptions.Count;
            TestEnvironment.RunToEnd(application, Path.Combine(TestEnvironment.NewFolder(), "again.zip"));
            Assert.Equal(errors, application.OccurredException.InnerExceptions.Count);
        }

        [Fact]
        public void StartAskedWhileArchivingIsIgnored()
        {
            var setupLog = Path.Combine(CommonConstants.WindowsPath, "inf", "setupapi.second.log");
            TestEnvironment.WriteFile(setupLog, "second start");
            try
            {
                var application = TestEnvironment.NewApplication();
                var folder = TestEnvironment.NewFolder();
                var second = Path.Combine(folder, "second.zip");
                var asked = 0;
                // The archive step names the entry it adds; the first such report asks for a new run.
                application.DataExtractingStatusChanged += (sender, args) =>
                {
                    if (application.CurrentActionName.StartsWith("Adding ") && Interlocked.Exchange(ref asked, 1) == 0)
                        application.StartExtractData(second);
                };

                TestEnvironment.RunToEnd(application, Path.Combine(folder, "report.zip"));

                Assert.Equal(1, asked);
                Assert.Contains("Setupapi/setupapi.second.log", TestEnvironment.EntryNames(Path.Combine(folder, "report.zip")));
                Assert.False(application.IsExtractDataRunning);
                Assert.False(File.Exists(second));
            }
            finally
            {
                File.Delete(setupLog);
            }
        }

        [Fact]
        public void ArchiveHoldsTempFilesUnderRelativeNamesWithProgressInRange()
        {
            var setupLog = Path.Combine(CommonConstants.WindowsPath, "inf", "setupapi.archive.log");
            TestEnvironment.WriteFile(setupLog, "archive");
            try
            {
                var application = TestEnvironment.NewApplication();
                var report = Path.Combine(TestEnvironment.NewFolder(), "report.zip");
                var progress = new ConcurrentQueue<int>();
                application.DataExtractingStatusChanged += (sender, args) => progress.Enqueue(((ProgressChangedEventArgs)args).ProgressPercentage);

                TestEnvironment.RunToEnd(application, report);

                Assert.Contains("Setupapi/setupapi.archive.log", TestEnvironment.EntryNames(report));
                Assert.Contains("GetSystemInfoCore.log", TestEnvironment.EntryNames(report));
                // The module shares and the archive each end at 100.
                Assert.True(SpinWait.SpinUntil(() => progress.Contains(100), 5000));
                Assert.All(progress, percent => Assert.InRange(percent, 0, 100));
            }
            finally
            {
                File.Delete(setupLog);
            }
        }
    }
}
