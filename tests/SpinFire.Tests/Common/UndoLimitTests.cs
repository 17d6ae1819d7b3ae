using System.Linq;
using SpinFire.Common.Utilities;
using Xunit;

namespace SpinFire.Tests.Common
{
    public class UndoLimitTests
    {
        [Fact]
        public void AFullUndoStackDropsItsOldestStepAndANegativeLimitKeepsAll()
        {
            var limited = new LimitedSizeStack<int>(2);
            var unlimited = new LimitedSizeStack<int>(-1);
            foreach (var step in new[] { 1, 2, 3 })
            {
                limited.Push(step);
                unlimited.Push(step);
            }

            Assert.Equal(new[] { 3, 2 }, limited.ToArray());
            Assert.Equal(3, limited.Pop());
            Assert.Equal(new[] { 3, 2, 1 }, unlimited.ToList());
        }
    }
}
