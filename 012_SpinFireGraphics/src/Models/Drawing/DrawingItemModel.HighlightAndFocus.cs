using System.Collections.Generic;
using System.Linq;
using HPS;

namespace SpinFire.Graphics.Models.Drawing
{
    public abstract partial class DrawingItemModel
    {
        /// <summary>Whether the item is drawn in the highlight style.</summary>
        public bool IsHighlighted => _isHighlighted;

        /// <summary>The visible children of a branch item, one level deep; none for a leaf.</summary>
        public IEnumerable<DrawingItemModel> GetVisualChildren() =>
            (this as DrawingBranchItemModel)?.Children?.Where(child => child.IsVisible != false) ?? Enumerable.Empty<DrawingItemModel>();

        /// <summary>Centres the 2D view on the item's box and zooms so that it fills the view.</summary>
        public void Focus()
        {
            Point[] box = null;
            if (GetBounds(true, ref box))
            {
                Graphics2DModel?.SelectedGraphicsView?.FocusOn2DBox(box);
            }
        }
    }
}
