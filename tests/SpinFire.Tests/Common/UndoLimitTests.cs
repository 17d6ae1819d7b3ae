using System.Linq;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Options.Visualization;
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

        [Fact]
        public void AnEditAfterRevertingAViewsItemStatesCountsAsAnUnsavedChange()
        {
            var part = new object();
            var states = new RegisterChangesDictionary<object, AssemblyItemState>();
            states.Add(part, new AssemblyItemState { RenderMode = RenderMode.Wireframe });
            states.CommitChanges();

            states.RevertChanges();
            states[part].RenderMode = RenderMode.Shaded;

            Assert.Equal(RegisterChangesUtilities.State.Changed, states.State);
        }
    }
}
