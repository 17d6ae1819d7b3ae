/*
 * Tree view model for an edge-length markup; it adds nothing to LengthDimensionItemViewModel
 * beyond requiring an EdgeLengthModel when constructed.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class EdgeLengthItemViewModel : LengthDimensionItemViewModel
    {
        public EdgeLengthItemViewModel(IEventAggregator events, IWindowManager windowManager, EdgeLengthModel edgeLengthModel, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, edgeLengthModel, markupGroupItemViewModel)
        {
            // empty
        }
    }
}
