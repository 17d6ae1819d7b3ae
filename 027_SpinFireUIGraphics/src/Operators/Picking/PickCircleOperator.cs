/*
 * Lets the user pick a circle in the 3D canvas and reports its radius and center to a target. A
 * single circle selection model is the only item handed to the base operator, and OnFinish reads
 * it once the pick completes.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    internal class PickCircleOperator : PickOperator<IPickCircleTarget>
    {
        private readonly SelectedCircleModel<Interactive3DCanvas, Interactive3DView> _selectedItemModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new[] { _selectedItemModel };
        }

        protected override bool OnFinish()
        {
            if (Target is not null)
            {
                // The radius is nullable; without a value the target is not called and no pick
                // event is raised, though true is still returned.
                if (_selectedItemModel.radius.HasValue)
                {
                    Target.OnPickCircle
                        (_selectedItemModel.radius.Value,
                        _selectedItemModel.centerPt);

                    OperatorEventHandler.OnPick();
                }
            }

            return true;
        }

        public PickCircleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickCircle";
            _selectedItemModel = new SelectedCircleModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
