namespace SpinFire.Graphics.Models.Assembly
{
    using System.Collections.Generic;
    using SpinFire.Controls.TreeListView;
    using SpinFire.Graphics.Interfaces;
    using SpinFire.Graphics.Models.Views.AssemblyItemStates;

    /// <summary>
    ///     Base class used for the following sub-classes:
    ///     AssemblyLeafItemModel, AssemblyBranchItemModel, AssemblyRootItemModel.
    ///     Used to represent a single assembly item that either has a HPS.Key or is a simple branch
    ///     with no geometry of its own and children.
    /// </summary>
    public abstract partial class AssemblyItemModel : ITreeItem<AssemblyBranchItemModel>, IComponentItem
    {
        #region Public Methods

        /// <summary>
        /// Recursively gets the parent nodes that are visible in the current view
        /// </summary>
        public IEnumerable<AssemblyItemModel> VisibleAncestors()
        {
            // Starts at the parent, so this item is never returned. Results come nearest-first and
            // are produced lazily.
            var parent = this.Parent;
            while (parent != null)
            {
                bool currentViewInvisible = parent.CurrentViewIsInvisible();
                // An invisible parent is skipped, but the walk goes on past it, so visible items
                // above it are still returned.
                if (!currentViewInvisible)
                {
                    yield return parent;
                }

                parent = parent.Parent;
            }
        }
        /// <summary>
        /// Recursively gets the group nodes that are visible in the current view
        /// </summary>
        public IEnumerable<AssemblyItemModel> VisibleGroupAncestors()
        {
            var parent = this.Parent;
            while (parent != null)
            {
                // Same walk as VisibleAncestors, but limited to Group items. Non-group and
                // invisible ancestors are passed over without stopping the walk.
                if (!parent.CurrentViewIsInvisible() && parent.Type == AssemblyItemType.Group)
                {
                    yield return parent;
                }

                parent = parent.Parent;
            }
        }

        /// <summary>
        /// Gets the siblings of this item and of its ancestors, level by level upwards,
        /// stopping at the first level whose segment state style at the given view has a render mode
        /// </summary>
        /// <param name="viewLayer">The view layer whose segment state style is checked.</param>
        public IEnumerable<AssemblyItemModel> GetSiblingsUpToRenderModeState(int viewLayer)
        {
            // Starts with this item's own level. If this item already has a render mode at the
            // view, nothing is returned.
            for (AssemblyItemModel item = this; item != null; item = item.Parent)
            {
                SegmentStateModel segmentStateModel;
                // The existence checks come first, so the get-or-create calls never add a state
                // model or style to an item that lacked one.
                if (item.SegmentStateModelExists() &&
                    item.GetOrCreateSegmentStateModel(out segmentStateModel) &&
                    segmentStateModel.SegmentStateStyleExistsAtView(viewLayer) &&
                    segmentStateModel.GetOrCreateSegmentStateStyle(viewLayer).RenderMode.HasValue)
                {
                    // The level that stops the walk does not contribute its own siblings.
                    yield break;
                }

                // Siblings are returned level by level, nearest level first.
                foreach (AssemblyItemModel sibling in item.SiblingModels)
                {
                    yield return sibling;
                }
            }
        }

        #endregion
    }
}
