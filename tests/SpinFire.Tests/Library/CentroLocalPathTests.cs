using SpinFire.Library.Utilities;
using Xunit;

namespace SpinFire.Tests.Library
{
    // Centro part and resource names become local folder and file names through this rule; the
    // tree and resource list view models that call it load WPF types, so the rule is reached directly.
    public class CentroLocalPathTests
    {
        [Fact]
        public void CentroNamesLoseSeparatorsSemicolonsAndTrailingDotsBeforeBecomingLocalNames()
        {
            Assert.Equal("BracketRev2.step", FileUtilities.SanitizeFilePath("Bracket/Rev;2.step.."));
            Assert.Equal("..Base", FileUtilities.SanitizeFilePath("../Base"));
            Assert.Equal(string.Empty, FileUtilities.SanitizeFilePath("  "));
        }
    }
}
