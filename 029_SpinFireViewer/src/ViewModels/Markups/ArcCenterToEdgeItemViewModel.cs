/*
 * View-model for an arc-center-to-edge distance markup. It declares nothing of its own and passes
 * every constructor argument unchanged to DistanceItemViewModel.
 */
using Caliburn.Micro;

using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public class ArcCenterToEdgeItemViewModel : DistanceItemViewModel
    {

        public ArcCenterToEdgeItemViewModel(IEventAggregator events, IWindowManager windowManager, ArcCenterToEdgeModel arcCenterToEdgeModel, MarkupGroupItemViewModel markupGroupItemViewModel) :
            base(events, windowManager, arcCenterToEdgeModel, markupGroupItemViewModel)
        {

        }
    }
}
