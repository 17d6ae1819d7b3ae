/*
 * Base for markups that combine a shape with text. Each item gets two properties view models over
 * the same model: one for stroke width, pattern and pen colour, and one for fill colour. Both
 * share the static colour picker and refresh the canvas through the same markup group item.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;

namespace SpinFire.Viewer.ViewModels.Markups
{
    public abstract class ShapeWithTextItemViewModel : ShapeItemViewModel
    {
        private readonly Line2DPropertiesViewModel line2DPropertiesViewModel;
        private readonly ClosedPolyline2DPropertiesViewModel closedPolyline2DPropertiesViewModel;

        public Line2DPropertiesViewModel Line2DPropertiesViewModel
        {
            get
            {
                return line2DPropertiesViewModel;
            }
        }

        public ClosedPolyline2DPropertiesViewModel ClosedPolyline2DPropertiesViewModel
        {
            get
            {
                return closedPolyline2DPropertiesViewModel;
            }
        }

        protected ShapeWithTextItemViewModel(IEventAggregator events, IWindowManager windowManager, ShapeWithText2DModel shapeWithText2DModel, MarkupGroupItemViewModel markupGroupItemViewModel)
            : base(events, windowManager, shapeWithText2DModel, markupGroupItemViewModel)
        {
            // Both wrap the one model instance, so the shape model has to satisfy both the line
            // and the closed-polyline interfaces. They are created once and last as long as the
            // item.
            line2DPropertiesViewModel = new Line2DPropertiesViewModel(shapeWithText2DModel, markupGroupItemViewModel);
            closedPolyline2DPropertiesViewModel = new ClosedPolyline2DPropertiesViewModel(shapeWithText2DModel, markupGroupItemViewModel);
        }
    }
}
