/*
 * Lets the user pick a coordinate system in the 3D canvas and passes its point to a target. One
 * coordinate-system selection model is handed to the base operator, and OnFinish reads that
 * model's Point once the pick completes.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public class PickCoordinateSystemOperator : PickOperator<IPickCoordinateSystemTarget>
    {
        private readonly SelectedCoordinateSystemModel _selectedItemModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new[] { _selectedItemModel };
        }

        protected override bool OnFinish()
        {
            // Unlike the circle and axis operators there is no has-value check here, so the point
            // is forwarded whenever a target exists.
            if (Target is not null)
            {
                Target.OnPickCoordinateSystem(_selectedItemModel.Point);

                OperatorEventHandler.OnPick();
            }
            return true;
        }

        public PickCoordinateSystemOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickCoordinateSystem";
            _selectedItemModel = new SelectedCoordinateSystemModel(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
