/*
 * Branch node of a tree whose children must accept this branch type as their parent; it enumerates
 * them and raises ChildrenChanged.
 */
using System;
using System.Collections.Generic;

namespace SpinFire.Controls.TreeListView
{
  public interface ITreeBranchItem<TTreeItem> : ITreeItem<ITreeBranchItem<TTreeItem>> where TTreeItem : class, ITreeItem<ITreeBranchItem<TTreeItem>>
  {
    event EventHandler<ChildEventArgs<TTreeItem>> ChildrenChanged;

    IEnumerable<TTreeItem> Children { get; }
  }
}
