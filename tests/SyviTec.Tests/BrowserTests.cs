using System.IO;
using SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.GoogleChrome;
using SyviTec.Model.Modules.BrowsersFeaturesExtrctionModules.MozillaFirefox;
using Xunit;

namespace SyviTec.Tests
{
    public class BrowserTests
    {
        [Fact]
        public void ChromeHomePageSearchProviderExtensionsAndPreferencesAreCollected()
        {
            var preferences = ChromeFeatureExtractor.ChromePreferencesPath.Replace('\\', '/');
            TestEnvironment.WriteFile(preferences,
                "{\"homepage\":\"https://start.example.org/\",\"homepage_is_newtabpage\":false," +
                "\"default_search_provider_data\":{\"template_url_data\":{\"short_name\":\"Example Search\",\"url\":\"https://search.example.org/?q={searchTerms}\"}}," +
                "\"extensions\":{\"settings\":{\"aapbdbdomjkkjkaonfhkkikfgjllcleb\":{\"manifest\":{\"name\":\"Translate Helper\"}},\"bbbbbbbbbbbbbbbbbbbbbbbbbbbbbbbb\":{\"state\":1}}}}");
            try
            {
                var chrome = TestEnvironment.Module(TestEnvironment.NewApplication(), "ChromeFeatureExtractor");
                chrome.LogFileBasePath = TestEnvironment.NewFolder();

                chrome.StartDataExtraction();

                var output = chrome.LogFileBasePath;
                Assert.Equal(new[] { "homepage:\"https://start.example.org/\"", "homepage_is_newtabpage:\"False\"" },
                    File.ReadAllLines(Path.Combine(output, "StartPage.txt")));
                Assert.Contains("\"short_name\": \"Example Search\"", File.ReadAllText(Path.Combine(output, "SearchOptions.txt")));
                Assert.Equal(new[] { "Translate Helper" }, File.ReadAllLines(Path.Combine(output, "Plugins.txt")));
                Assert.Equal(File.ReadAllText(preferences), File.ReadAllText(Path.Combine(output, "Preferences")));
            }
            finally
            {
                File.Delete(preferences);
            }
        }

        [Fact]
        public void FirefoxPreferencesParserReadsUserPrefLinesOnly()
        {
            var prefs = Path.Combine(TestEnvironment.NewFolder(), "prefs.js");
            File.WriteAllLines(prefs, new[]
            {
                "// Mozilla User Preferences",
                "user_pref(\"browser.startup.homepage\", \"https://a.example/|https://b.example/\");",
                "user_pref(\"browser.search.selectedEngine\", \"Example, Inc.\");",
                "  user_pref(\"indented.line\", true);",
                "pref(\"default.line\", 1);"
            });

            var userPrefs = new FirefoxPreferencesJsParser(prefs).user_pref;

            Assert.Equal(2, userPrefs.Count);
            Assert.Equal("https://a.example/|https://b.example/", userPrefs["browser.startup.homepage"]);
            Assert.Equal("Example, Inc.", userPrefs["browser.search.selectedEngine"]);
        }
    }
}
