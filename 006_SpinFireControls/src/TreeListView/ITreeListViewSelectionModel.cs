using System;
using System.Collections.Generic;

namespace SpinFire.Controls.TreeListView
{
  /// <summary>
  /// Shared selection contract for tree list views. It offers single-item and list-based selection
  /// and callbacks for collection changes.
  /// </summary>
  public interface ITreeListViewSelectionModel
  {
    /// <summary>
    /// Returns the last item that was focused (e.g. by keyboard control: e.g. pressing the up or down arrows), or null if none.
    /// </summary>
    ISelectable LastFocusedItem { get; set; }

    /// <summary>
    /// Returns ID of the context menu for the current selection model.
    /// Returns -1 if the ID is not defined, which means that no context menu events should be handled
    /// </summary>
    int ContextMenuId { get; }

    /// <summary>
    /// Returns true if it does not support selection of multiple elements.
    /// </summary>
    bool IsSingleSelect { get; }

    /// <summary>
    /// Returns true if it supports selection of multiple elements.
    /// </summary>
    bool IsMultiSelect { get; }

    /// <summary>
    /// Returns true if it supports selection of elements (at least one element can be selected).
    /// </summary>
    bool IsSelect { get; }

    /// <summary>
    /// Returns the item that has been selected first - typically its parent is this class (e.g. in a tree), or null if there are no selected items currently.
    /// </summary>
    ISelectable FirstSelectedItem { get; }

    /// <summary>
    /// Clears the selection for every item that has been selected (but returns false if no items had been in the selection before).
    /// </summary>
    void ClearSelection();
    
    /// <summary>
    /// Checks if the item is current;ly selected.
    /// </summary>
    /// <param name="item"></param>
    bool IsInSelection(ISelectable item);

    /// <summary>
    /// Selects the item, if it can be selected.
    /// </summary>
    /// <param name="item">The item to select.</param>
    /// <param name="isRightMouseClick">Specifies if the right mouse button was clicked or not.</param>
    bool SelectItem(ISelectable item, bool isRightMouseClick = false);

    /// <summary>
    /// Selects or deselects the items.
    /// </summary>
    /// <param name="items"></param>
    void SelectItems(List<ISelectable> items);

    /// <summary>
    /// The list overload applies one value to every item given; the other overload takes one item.
    /// </summary>
    void SetIsSelected(List<ISelectable> items, bool value);
    void SetIsSelected(ISelectable item, bool value);
    /// <summary>
    /// Removing a delegate matches it by method and target, so unsubscribe with the same Action
    /// instance. A lambda written again elsewhere may not match, and its callback then stays
    /// subscribed.
    /// </summary>
    void SubscribeToCollectionChanged(Action action);
    void UnsubscribeFromCollectionChanged(Action action);
  }
}
