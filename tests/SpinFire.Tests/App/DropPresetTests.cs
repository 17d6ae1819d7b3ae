using SpinFire.License;
using SpinFire.ViewModels;
using Xunit;
using PerformanceMode = SpinFire.Graphics.Models.Options.ImporterPerformancePresetOptionModel.PerformanceMode;

namespace SpinFire.Tests.App
{
    public class DropPresetTests
    {
        [Fact]
        public void FilesOfMixedFormatsAreOfferedNoCustomOptions()
        {
            Assert.Contains(PresetUtilities.GetPresetPerformanceModes(), m => m.PerformanceMode == PerformanceMode.Custom);
            Assert.DoesNotContain(PresetUtilities.GetPassthruPresetPerformanceModes(), m => m.PerformanceMode == PerformanceMode.Custom);
        }

        [Fact]
        public void ThePromptOpensOnTheCurrentPresetAndKeepsItWithoutOne()
        {
            var modes = PresetUtilities.GetPassthruPresetPerformanceModes();

            modes.SelectPreset(PerformanceMode.High);
            Assert.Equal(PerformanceMode.High, modes.CurrentPerformanceMode.PerformanceMode);

            modes.SelectPreset(PerformanceMode.Custom);
            modes.SelectPreset(null);
            Assert.Equal(PerformanceMode.High, modes.CurrentPerformanceMode.PerformanceMode);
        }
    }

    public class LicenceBorrowTests
    {
        [Fact]
        public void BorrowingIsRefusedWithoutAFloatingLicence()
        {
            Assert.Equal(LicenseStatus.BorrowError, ProductState.BorrowLicense(3, out int sentinelStatus));
        }
    }
}
