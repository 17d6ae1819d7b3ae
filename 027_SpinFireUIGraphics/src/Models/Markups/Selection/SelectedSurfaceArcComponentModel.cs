using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// One arc or circle of a sequence of arcs picked on a surface's boundary (the edges already in
    /// the sequence are left out of the pick through ExcludeFromSelectionKeyList).
    /// </summary>
    public class SelectedSurfaceArcComponentModel<TInteractiveCanvas, TInteractiveView> : SelectedArcModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        public SelectedSurfaceArcComponentModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
        }
    }
}
