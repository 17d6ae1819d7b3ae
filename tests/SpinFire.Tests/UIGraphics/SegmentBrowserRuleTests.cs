using SpinFire.UI.Graphics.SegmentBrowser.Properties;
using Xunit;

namespace SpinFire.Tests.UIGraphics
{
    public class SegmentBrowserRuleTests
    {
        [Fact]
        public void ShellAttributeRowSaysNoneSomeOrAllByTheUnsetSentinel()
        {
            Assert.Equal("None", new ValiditiesProperty<bool>(new bool[0], false).Quantity);
            Assert.Equal("Some", new ValiditiesProperty<bool>(new[] { true, false, true }, false).Quantity);
            Assert.Equal("All", new ValiditiesProperty<bool>(new[] { true, true }, false).Quantity);
        }
    }
}
