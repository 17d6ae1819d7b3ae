/*
 * Wraps a vertex-to-vertex distance markup model in the shared distance view model and adds no
 * behaviour of its own, so all of its logic comes from DistanceItemViewModel.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups;

public class VertexToVertexItemViewModel : DistanceItemViewModel
{
    public VertexToVertexItemViewModel(IEventAggregator events,
        IWindowManager windowManager,
        VertexToVertexModel vertexToVertex,
        MarkupGroupItemViewModel markupGroupItemViewModel
        ) : base(events, windowManager, vertexToVertex, markupGroupItemViewModel)
    {
    }
}
