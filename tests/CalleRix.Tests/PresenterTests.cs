/*
 * Checks the saved configuration and the update check. xUnit makes a new instance per test, so the
 * constructor points XDG_CONFIG_HOME at a fresh temporary folder for each one. Dispose restores
 * the previous value before deleting that folder.
 */
using System;
using System.IO;
using System.Reflection;
using Presenter;
using Xunit;

namespace CalleRix.Tests
{
    /// <summary>
    /// Points the user's application-data folder at a temporary one, where Config keeps its file.
    /// </summary>
    public sealed class PresenterTests : IDisposable
    {
        private readonly TempTree _t = new TempTree();
        /// <summary>
        /// The value before the test, possibly null, is kept so Dispose can restore it.
        /// </summary>
        private readonly string _configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public PresenterTests() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _t.Root);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _configHome);
            _t.Dispose();
        }

        [Fact]
        public void ConfigGivesDefaultsWithoutAFileAndBackItsSavedValues()
        {
            var defaults = Config.Load();
            Assert.True(defaults.AutoUpdate);
            // With no file yet, AutoUpdate defaults to true and the document root defaults to a
            // CalleRix folder under the user's documents.
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "CalleRix"), defaults.DocumentRoot);

            new Config { DocumentRoot = "/archive", AutoUpdate = false, UpdateUrl = "file:///updates/version.txt" }.Save();
            var loaded = Config.Load();

            Assert.True(File.Exists(Path.Combine(_t.Root, "CalleRix", "Config.xml")));
            Assert.Equal("/archive", loaded.DocumentRoot);
            Assert.False(loaded.AutoUpdate);
            Assert.Equal("file:///updates/version.txt", loaded.UpdateUrl);
        }

        private (bool, string, string) CheckForUpdateAt(string path)
        {
            // Saves the local file's path as a file URI, so the check reads it through the
            // configured update URL.
            new Config { UpdateUrl = new Uri(path).AbsoluteUri }.Save();
            bool result = Utilities.CheckForUpdate(out string errmsg, out string filename);
            return (result, errmsg, filename);
        }

        [Fact]
        public void UpdateCheckComparesTheFilesVersionWithTheProgramsAndReportsAnUnreadableFile()
        {
            string current = Assembly.GetEntryAssembly().GetName().Version.ToString();

            Assert.Equal((true, null, "Setup-99.exe"), CheckForUpdateAt(_t.File("newer.txt", "99.0.0.0\nSetup-99.exe\n")));
            Assert.Equal((false, null, null), CheckForUpdateAt(_t.File("same.txt", current + "\r\nSetup.exe\r\n")));
            // A missing file and a first line that is not a version both give false with an error
            // message.
            foreach (string path in new[] { Path.Combine(_t.Root, "missing.txt"), _t.File("malformed.txt", "latest\n") })
            {
                var (result, errmsg, _) = CheckForUpdateAt(path);
                Assert.False(result);
                Assert.False(string.IsNullOrEmpty(errmsg));
            }
        }
    }
}
