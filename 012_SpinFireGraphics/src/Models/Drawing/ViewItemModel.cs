using HPS;

namespace SpinFire.Graphics.Models.Drawing
{
    /// <summary>A view on a sheet of a 2D drawing; its children are the drawn objects.</summary>
    public class ViewItemModel : DrawingBranchItemModel
    {
        public ViewItemModel(Graphics2DModel graphics2DModel, string name, DrawingBranchItemModel parent, SegmentKey segmentKey)
            : base(DrawingItemType.View, graphics2DModel, name, segmentKey, parent)
        {
        }
    }
}
