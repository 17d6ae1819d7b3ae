/*
 * A callout mirrored to the left, made by passing flipXAxis true to the base outline.
 */
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class LeftCallout2DGraphicsModel : Callout2DGraphicsModel
    {
        public LeftCallout2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(graphicsModel, markupSegment, flipXAxis: true)
        {
        }
    }
}
