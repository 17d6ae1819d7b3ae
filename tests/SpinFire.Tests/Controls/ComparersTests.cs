using System.Linq;
using SpinFire.Controls.Comparers;
using SpinFire.Controls.Interfaces;
using Xunit;

namespace SpinFire.Tests.Controls
{
    public class ComparersTests
    {
        class Named : IName
        {
            public string Name { get; set; }
            public int Size { get; set; }
        }

        [Fact]
        public void AlphanumericOrderReadsDigitRunsAsNumbers()
        {
            object[] names = { "Folder10", "folder2", "Folder1", null, "Folder02a", "Folder" };

            var ordered = names.OrderBy(n => n, AlphanumericComparer.Default).ToArray();

            Assert.Equal(new object[] { null, "Folder", "Folder1", "folder2", "Folder02a", "Folder10" }, ordered);
        }

        [Fact]
        public void NameComparerLooksAtNamesOnlyAndGenericComparerAtEveryProperty()
        {
            var left = new[] { new Named { Name = "A", Size = 1 } };
            var sameName = new[] { new Named { Name = "A", Size = 2 } };
            var same = new[] { new Named { Name = "A", Size = 1 } };

            Assert.True(left.SequenceEqual(sameName, NameComparer<Named>.Default));
            Assert.False(left.SequenceEqual(sameName, GenericComparer<Named>.Default));
            Assert.True(left.SequenceEqual(same, GenericComparer<Named>.Default));
        }
    }
}
