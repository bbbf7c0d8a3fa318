using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SyviTec.Model;
using SyviTec.Model.CommonUtilites;
using SyviTec.Model.CommonUtilites.StandardClassesExtensions;
using SyviTec.Model.Modules.FilesProcessingModules.FilesCollectionModules;
using SyviTec.Model.Modules.FilesProcessingModules.FilesListCollecting;
using SyviTec.Model.Modules.FilesProcessingModules.ServiceStuctures;
using SyviTec.Model.Modules.FilesVersionsExtractionModules;
using Xunit;

namespace SyviTec.Tests
{
    public class FilesModuleTests
    {
        /// <summary>
        /// The overview module's base with a pattern of this machine.
        /// </summary>
        private class FolderOverview : FilesListCollectBase
        {
            public string Pattern;
            public string Output;

            protected override List<SearchFileInfo> FilesToCollect
            {
                get { return new List<SearchFileInfo> { new SearchFileInfo(Pattern) }; }
            }

            public override string LogFileName
            {
                get { return Output; }
            }
        }

        /// <summary>
        /// The version modules' base with a folder of this machine.
        /// </summary>
        private class VersionReport : ProductModulesVersionsExtractorBase
        {
            public string Folder;
            public string Output;

            protected override IEnumerable<string> FilesSearchPaths
            {
                get { return new[] { Folder }; }
            }

            protected override IEnumerable<string> FilesSearchPatterns
            {
                get { return new[] { "*.exe", "*.dll" }; }
            }

            public override string LogFileName
            {
                get { return Output; }
            }
        }

        /// <summary>
        /// The copying modules' base with a template that names no destination folder.
        /// </summary>
        private class TemplateWithoutDestination : FilesEntitiesCollectBase
        {
            public string Pattern;

            protected override List<SearchFileInfo> FilesToCollect
            {
                get { return new List<SearchFileInfo> { new SearchFileInfo(Pattern, null, false) }; }
            }
        }

        [Fact]
        public void SetupLogsAreCopiedAndSameNamesKeptApart()
        {
            var sources = new[]
            {
                Path.Combine(CommonConstants.WindowsPath, "inf", "setupapi.dev.log"),
                Path.Combine(CommonConstants.WindowsPath, "setupapi.dev.log"),
                Path.Combine(CommonConstants.WindowsPath, "setupact.log")
            };
            foreach (var source in sources)
                TestEnvironment.WriteFile(source, source);
            try
            {
                var module = TestEnvironment.Module(TestEnvironment.NewApplication(), "SetupApiCollector");
                module.LogFileBasePath = TestEnvironment.NewFolder();

                module.StartDataExtraction();

                var copies = Directory.GetFiles(module.LogFileBasePath);
                Assert.Equal(sources.OrderBy(s => s), copies.Select(File.ReadAllText).OrderBy(s => s));
                Assert.Contains(copies, copy => Path.GetFileName(copy) == "setupapi.dev.log");
                Assert.Contains(copies, copy => Path.GetFileName(copy).StartsWith("setupapi.dev "));
            }
            finally
            {
                foreach (var source in sources)
                    File.Delete(source);
            }
        }

        [Fact]
        public void TemplateWithoutDestinationCopiesIntoTheModuleFolder()
        {
            var folder = TestEnvironment.NewFolder();
            TestEnvironment.WriteFile(Path.Combine(folder, "source", "a.log"), "a");
            var collect = new TemplateWithoutDestination { Pattern = Path.Combine(folder, "source", "*.log"), LogFileBasePath = Path.Combine(folder, "out") };

            collect.StartDataExtraction();

            Assert.Equal("a", File.ReadAllText(Path.Combine(folder, "out", "a.log")));
        }

        [Fact]
        public void FolderOverviewListsEachFoundPathOnItsOwnLine()
        {
            var folder = TestEnvironment.NewFolder();
            var files = new[] { Path.Combine(folder, "a.txt"), Path.Combine(folder, "b.ini") };
            foreach (var file in files)
                File.WriteAllText(file, "x");
            var overview = new FolderOverview { Pattern = folder + "/*", Output = Path.Combine(folder, "overview.out") };

            overview.StartDataExtraction();

            Assert.Equal(files, File.ReadAllLines(overview.Output).OrderBy(line => line));
        }

        [Fact]
        public void VersionReportListsEachFileWithItsVersion()
        {
            var folder = TestEnvironment.NewFolder();
            var binaries = Path.Combine(folder, "bin");
            Directory.CreateDirectory(binaries);
            var program = Path.Combine(binaries, "SyviTec.exe");
            File.Copy(typeof(MGsiApplication).Assembly.Location, program);
            var version = FileVersionInfo.GetVersionInfo(program).FileVersion;
            var report = new VersionReport { Folder = binaries, Output = Path.Combine(folder, "versions.txt") };

            report.StartDataExtraction();

            Assert.False(string.IsNullOrEmpty(version));
            Assert.Equal(new[] { "The list of versions for *.exe files from " + binaries + ":", "", program + " -> " + version, "" },
                File.ReadAllLines(report.Output));
        }

        [Fact]
        public void FilePatternWithStarFolderLevelSearchesEveryFolder()
        {
            var folder = TestEnvironment.NewFolder();
            var expected = new[] { Path.Combine(folder, "A", "sub", "1.txt"), Path.Combine(folder, "B", "sub", "2.txt") };
            foreach (var file in expected.Concat(new[] { Path.Combine(folder, "C", "other", "3.txt"), Path.Combine(folder, "top.txt") }))
                TestEnvironment.WriteFile(file, "x");

            var found = (folder + "/*/sub/*.txt").GetFilesByPattern();

            Assert.Equal(expected, found.OrderBy(file => file));
        }

        [Fact]
        public void FilePatternWithAllDirectoriesSearchesBelowAFolderAtTheRoot()
        {
            var programFilesCreated = !Directory.Exists(CommonConstants.ProgramFiles);
            var name = Guid.NewGuid().ToString("N") + ".txt";
            var testFolder = Path.Combine(CommonConstants.ProgramFiles, "Test " + Guid.NewGuid().ToString("N"));
            var file = Path.Combine(testFolder, "sub", name);
            TestEnvironment.WriteFile(file, "x");
            try
            {
                var found = Path.Combine(CommonConstants.ProgramFiles, name).GetFilesByPattern(SearchOption.AllDirectories);

                Assert.Equal(new[] { file }, found);
            }
            finally
            {
                Directory.Delete(programFilesCreated ? CommonConstants.ProgramFiles : testFolder, true);
            }
        }
    }
}
