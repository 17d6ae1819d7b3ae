using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace SpinFire.Tests.Core
{
    public class SequenceExtensionsTests
    {
        [Fact]
        public void SplitRunsJoinsFirstAndLastRunOnlyWhenTheSequenceEndsInARun()
        {
            // SequenceExtensions is internal to SpinFire.Core.
            var splitRuns = typeof(FlattenExtensions).Assembly.GetType("SequenceExtensions").GetMethod("SplitRuns").MakeGenericMethod(typeof(int));
            var runs = (IEnumerable<List<int>>)splitRuns.Invoke(null, new object[] { new[] { 1, 2, 0, 3, 0 }, new Predicate<int>(i => i != 0) });
            Assert.Equal(new[] { new[] { 3 }, new[] { 1, 2 } }, runs.Select(run => run.ToArray()));
        }
    }
}
