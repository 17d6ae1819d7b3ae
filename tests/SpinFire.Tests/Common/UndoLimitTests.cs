using System.Collections.Generic;
using System.Linq;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Views.AssemblyItemStates;
using SpinFire.IO.Options.Visualization;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Transactions;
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

        [Fact]
        public void ClearingAViewsItemStatesCountsLikeRemovingEachAndIgnoresLaterEditsOfThem()
        {
            var saved = new AssemblyItemState { RenderMode = RenderMode.Wireframe };
            var committed = new RegisterChangesDictionary<object, AssemblyItemState>();
            committed.Add(new object(), saved);
            committed.CommitChanges();
            var added = new RegisterChangesDictionary<object, AssemblyItemState>();
            added.Add(new object(), new AssemblyItemState { RenderMode = RenderMode.Wireframe });

            committed.Clear();
            added.Clear();
            saved.RenderMode = RenderMode.Shaded;
            saved.RenderMode = RenderMode.Wireframe;

            Assert.Equal(RegisterChangesUtilities.State.Changed, committed.State);
            Assert.Equal(RegisterChangesUtilities.State.Unchanged, added.State);
        }

        // Appends each matrix to its placement, as a drawing item does.
        private sealed class Placed : ITransformable
        {
            public readonly HPS.MatrixKit Matrix = new HPS.MatrixKit();
            public void ApplyTransform(HPS.MatrixKit matrixKit, bool isPreviewTransform = false) => Matrix.MultiplyAndAssign(matrixKit);
            public void CopyAndTransform(HPS.MatrixKit[] matrixKits, bool isPreviewTransform = false) { }
            public void ApplyTemporaryCopy(HPS.MatrixKit matrixKit) { }
            public void RemoveTemporaryCopy() { }
            public void UndoCopy() { }
        }

        [Fact]
        public void UndoingAMoveOfARotationAndATranslationPutsTheItemBack()
        {
            var item = new Placed();
            var matrices = new[] { new HPS.MatrixKit().Rotate(0, 0, 90), new HPS.MatrixKit().Translate(10, 0, 0) };
            var move = new TransformItemsTransaction(new List<ITransformable> { item }, "Move", matrices, false);
            item.ApplyTransform(matrices[0]);
            item.ApplyTransform(matrices[1]);

            move.Undo();

            var point = item.Matrix.Transform(new HPS.Point(1, 2, 3));
            Assert.Equal((1.0, 2.0, 3.0), (System.Math.Round(point.x, 4), System.Math.Round(point.y, 4), System.Math.Round(point.z, 4)));
        }
    }
}
