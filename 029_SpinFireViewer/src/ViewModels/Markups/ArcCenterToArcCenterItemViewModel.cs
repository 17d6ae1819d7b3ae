/*
 * View-model for an arc-center-to-arc-center distance markup. It adds no members and only forwards
 * the events, window manager, model and owning group to DistanceItemViewModel.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class ArcCenterToArcCenterItemViewModel : DistanceItemViewModel
    {

        public ArcCenterToArcCenterItemViewModel(IEventAggregator events, IWindowManager windowManager, ArcCenterToArcCenterModel arcCenterToArcCenterModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, arcCenterToArcCenterModel, markupGroupItemViewModel)
        {

        }
    }
}
