/*
 * Lets the user pick a straight edge in the 3D canvas and passes the edge's points to a target. A
 * single straight-edge selection model is handed to the base operator. When the pick completes,
 * OnFinish gets the points from the model through an out array and forwards that array unchanged.
 */
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public class PickEdgeOperator : PickOperator<IPickEdgeTarget>
    {
        private readonly SelectedStraightEdgeModel<Interactive3DCanvas, Interactive3DView> _selectedItemModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new[] { _selectedItemModel };
        }

        protected override bool OnFinish()
        {
            if (Target is not null)
            {
                // The points are fetched only when a target exists, so a pick with no receiver
                // queries nothing.
                _selectedItemModel.GetEdgePoints(out Point[] linePoints);
                Target.OnPickEdge(linePoints);
                OperatorEventHandler.OnPick();
            }

            return true;
        }

        public PickEdgeOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickEdge";
            _selectedItemModel = new SelectedStraightEdgeModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
