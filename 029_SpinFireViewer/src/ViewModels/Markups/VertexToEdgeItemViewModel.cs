/*
 * Wraps a vertex-to-edge distance markup model in the shared distance view model and adds no
 * behaviour of its own, so all of its logic comes from DistanceItemViewModel.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class VertexToEdgeItemViewModel : DistanceItemViewModel
{
    public VertexToEdgeItemViewModel(IEventAggregator events,
        IWindowManager windowManager,
        VertexToEdgeModel vertexToEdgeModel,
        MarkupGroupItemViewModel markupGroupItemViewModel
        ) : base(events, windowManager, vertexToEdgeModel, markupGroupItemViewModel)
    {
    }
}
