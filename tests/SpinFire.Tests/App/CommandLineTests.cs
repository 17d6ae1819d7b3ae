using SpinFire.Commandline;
using Xunit;

namespace SpinFire.Tests.App
{
    public class CommandLineTests
    {
        [Fact]
        public void FilesAndSwitchesParseIntoAllOptions()
        {
            var options = AllOptions.Read(new[] { "--reader", "--highest", @"C:\parts\a b.stp", "b.jt" });

            Assert.Equal(new[] { @"C:\parts\a b.stp", "b.jt" }, options.FilePaths);
            Assert.True(options.ReaderMode);
            Assert.True(options.LoadWithHighestPreset);
            Assert.False(options.OpenWithExistingViewer);
            Assert.False(options.ImportToExistingViewer);
        }

        [Fact]
        public void NoArgumentsOrUnknownSwitchGiveNothingToHandOn()
        {
            Assert.Null(AllOptions.Read(new string[0]));
            Assert.Null(AllOptions.Read(new[] { "--no-such-switch", "a.stp" }));
        }

        [Fact]
        public void FilesAloneParseWithNoSwitchSet()
        {
            var options = AllOptions.Read(new[] { "a.stp" });

            Assert.Equal(new[] { "a.stp" }, options.FilePaths);
            Assert.False(options.ReaderMode || options.LoadWithLowPreset || options.LoadWithBalancedPreset || options.LoadWithHighPreset);
        }
    }
}
