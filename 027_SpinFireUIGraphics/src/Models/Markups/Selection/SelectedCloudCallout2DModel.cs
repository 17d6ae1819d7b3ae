using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.UI.Graphics.Canvases;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// Model for selecting an Cloud Callout to apply a graphically rendered circle, oval, or rectangle curve in a 2D graphics view.
    /// </summary>
    public class SelectedCloudCallout2DModel : SelectedShape2DModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectedCloudCallout2DModel"/> class.
        /// </summary>
        /// <param name="interactive2DCanvas">The instance of the Interactive2DCanvas in which the graphics model is created.</param>
        /// <param name="highlightingSegmentKey">The segment this graphics model should reside in.</param>
        public SelectedCloudCallout2DModel(
            Interactive2DCanvas interactive2DCanvas,
            SegmentKey highlightingSegmentKey
        ) : base(
            interactive2DCanvas,
            highlightingSegmentKey
        )
        {
            // The cloud callout shape is drawn in the same highlighting segment passed to the base
            // model.
            AddShape2DGraphicsModel(
                new CloudCallout2DGraphicsModel(
                    interactive2DCanvas.Graphics2DModel,
                    highlightingSegmentKey
                )
            );
        }
    }
}
