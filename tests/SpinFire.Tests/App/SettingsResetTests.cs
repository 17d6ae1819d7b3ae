using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using Xunit;

namespace SpinFire.Tests.App
{
    public class SettingsResetTests
    {
        [Fact]
        public void ResetOffersTheUsersSectionsButNotTheHiddenTelemetrySection()
        {
            Assert.True(ApplicationSettings.Default.AreSettingsOpen());
            Assert.False(TelemetrySettings.Default.AreSettingsOpen());
        }
    }
}
