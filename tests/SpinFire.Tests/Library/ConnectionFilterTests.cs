using SpinFire.Library.Models;
using Xunit;

namespace SpinFire.Tests.Library
{
    public class ConnectionFilterTests
    {
        [Theory]
        [InlineData("A.STP", true)]
        [InlineData("part1.igs", true)]
        [InlineData("part12.igs", false)]
        [InlineData("a.stp.bak", false)]
        public void CustomFilterMatchesWholeNamesAgainstEachWildcard(string fileName, bool listed)
        {
            var filter = new ConnectionFilterModel("*.stp, part?.igs");

            Assert.Equal(listed, filter.Expression.IsMatch(fileName));
        }

        [Fact]
        public void BlankCustomFilterListsOnlyNamesWithAnExtension()
        {
            var filter = new ConnectionFilterModel("Custom", " ");

            Assert.Matches(filter.Expression, "model.jt");
            Assert.DoesNotMatch(filter.Expression, "README");
        }
    }
}
