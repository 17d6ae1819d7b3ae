/*
 * Carries the tree item that was added to or removed from a branch together with the kind of
 * change. NullableTreeFlag receives it from a branch's ChildrenChanged event.
 */
using System;

namespace SpinFire.Controls.TreeListView
{
    public class ChildEventArgs<TTreeItem> : EventArgs where TTreeItem : class
    {
        #region Properties

        private readonly TTreeItem treeItem;
        private readonly ChildActionType actionType;

        public TTreeItem TreeItem
        {
            get { return treeItem; }
        }

        public ChildActionType ActionType
        {
            get { return actionType; }
        }
        #endregion

        public ChildEventArgs(TTreeItem treeItem, ChildActionType actionType)
        {
            this.treeItem = treeItem;
            this.actionType = actionType;
        }
    }
}
