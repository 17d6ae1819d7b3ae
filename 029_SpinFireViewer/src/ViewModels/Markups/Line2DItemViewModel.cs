using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    /// <summary>
    /// Tree item of a 2D line markup, with the panel of its line properties.
    /// </summary>
    public abstract class Line2DItemViewModel : ShapeItemViewModel
    {
        public Line2DPropertiesViewModel Line2DPropertiesViewModel { get; }

        protected Line2DItemViewModel(IEventAggregator events, IWindowManager windowManager, Line2DModel line2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, line2DModel, markupGroupItemViewModel)
        {
            Line2DPropertiesViewModel = new Line2DPropertiesViewModel(line2DModel, markupGroupItemViewModel);
        }
    }
}
