/*
 * Selection model for oval markups on a 2D canvas; the constructor adds one oval graphics model
 * built on the canvas's 2D model and the highlighting segment.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedOval2DModel : SelectedShape2DModel
    {
        public SelectedOval2DModel(Interactive2DCanvas interactive2DCanvas, SegmentKey highlightingSegmentKey) : base(interactive2DCanvas, highlightingSegmentKey)
        {
            AddShape2DGraphicsModel(new Oval2DGraphicsModel(interactive2DCanvas.Graphics2DModel, highlightingSegmentKey));
        }
    }
}
