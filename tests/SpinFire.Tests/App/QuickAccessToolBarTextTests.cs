using System.Linq;
using SpinFire.Tests.Common;
using SpinFire.ViewModels.QuickAccessToolBar;
using Xunit;

namespace SpinFire.Tests.App
{
    // The quick access toolbar's items keep language keys in Name and ToolTip; the toolbar, its
    // item view and the customisation list show the text each key looks up, so en-US must hold
    // every key of the default items.
    public class QuickAccessToolBarTextTests
    {
        [Fact]
        public void EnglishHoldsEveryNameAndToolTipOfTheDefaultItems()
        {
            var keys = EnumLabelTests.EnglishKeys();
            var shown = QuickAccessToolBarViewModel.GetDefaultToolBarActions()
                .SelectMany(item => new[] { item.Name, item.ToolTip });

            Assert.All(shown, key => Assert.Contains(key, keys));
        }
    }
}
