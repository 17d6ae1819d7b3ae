using Caliburn.Micro;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Operators.Picking
{
    /// <summary>
    /// The pick a window select starts for its target: parts are picked one after another, and when
    /// the pick finishes the pick event handler hears of it (the target itself asks for nothing).
    /// </summary>
    public class PickWindowSelectOperator : PickOperator<IPickWindowSelectTarget>
    {
        private readonly SelectedSequenceOfPartModel _selectedPartsModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] { _selectedPartsModel };
        }

        protected override bool OnFinish()
        {
            if (Target is not null)
            {
                OperatorEventHandler?.OnPick();
            }

            return true;
        }

        public PickWindowSelectOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas)
        {
            MeasurementDisplayNameResourceKey = "PickPart";
            _selectedPartsModel = new SelectedSequenceOfPartModel(events, interactive3DCanvas, HighlightingSegmentKey);
            ShowMeasurementInformationPanel = false;
        }
    }
}
