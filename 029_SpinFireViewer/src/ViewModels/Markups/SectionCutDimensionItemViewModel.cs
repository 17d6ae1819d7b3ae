using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Dimension of a section cut's profile; it has its own context menu, otherwise it is an area
    /// with surface.
    /// </summary>
    public class SectionCutDimensionItemViewModel : BoundaryAreaWithSurfaceItemViewModel
    {
        public SectionCutDimensionItemViewModel(IEventAggregator events, IWindowManager windowManager, SectionCutDimensionModel sectionCutDimensionModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, sectionCutDimensionModel, markupGroupItemViewModel)
        {
        }
    }
}
