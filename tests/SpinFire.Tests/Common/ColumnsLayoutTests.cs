using SpinFire.Common.Models;
using Xunit;

namespace SpinFire.Tests.Common
{
    public class ColumnsLayoutTests
    {
        [Fact]
        public void ASavedColumnLayoutReadsBackWithItsOrderAndWidths()
        {
            var saved = new ColumnsModel(null);
            saved.UpdateColumnData("Name", 1, 120.5);
            saved.UpdateColumnData("Size", 0, 60);
            saved.UpdateColumnData("Name", 2, 80);

            var read = new ColumnsModel(saved.SerializeColumnsDataByName());

            Assert.Equal(2, read.ColumnsDataByName.Count);
            Assert.Equal(2, read.ColumnsDataByName["Name"].Key);
            Assert.Equal(80, read.ColumnsDataByName["Name"].Value);
            Assert.Equal(60, read.ColumnsDataByName["Size"].Value);
            Assert.Empty(new ColumnsModel("not xml").ColumnsDataByName);
        }
    }
}
