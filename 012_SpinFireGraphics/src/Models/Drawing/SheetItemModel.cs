using HPS;

namespace SpinFire.Graphics.Models.Drawing
{
    /// <summary>A sheet of a 2D drawing; its children are the sheet's views.</summary>
    public class SheetItemModel : DrawingBranchItemModel
    {
        public SheetItemModel(Graphics2DModel graphics2DModel, string name, SegmentKey segmentKey, DrawingBranchItemModel parent)
            : base(DrawingItemType.Sheet, graphics2DModel, name, segmentKey, parent)
        {
        }
    }
}
