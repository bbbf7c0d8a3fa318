using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using SyviTec.Model;
using SyviTec.Model.CommonInterfaces;
using SyviTec.Model.CommonUtilites;
using Xunit;

// MGsiApplication's finalizer deletes the shared temp folders, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyviTec.Tests
{
    /// <summary>
    /// Folders and runs shared by the tests. TEMP, windir, XDG_DATA_HOME and MONO_IOMAP come from
    /// test.runsettings.
    /// </summary>
    internal static class TestEnvironment
    {
        /// <summary>
        /// Every application made here stays referenced, so no finalizer removes the temp folders
        /// under a later test.
        /// </summary>
        private static readonly List<MGsiApplication> Applications = new List<MGsiApplication>();

        public static string NewFolder()
        {
            Directory.CreateDirectory(CommonConstants.LocalTempPath);
            var folder = Path.Combine(CommonConstants.LocalTempPath, "work", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static void WriteFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        public static MGsiApplication NewApplication()
        {
            var application = new MGsiApplication();
            Applications.Add(application);
            return application;
        }

        /// <summary>
        /// Starts the extraction and waits for DataExtractionCompleted.
        /// </summary>
        public static void RunToEnd(MGsiApplication application, string reportPath)
        {
            using (var completed = new ManualResetEventSlim())
            {
                EventHandler setCompleted = (sender, args) => completed.Set();
                application.DataExtractionCompleted += setCompleted;
                application.StartExtractData(reportPath);
                Assert.True(completed.Wait(TimeSpan.FromMinutes(2)), "The run did not complete.");
                application.DataExtractionCompleted -= setCompleted;
            }
        }

        public static string[] EntryNames(string zipPath)
        {
            using (var archive = ZipFile.OpenRead(zipPath))
                return archive.Entries.Select(entry => entry.FullName).ToArray();
        }

        public static string ReadEntry(string zipPath, string entryName)
        {
            using (var archive = ZipFile.OpenRead(zipPath))
            using (var reader = new StreamReader(archive.GetEntry(entryName).Open()))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// The application's own instance of a module class, found by name, since some module
        /// classes are internal.
        /// </summary>
        public static Module Module(MGsiApplication application, string className)
        {
            return application.AvailableModules.Single(module => module.GetType().Name == className);
        }

        /// <summary>
        /// The file of stubs/ at the repository's root.
        /// </summary>
        public static string Stub(string name)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var stub = Path.Combine(dir.FullName, "stubs", name);
                if (File.Exists(stub))
                    return stub;
            }

            throw new FileNotFoundException("No stub " + name);
        }

        /// <summary>
        /// Copies a stand-in to a path with its run bit set.
        /// </summary>
        public static void InstallStub(string name, string destination)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            File.Copy(Stub(name), destination, true);
            Run("chmod", "+x \"" + destination + "\"");
        }

        public static void Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
