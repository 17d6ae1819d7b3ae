/*
 * View-model for a straight-edge length markup. It is a plain DistanceItemViewModel that forwards
 * its four constructor arguments unchanged.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class StraightEdgeLengthItemViewModel : DistanceItemViewModel
    {

        public StraightEdgeLengthItemViewModel(IEventAggregator events, IWindowManager windowManager, StraightEdgeLengthModel straightEdgeLengthModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, straightEdgeLengthModel, markupGroupItemViewModel)
        {

        }
    }
}
