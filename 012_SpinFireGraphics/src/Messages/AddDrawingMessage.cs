/*
 * Wraps one drawing branch item model for whoever handles adding a drawing.
 */
using SpinFire.Graphics.Models.Drawing;

namespace SpinFire.Graphics.Messages
{
    public class AddDrawingMessage
    {
        /// <summary>
        /// A public mutable field, so a receiver can replace the item.
        /// </summary>
        public DrawingBranchItemModel DrawingItemModel;
        
        public AddDrawingMessage(DrawingBranchItemModel drawingBranchItemModel)
        {
            DrawingItemModel = drawingBranchItemModel;
        }
    }
}
