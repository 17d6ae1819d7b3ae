/*
 * Selection model for left callout markups on a 2D canvas; the constructor adds a single left
 * callout graphics model, built on the canvas's 2D model and the highlighting segment.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Views;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedLeftCallout2DModel : SelectedShape2DModel
    {
        public SelectedLeftCallout2DModel(Interactive2DCanvas interactive2DCanvas, SegmentKey highlightingSegmentKey) : base(interactive2DCanvas, highlightingSegmentKey)
        {
            AddShape2DGraphicsModel(new LeftCallout2DGraphicsModel(interactive2DCanvas.Graphics2DModel, highlightingSegmentKey));
        }
        
    }
}
