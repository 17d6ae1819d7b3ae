using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// A point picked on an arc or circle, with the arc's key, path and component (a tube's
    /// centre line runs through such points).
    /// </summary>
    public class SelectedArcPointModel<TInteractiveCanvas, TInteractiveView> : SelectedArcModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        public SelectedArcPointModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
        }
    }
}
