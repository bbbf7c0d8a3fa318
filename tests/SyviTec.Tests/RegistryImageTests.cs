using System;
using System.IO;
using System.Linq;
using System.Resources;
using Microsoft.Win32;
using SyviTec.Model;
using SyviTec.Model.CommonUtilites.WinRegistry;
using SyviTec.RegistryImages;
using Xunit;

namespace SyviTec.Tests
{
    public class RegistryImageTests
    {
        private const string Header = "Windows Registry Editor Version 5.00";

        private static RegistryTreeImage ImportFile(string path, params string[] lines)
        {
            File.WriteAllLines(path, lines);
            return RegistryTreeImage.Import(new RegistryTreeImageFromFileTextImporter(path));
        }

        private static string[] Export(RegistryTreeImage image)
        {
            var exporter = new RegistryTreeImageToTextExporter();
            exporter.ExportRegistryTreeImage(image);
            return exporter.Text.ToArray();
        }

        [Fact]
        public void DifferenceFileMarksAddedRemovedAndChangedValues()
        {
            var folder = TestEnvironment.NewFolder();
            var defaults = ImportFile(Path.Combine(folder, "defaults.reg"), Header, "",
                @"[HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main]",
                "\"Start Page\"=\"http://go.example/\"",
                "\"Search Page\"=\"http://search.example/\"",
                "\"Same\"=dword:00000001");
            var obtained = ImportFile(Path.Combine(folder, "obtained.reg"), Header, "",
                @"[HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main]",
                "\"Start Page\"=\"http://home.example/\"",
                "\"Same\"=dword:00000001",
                @"[HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\Main\Added]",
                "\"Toolbar\"=\"new\"");
            var differenceFile = Path.Combine(folder, "difference", "MsIe_HKCU_SettingDifference.txt");

            new RegistryTreeImageToFileExporter(differenceFile).ExportRegistryTreeImage(RegistryDifference.GetTreeDifference(defaults, obtained));

            var lines = File.ReadAllLines(differenceFile);
            Assert.Contains(@"[HKEY_CURRENT_USER\SOFTWARE\MICROSOFT\INTERNET EXPLORER\MAIN]", lines);
            Assert.Contains("[CHANGE] \"START PAGE\"=\"HTTP://HOME.EXAMPLE/\" (HTTP://GO.EXAMPLE/)", lines);
            Assert.Contains("[REMOVE] \"SEARCH PAGE\"=\"HTTP://SEARCH.EXAMPLE/\"", lines);
            Assert.Contains(@"[HKEY_CURRENT_USER\SOFTWARE\MICROSOFT\INTERNET EXPLORER\MAIN\ADDED]", lines);
            Assert.Contains("[ADD] \"TOOLBAR\"=\"NEW\"", lines);
            Assert.DoesNotContain(lines, line => line.Contains("SAME"));
        }

        [Fact]
        public void ShippedIeDefaultsImportAsTheirBranchKeys()
        {
            var resources = new ResourceManager("SyviTec.Properties.Resources", typeof(MGsiApplication).Assembly);

            foreach (var name in new[] { "HKLM_IE_DEFAULTS", "HKCU_IE_DEFAULTS" })
            {
                var importer = new RegistryTreeImageFromTextImporter { Lines = resources.GetString(name).Split('\n') };
                var exported = Export(importer.ImportRegistryTreeImage());

                Assert.Contains(exported, line => line.EndsWith(@"\SOFTWARE\MICROSOFT\INTERNET EXPLORER]"));
            }
        }

        [Fact]
        public void ExportWithMultiLineValuesImportsAndExportsBackTheSame()
        {
            var folder = TestEnvironment.NewFolder();
            var image = ImportFile(Path.Combine(folder, "export.reg"), Header, "",
                @"[HKEY_LOCAL_MACHINE\SOFTWARE\Test]",
                "@=\"Default text\"",
                @"""Binary""=hex:01,02,03,\",
                "  04,05",
                "\"Text\"=\"first line",
                "second line\"",
                "\"Count\"=dword:0000002a");

            var exported = Export(image);
            var key = image.HKEY_LOCAL_MACHINE.SubKeys.Single().SubKeys.Single();
            var again = Export(ImportFile(Path.Combine(folder, "again.reg"), exported));

            Assert.Equal(@"[HKEY_LOCAL_MACHINE\SOFTWARE\TEST]", key.ToString());
            Assert.Equal(new[] { "", "HEX", "", "DWORD" }, key.Values.Select(value => value.TypeName));
            Assert.Equal("01,02,03,04,05", key.Values[1].Value);
            Assert.StartsWith("FIRST LINE", key.Values[2].Value);
            Assert.EndsWith("SECOND LINE", key.Values[2].Value);
            Assert.Contains("@=\"DEFAULT TEXT\"", exported);
            Assert.Contains("\"COUNT\"=DWORD:0000002A", exported);
            Assert.Equal(exported, again);
        }

        [Fact]
        public void IeBranchExportThatCannotRunFailsTheModule()
        {
            // regedit and the kernel32 redirection switch are not on this machine.
            var module = TestEnvironment.Module(TestEnvironment.NewApplication(), "MSIERegistryPathExtractor");
            module.LogFileBasePath = TestEnvironment.NewFolder();

            Assert.ThrowsAny<Exception>(() => module.StartDataExtraction());
        }

        [Fact]
        public void KeyPathsOfTheGivenBranchAreListedOncePerCall()
        {
            const string branch = @"HKCU\Software\SyviTecTest";
            WinRegistry.CreateKey(branch + @"\A\Inner").Dispose();
            WinRegistry.CreateKey(branch + @"\B").Dispose();
            try
            {
                // Mono's registry gives the names in lower case.
                var expected = new[] { "", @"\A", @"\A\Inner", @"\B" }.Select(key => @"HKEY_CURRENT_USER\Software\SyviTecTest" + key);

                Assert.Equal(expected, WinRegistry.GetAllRegistryKeyPaths(branch, Wow3264Redirection.WithRedirection).OrderBy(key => key), StringComparer.OrdinalIgnoreCase);
                Assert.Equal(expected, WinRegistry.GetAllRegistryKeyPaths(branch, Wow3264Redirection.WithRedirection).OrderBy(key => key), StringComparer.OrdinalIgnoreCase);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\SyviTecTest");
            }
        }

        [Fact]
        public void InvalidLinesAreRefused()
        {
            var importer = new RegistryTreeImageFromTextImporter { Lines = new[] { Header, "[HKEY_CURRENT_USER\\Software]", "not a registry line" } };
            Assert.Throws<ArgumentException>(() => importer.ImportRegistryTreeImage());

            importer.Lines = new[] { Header, "\"Name\"=\"value\"", "[HKEY_CURRENT_USER\\Software]" };
            Assert.Throws<InvalidOperationException>(() => importer.ImportRegistryTreeImage());

            importer.Lines = new[] { Header, "[HKEY_USERS\\.DEFAULT]" };
            Assert.Throws<InvalidOperationException>(() => importer.ImportRegistryTreeImage());
        }
    }
}
