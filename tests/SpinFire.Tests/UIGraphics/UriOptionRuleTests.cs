using SpinFire.UI.Graphics.Utilities;
using Xunit;

namespace SpinFire.Tests.UIGraphics
{
    public class UriOptionRuleTests
    {
        [Fact]
        public void UrlOptionAcceptsWebAddressesOnly()
        {
            Assert.Equal(SharedUriUtilities.UriValidationResult.IsValid, SharedUriUtilities.IsValidUri(" https://centro.example.com/api ", out var none));
            Assert.Null(none);
            Assert.Equal(SharedUriUtilities.UriValidationResult.IsNotValidEmpty, SharedUriUtilities.IsValidUri("  ", out _));
            Assert.Equal(SharedUriUtilities.UriValidationResult.IsNotValid, SharedUriUtilities.IsValidUri("centro.example.com", out var relative));
            Assert.NotNull(relative);
            Assert.Equal(SharedUriUtilities.UriValidationResult.IsNotValid, SharedUriUtilities.IsValidUri("file:///C:/data", out _));
        }
    }
}
