/*
 * Sets up 2D selection of a rounded rectangle markup. It registers a single rounded rectangle
 * graphics model, built on the canvas's 2D graphics model and drawn into the highlighting segment,
 * with the shared shape-selection base.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedRoundedRectangle2DModel : SelectedShape2DModel
    {
        public SelectedRoundedRectangle2DModel(Interactive2DCanvas interactive2DCanvas, SegmentKey highlightingSegmentKey) : base(interactive2DCanvas, highlightingSegmentKey)
        {
            AddShape2DGraphicsModel(new RoundedRectangle2DGraphicsModel(interactive2DCanvas.Graphics2DModel, highlightingSegmentKey));
        }
    }
}
