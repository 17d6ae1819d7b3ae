/*
 * Lets the user pick two vertices in the 3D canvas and passes both points to a target. Two vertex
 * selection models are built on the canvas and its highlighting segment and are returned to the
 * base operator through GetSelectedItems, first then second. Once the pick completes, OnFinish
 * reads each model's Point in that same order and forwards them to the target, then notifies the
 * event handler.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public class Pick2VerticesOperator : PickOperator<IPick2VerticesTarget>
    {
        private readonly SelectedVertexModel<Interactive3DCanvas, Interactive3DView> _vertexModel1;
        private readonly SelectedVertexModel<Interactive3DCanvas, Interactive3DView> _vertexModel2;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new[] { _vertexModel1, _vertexModel2 };
        }

        /// <summary>
        /// Returns true whether or not a target is set; without a target the picked points are
        /// dropped and no pick event is raised.
        /// </summary>
        protected override bool OnFinish()
        {
            if (Target is not null)
            {
                Target.OnPick2Vertices(_vertexModel1.Point, _vertexModel2.Point);
                OperatorEventHandler.OnPick();
            }

            return true;
        }

        public Pick2VerticesOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "Pick2Vertices";
            _vertexModel1 = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey, true);
            _vertexModel2 = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey, true);
        }
    }
}
