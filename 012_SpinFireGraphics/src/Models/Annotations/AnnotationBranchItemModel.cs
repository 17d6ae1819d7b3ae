/*
 * The branch node of an annotation tree keeps its child annotations in a notifying list. It
 * re-raises that list's change notices through its own ChildrenChanged event, with itself as
 * sender. Highlighting spreads to every child, and a lookup by component searches the children in
 * list order. Disposal disposes each child and unhooks from the list before the base class is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.Common;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.Collections.Generic;
using SpinFire.Graphics.EventArguments;
using SpinFire.Graphics.Models.Assembly;
using HPS;

namespace SpinFire.Graphics.Models.Annotations
{
    /// <summary>
    /// Model that represents an annotation branch hierarchy.
    /// </summary>
    public class AnnotationBranchItemModel : AnnotationItemModel, ITreeBranchItem<AnnotationItemModel>
    {
        /// <summary>
        /// Backing delegate for the explicit add/remove accessors; OnChildrenChanged reads it to
        /// forward list changes.
        /// </summary>
        private EventHandler<ChildEventArgs<AnnotationItemModel>> _childrenChanged;

        /// <summary>
        /// Occurs when items in the model are added or removed.
        /// </summary>
        public event EventHandler<ChildEventArgs<AnnotationItemModel>> ChildrenChanged
        {
            add { _childrenChanged += value; }
            remove { _childrenChanged -= value; }
        }

        /// <summary>
        /// Gets a list of child items.
        /// </summary>
        IEnumerable<AnnotationItemModel> ITreeBranchItem<AnnotationItemModel>.Children { get { return Children; } }

        /// <summary>
        /// The processing items counter (Number of children)
        /// </summary>
        public override int ProcessingItemsCounter => Children.Count;

        /// <summary>
        /// Gets metadata items.
        /// </summary>
        public NotifyingList<AnnotationItemModel> Children { get; private set; }

        private void OnChildrenChanged(object sender, NotifyingListEventArgs<AnnotationItemModel> e)
        {
            // Copied to a local so a handler removed between the null check and the call cannot
            // leave a null delegate to invoke.
            var handler = _childrenChanged;
            if (handler != null)
            {
                handler(this, new ChildEventArgs<AnnotationItemModel>(e.Item, e.ActionType));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Children is set to null at the end of this block, so this check skips the child
            // cleanup once the list is gone.
            if (disposing && Children != null)
            {
                foreach (var childItem in Children)
                {
                    childItem.Dispose();
                }
                // Unhooked before Clear, so any removal notices raised while clearing are not
                // forwarded to subscribers.
                Children.ChildrenChanged -= OnChildrenChanged;

                Children.Clear();
                Children = null;
            }

            base.Dispose(disposing);
        }

        protected internal override void SetIsHighlighted(bool value)
        {
            base.SetIsHighlighted(value);

            foreach (var childItem in Children)
            {
                childItem.SetIsHighlighted(value);
            }
        }

        public override AnnotationItemModel FindAnnotationByComponent(Component component)
        {
            // Select is lazy, so the search stops at the first child that returns a match. The
            // result is null when there are no children or none match.
            return Children.Select(child => child.FindAnnotationByComponent(component)).FirstOrDefault(a => a != null);
        }

        public AnnotationBranchItemModel(AnnotationBranchItemModel parent, AssemblyItemModel assemblyItemModel = null)
            : base(parent, assemblyItemModel)
        {
            Children = new NotifyingList<AnnotationItemModel>();
            // Subscribed once here; Dispose removes the handler.
            Children.ChildrenChanged += OnChildrenChanged;
        }
    }
}
