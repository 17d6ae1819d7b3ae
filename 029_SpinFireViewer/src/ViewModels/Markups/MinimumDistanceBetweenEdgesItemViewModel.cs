/*
 * Tree view model for a minimum-distance-between-edges markup. It inherits all behaviour from
 * DistanceItemViewModel and only requires a MinimumDistanceBetweenEdgesModel when constructed.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class MinimumDistanceBetweenEdgesItemViewModel : DistanceItemViewModel
    {
        public MinimumDistanceBetweenEdgesItemViewModel(IEventAggregator events, IWindowManager windowManager, MinimumDistanceBetweenEdgesModel minimumDistanceBetweenEdges, MarkupGroupItemViewModel markupGroupItemViewModel) : base(events, windowManager, minimumDistanceBetweenEdges, markupGroupItemViewModel)
        {
            // empty
        }
    }
}
