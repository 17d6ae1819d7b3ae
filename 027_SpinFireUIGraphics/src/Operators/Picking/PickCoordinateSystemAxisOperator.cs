/*
 * Lets the user pick a coordinate-system axis in the 3D canvas and reports it to a target. One
 * axis selection model is handed to the base operator, and OnFinish reads that model's nullable
 * Axis after the pick.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    public class PickCoordinateSystemAxisOperator : PickOperator<IPickCoordinateSystemAxisTarget>
    {
        private readonly SelectedCoordinateSystemAxisModel _selectedItemModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new[] { _selectedItemModel };
        }

        protected override bool OnFinish()
        {
            if (Target is not null)
            {
                // Without an axis value the target and the event handler are both skipped;
                // OnFinish returns true either way.
                if (_selectedItemModel.Axis.HasValue)
                {
                    Target.OnPickCoordinateSystemAxis(_selectedItemModel.Axis.Value);
                    OperatorEventHandler.OnPick();
                }
            }

            return true;
        }

        public PickCoordinateSystemAxisOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickCoordinateSystemAxis";
            // The model draws into the base operator's highlighting segment.
            _selectedItemModel = new SelectedCoordinateSystemAxisModel(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
