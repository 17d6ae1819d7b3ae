using System;
using System.IO;
using SpinFire.Common.Utilities;
using Xunit;

namespace SpinFire.Tests.Common
{
    public class SettingsFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SpinFireSettingsTests", Guid.NewGuid().ToString());

        public SettingsFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ASavedSettingReadsBackAsTheSameTextAfterTheFileChanged()
        {
            var path = Path.Combine(_folder, "Settings.config");
            var configuration = path.OpenConfiguration();
            ConfigurationExtensions.WriteSetting(configuration, "userSettings", "SpinFire.Common.Properties.Settings", "FirstName", "a & <b>");
            configuration.Save();

            // The cached copy had no file; the saved file is newer, so it is read again.
            var reopened = path.OpenConfiguration();
            Assert.Equal("a & <b>", reopened.GetValue("userSettings/", "SpinFire.Common.Properties.Settings", "FirstName"));
            Assert.Null(reopened.GetValue("userSettings/", "SpinFire.Common.Properties.Settings", "LastName"));
        }

        [Fact]
        public void ASettingSavedToALongPathReachesThatFile()
        {
            var folder = Path.Combine(_folder, new string('d', 200));
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "Long.config");
            var configuration = path.OpenConfiguration();
            ConfigurationExtensions.WriteSetting(configuration, "userSettings", "SpinFire.Common.Properties.Settings", "FirstName", "Ann");
            configuration.SetValue("userSettings/", "SpinFire.Common.Properties.Settings", "LastName", "Lee");

            Assert.Equal("Lee", path.OpenConfiguration().GetValue("userSettings/", "SpinFire.Common.Properties.Settings", "LastName"));
        }

        [Fact]
        public void AnOldImportSettingOpenShellsIsReadAsSurfaces()
        {
            var path = Path.Combine(_folder, "Old.config");
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" +
                "<sectionGroup name=\"userSettings\" type=\"System.Configuration.UserSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\">" +
                "<section name=\"SpinFire.Common.Properties.ImportSTEPSettings\" type=\"System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" />" +
                "</sectionGroup></configSections><userSettings><SpinFire.Common.Properties.ImportSTEPSettings>" +
                "<setting name=\"OpenShells\" serializeAs=\"String\"><value>False</value></setting>" +
                "</SpinFire.Common.Properties.ImportSTEPSettings></userSettings></configuration>");

            var configuration = path.OpenConfiguration();

            Assert.Equal("False", configuration.GetValue("userSettings/", "SpinFire.Common.Properties.ImportSTEPSettings", "Surfaces"));
            Assert.Null(configuration.GetValue("userSettings/", "SpinFire.Common.Properties.ImportSTEPSettings", "OpenShells"));
        }

        [Fact]
        public void AnUnreadableSettingsFileIsReportedAndRemovedOnlyWhenAsked()
        {
            var path = Path.Combine(_folder, "Broken.config");
            File.WriteAllText(path, "<configuration><userSettings>");

            Assert.Null(path.TryOpenConfiguration(out var kept));
            Assert.NotEmpty(kept);
            Assert.True(File.Exists(path));

            Assert.Null(path.TryOpenConfiguration(out var removed, true));
            Assert.NotEmpty(removed);
            Assert.False(File.Exists(path));

            Assert.Null(_folder.FindTryOpenConfiguration(out _));
        }
    }
}
