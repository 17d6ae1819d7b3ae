using HPS;

using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.EventArguments;

using System;
using System.Collections.Generic;

using static SpinFire.Graphics.Models.Drawing.DrawingItemModel;

namespace SpinFire.Graphics.Models.Drawing
{
    /// <summary>
    /// A tree node that owns its child drawing items and raises ChildrenChanged whenever its child
    /// list changes.
    /// </summary>
    public class DrawingBranchItemModel : DrawingItemModel, ITreeBranchItem<DrawingItemModel>
    {
        #region Private fields

        private NotifyingList<DrawingItemModel> _Children;
        private bool _IsDisposed;
        #endregion

        #region Events
        public event EventHandler<ChildEventArgs<DrawingItemModel>> ChildrenChanged;

        #endregion

        #region ITreeBranchItem implementation

        /// <summary>
        /// Exposes the same list as Children but typed as read-only enumeration for the tree view.
        /// </summary>
        IEnumerable<DrawingItemModel> ITreeBranchItem<DrawingItemModel>.Children { get { return _Children; } }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of child drawing item models that are contained within this model.
        /// </summary>
        /// <remarks>The returned collection represents the direct children of this drawing item within
        /// the model's hierarchy. Modifications to this collection directly affect the structure of the drawing item
        /// model, so changes should be made with care to maintain model integrity. This property enables navigation and
        /// manipulation of nested drawing items in a tree-like structure.</remarks>
        public IList<DrawingItemModel> Children { get { return _Children; } }

        /// <summary>
        /// Indicates the number of items that are being processed.
        /// </summary>
        public override int ProcessingItemsCounter { get { return _Children.Count; } }
        #endregion

        #region DrawingItemModel implementation

        /// <summary>
        /// Handles changes to the collection of child nodes by notifying subscribers of the event.
        /// </summary>
        /// <param name="sender">The source of the event, typically the collection that was modified.</param>
        /// <param name="e">An object that contains information about the change, including the child node and the action performed.</param>
        private void OnChildrenChanged(object sender, NotifyingListEventArgs<DrawingItemModel> e)
        {
            // The sender is this node, not the list, so subscribers see which branch changed.
            ChildrenChanged?.Invoke(this, new ChildEventArgs<DrawingItemModel>(e.Item, e.ActionType));
        }

        /// <summary>
        /// Releases the resources used by the current instance of the class.
        /// </summary>
        /// <param name="disposing">A value indicating whether the method is called from the <see cref="IDisposable.Dispose"/> method.  <see
        /// langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only
        /// unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second dispose, since _Children is set to null on the first pass.
            if (_IsDisposed)
                return;
            if (disposing)
            {
                if (_Children != null)
                {
                    // Children are disposed before the handler is removed and the list cleared, so
                    // each child is released while still reachable.
                    foreach (var child in _Children)
                        child.Dispose();
                    // The handler is detached before Clear so clearing raises no ChildrenChanged
                    // to subscribers.
                    _Children.ChildrenChanged -= OnChildrenChanged;
                    _Children.Clear();
                    _Children = null;
                }
            }
            _IsDisposed = true;
            base.Dispose(disposing);
        }

        #endregion

        #region Constructor
        public DrawingBranchItemModel(DrawingItemType type, Graphics2DModel graphics2DModel, string name, SegmentKey segmentKey, DrawingBranchItemModel parent)
            : base(type, graphics2DModel, name, segmentKey, parent)
        {
            _Children = new NotifyingList<DrawingItemModel>();
            // Subscribes once here; Dispose is the only place that unsubscribes.
            _Children.ChildrenChanged += OnChildrenChanged;
        }
        #endregion
    }
}
