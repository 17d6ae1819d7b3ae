/*
 * A callout drawn unmirrored, with its tail opening on the right, made by passing flipXAxis false.
 */
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class RightCallout2DGraphicsModel : Callout2DGraphicsModel
    {
        public RightCallout2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(graphicsModel, markupSegment, flipXAxis: false)
        {
        }
    }
}
