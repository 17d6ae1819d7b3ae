using HPS;
using SpinFire.Graphics.Utilities.Circular;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// A picked arc or full circle whose centre a measurement starts from: the arc's circle is in
    /// ArcData, a full circle's in CircleData.
    /// </summary>
    public class SelectedArcsAndCirclesModel<TInteractiveCanvas, TInteractiveView> : SelectedArcModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        public CircularArcProperties? ArcData => Arc;

        public CircularArcProperties? CircleData => CircleArc;

        public SelectedArcsAndCirclesModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
        }
    }
}
