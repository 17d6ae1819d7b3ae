using HPS;


namespace SpinFire.Graphics.Models.Drawing
{
    /// <summary>
    /// Top node of a drawing tree; it has no parent and passes visibility and highlighting down to
    /// its children.
    /// </summary>
    public class DrawingRootItemModel : DrawingBranchItemModel
    {
        #region DrawingItemMode implementation

        /// <summary>
        /// Sets the visibility state of the current item and propagates the change to all child items.
        /// </summary>
        /// <remarks>If the specified visibility state matches the current state, no changes are applied.
        /// All child items are updated to match the new visibility state.</remarks>
        /// <param name="value">A value indicating whether the item and its child items should be visible. Specify <see langword="true"/> to
        /// make the item and all child items visible; otherwise, specify <see langword="false"/> to hide them.</param>
        public override void SetIsVisible(bool value)
        {
            // The root records its own state, then the children are updated.
            if (IsVisible == value)
                return;
            IsVisible = value;
            // Each child applies its own override, so a branch child passes the change further
            // down.
            foreach (var child in Children)
            {
                child.SetIsVisible(value);
            }
        }

        /// <summary>
        /// Sets highlight styling for the current item and all of its child items.
        /// </summary>
        /// <remarks>This method applies the specified highlight style to both the item and its
        /// descendants, allowing for consistent visual feedback across an entire hierarchy. Use this method when you
        /// need to visually emphasize or de-emphasize a group of related items.</remarks>
        /// <param name="enable">true to apply highlight styling; false to remove highlight styling.</param>
        public override void SetHighlightStyle(bool enable)
        {
            // Children are styled first, then the base applies the style to the root itself.
            foreach (var child in Children)
            {
                child.SetHighlightStyle(enable);
            }
            base.SetHighlightStyle(enable);
        }
        #endregion

        #region Constructor
        public DrawingRootItemModel(Graphics2DModel graphics2DModel, string name, SegmentKey segmentKey)
            : base(DrawingItemType.DrawingRoot, graphics2DModel, name, segmentKey, null)
        {
        }

        #endregion
    }
}
