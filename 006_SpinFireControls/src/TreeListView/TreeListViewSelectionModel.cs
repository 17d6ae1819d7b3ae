/*
 * Keeps the selected tree items in an ordered list and mirrors each change onto the items' own
 * IsSelected flag. The public methods SelectItem, SelectItems, SetIsSelected and ClearSelection
 * route changes through ChangeSelection, which updates the list and the last focused item. Each
 * change is then reported: registered Action callbacks run first, then SelectionChanged with the
 * unselected and selected sets. SelectItem, and SetIsSelected for a single item, also raise
 * SelectedItemChanging, whose IsHandled flag can cancel the change, and raise SelectedItemChanged
 * after it. The non-generic interface members cast their ISelectable arguments to the item type
 * and forward to the typed methods.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using JetBrains.Annotations;

namespace SpinFire.Controls.TreeListView
{
  public class TreeListViewSelectionModel<TTreeItemViewModelType> : ITreeListViewSelectionModel
    where TTreeItemViewModelType : class, ISelectable
  {
    /// <summary>
    /// Parameterless callbacks run on every selection notification, before SelectionChanged;
    /// SubscribeToCollectionChanged keeps duplicates out.
    /// </summary>
    [NotNull]
    readonly List<System.Action> subscribedSelectionCollectionChangedHandlers;

    /// <summary>
    /// Kept in order of addition and free of duplicates, because AddSelectedItem checks Contains
    /// first; the last entry is the fallback focus when the focused item is removed.
    /// </summary>
    [NotNull]
    readonly List<TTreeItemViewModelType> selectedItems;

    [CanBeNull]
    TTreeItemViewModelType lastFocusedItem;

    [CanBeNull]
    [ItemNotNull]
    public IEnumerable<TTreeItemViewModelType> SelectedItems => selectedItems;

    [CanBeNull]
    public TTreeItemViewModelType LastFocusedItem
    {
      get => lastFocusedItem;
      set => lastFocusedItem = value;
    }

    [CanBeNull]
    ISelectable ITreeListViewSelectionModel.LastFocusedItem
    {
      get => LastFocusedItem;
      // A value of another type throws InvalidCastException; null passes through the cast.
      set => LastFocusedItem = (TTreeItemViewModelType) value;
    }

    public bool IsSelect
    {
      get => selectedItems.Count > 0;
    }

    public bool IsSingleSelect
    {
      get => selectedItems.Count == 1;
    }

    public bool IsMultiSelect
    {
      get => selectedItems.Count > 1;
    }

    /// <summary>
    /// ORs together the TypeId of every selected item that implements IGroupType and skips the
    /// others. For example, TypeIds 1 and 4 give 5. The result is 0 when no selected item is a
    /// group; because ret starts at 0, assigning at index 0 gives the same result as ORing.
    /// </summary>
    public int ContextMenuId
    {
      get
      {
        var ret = 0;
        for (var i = 0; i < selectedItems.Count; i++)
        {
          if (selectedItems[i] is IGroupType node)
          {
            if (i == 0)
            {
              ret = node.TypeId;
            }
            else
            {
              ret |= node.TypeId;
            }
          }
        }

        return ret;
      }
    }

    public ISelectable FirstSelectedItem
    {
      get => selectedItems.FirstOrDefault();
    }

    public event System.EventHandler SelectionReset;

    public event System.EventHandler<SelectionChangedEventArgs<TTreeItemViewModelType>> SelectionChanged;

    public event System.EventHandler<SelectedItemChangedEventArgs<TTreeItemViewModelType>> SelectedItemChanging;

    public event System.EventHandler<SelectedItemChangedEventArgs<TTreeItemViewModelType>> SelectedItemChanged;

    /// <summary>
    /// Add reports the items as newly selected and Remove reports them as unselected; any other
    /// action raises nothing.
    /// </summary>
    private void RaiseSelectionChangedEvent(
      NotifyCollectionChangedAction action,
      [CanBeNull] [ItemCanBeNull] IEnumerable<TTreeItemViewModelType> selectedItems)
    {
      if (action == NotifyCollectionChangedAction.Add)
      {
        this.RaiseSelectionChangedEvent(null, selectedItems);
      }
      else
      {
        if (action != NotifyCollectionChangedAction.Remove)
          return;
        this.RaiseSelectionChangedEvent(selectedItems, null);
      }
    }

    private void RaiseSelectionChangedEvent(
      [CanBeNull] [ItemCanBeNull] IEnumerable<TTreeItemViewModelType> unselectedItems,
      [CanBeNull] [ItemCanBeNull] IEnumerable<TTreeItemViewModelType> selectedItems)
    {
      foreach (var eventHandler in this.subscribedSelectionCollectionChangedHandlers)
        eventHandler();
      
      this.SelectionChanged?.Invoke(this, new SelectionChangedEventArgs<TTreeItemViewModelType>(unselectedItems, selectedItems));
    }

    /// <summary>
    /// Only builds the arguments and invokes no event; LastFocusedItem is read here, so it holds
    /// the focus from before the change.
    /// </summary>
    private SelectedItemChangedEventArgs<TTreeItemViewModelType> RaiseSelectedItemChangedEvent(
      TTreeItemViewModelType item,
      bool hasSelected,
      bool isRightMouseClick)
    {
      return new SelectedItemChangedEventArgs<TTreeItemViewModelType>(item, LastFocusedItem, hasSelected, isRightMouseClick);
    }

    /// <summary>
    /// Returns true only when the item was not already in the list.
    /// </summary>
    private bool AddSelectedItem(TTreeItemViewModelType item)
    {
      if (!this.selectedItems.Contains(item))
      {
        this.selectedItems.Add(item);
        return true;
      }

      return false;
    }

    private void AddSelectedItemUpdateFocus(TTreeItemViewModelType item)
    {
      if (!this.AddSelectedItem(item))
        return;
      this.LastFocusedItem = item;
    }

    /// <summary>
    /// Focus moves only if at least one item was new; it then goes to the list's last entry, which
    /// is the latest added item.
    /// </summary>
    private void AddSelectedItemUpdateFocus(
      IEnumerable<TTreeItemViewModelType> items)
    {
      var added = false;
      foreach (var item in items)
        added |= this.AddSelectedItem(item);
      if (!added)
        return;
      this.LastFocusedItem = this.selectedItems.LastOrDefault<TTreeItemViewModelType>();
    }

    /// <summary>
    /// Removing an absent item changes nothing; if the focused item is removed, focus falls back to
    /// the newest remaining item, or null when the list is empty.
    /// </summary>
    private void RemoveSelectedItem(TTreeItemViewModelType item)
    {
      this.selectedItems.Remove(item);
      if (!item.Equals(this.LastFocusedItem))
        return;
      this.LastFocusedItem = this.selectedItems.LastOrDefault<TTreeItemViewModelType>();
    }

    private void RemoveSelectedItem(IList<TTreeItemViewModelType> items)
    {
      foreach (var item in items)
        this.selectedItems.Remove(item);
      if (!items.Contains<TTreeItemViewModelType>(LastFocusedItem))
        return;
      this.LastFocusedItem = this.selectedItems.LastOrDefault<TTreeItemViewModelType>();
    }

    private void ChangeSelection(TTreeItemViewModelType item, bool isSelected)
    {
      // The flag is set even when the item's list membership does not change.
      item.IsSelected = isSelected;
      if (isSelected)
      {
        this.AddSelectedItemUpdateFocus(item);
      }
      else
      {
        this.RemoveSelectedItem(item);
      }
    }

    private void ChangeSelection(IList<TTreeItemViewModelType> items, bool isSelected)
    {
      foreach (var item in items)
        item.IsSelected = isSelected;
      if (isSelected)
      {
        this.AddSelectedItemUpdateFocus(items);
      }
      else
      {
        this.RemoveSelectedItem(items);
      }
    }

    bool ITreeListViewSelectionModel.SelectItem(ISelectable item, bool isRightMouseClick) =>
      this.SelectItem((TTreeItemViewModelType) item, isRightMouseClick);

    void ITreeListViewSelectionModel.SelectItems(List<ISelectable> items) =>
      this.SelectItems(items.Cast<TTreeItemViewModelType>().ToList<TTreeItemViewModelType>());

    void ITreeListViewSelectionModel.SetIsSelected(ISelectable item, bool isSelected) =>
      this.SetIsSelected((TTreeItemViewModelType) item, isSelected);

    void ITreeListViewSelectionModel.SetIsSelected(List<ISelectable> items, bool isSelected) =>
      this.SetIsSelected(items.Cast < TTreeItemViewModelType > ().ToList<TTreeItemViewModelType>(), isSelected);

    /// <summary>
    /// Clears the flags and the list, but raises no events and leaves LastFocusedItem as it was;
    /// callers report the change themselves.
    /// </summary>
    public void UnselectAll()
    {
      foreach (var item in this.selectedItems)
        item.IsSelected = false;
      this.selectedItems.Clear();
    }

    public void SetIsSelected(
      TTreeItemViewModelType item,
      bool value,
      bool isRaiseChangingEvent = true,
      bool isRaiseChangedEvent = true)
    {
      // hasSelected records whether anything was selected before this change.
      SelectedItemChangedEventArgs<TTreeItemViewModelType> e = this.RaiseSelectedItemChangedEvent(item, this.selectedItems.Count != 0,  false);
      // Only selecting can be cancelled: deselecting skips SelectedItemChanging entirely.
      if (isRaiseChangingEvent & value)
      {
        this.SelectedItemChanging?.Invoke(this, e);
        if (e.IsHandled)
          return;
      }

      ChangeSelection(item, value);
      // SelectedItemChanged fires only for a selection, while the SelectionChanged notification
      // below fires in both directions.
      if (isRaiseChangedEvent & value)
        this.SelectedItemChanged?.Invoke(this, e);
      this.RaiseSelectionChangedEvent(value ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Remove, 
                                      new List<TTreeItemViewModelType>{item});
    }

    /// <summary>
    /// Raises no changing or changed events, so this path cannot be cancelled;
    /// notifyOfSelectionChange false suppresses all notification.
    /// </summary>
    public void SetIsSelected(
      IList<TTreeItemViewModelType> items,
      bool value,
      bool notifyOfSelectionChange = true)
    {
      ChangeSelection(items, value);
      if (!notifyOfSelectionChange)
        return;
      this.RaiseSelectionChangedEvent(value ? NotifyCollectionChangedAction.Add : NotifyCollectionChangedAction.Remove, 
                                            items);
    }

    public bool SelectItem(TTreeItemViewModelType item, bool isRightMouseClick = false)
    {
      // hasSelected is always false on this path, whatever the current selection holds.
      var selectedItemChangedEventArgs = this.RaiseSelectedItemChangedEvent(item, false, isRightMouseClick);
      this.SelectedItemChanging?.Invoke(this, selectedItemChangedEventArgs);
      if (selectedItemChangedEventArgs.IsHandled)
        return false;
      // This snapshot is taken before UnselectAll so that SelectionChanged can report what was
      // deselected, including the item itself if it was already selected.
      List<TTreeItemViewModelType> unselectedItems = new List<TTreeItemViewModelType>(this.selectedItems);
      this.UnselectAll();
      // SelectionReset fires after the list is emptied and before the new item is added, so its
      // handlers see an empty selection.
      this.SelectionReset?.Invoke(this, System.EventArgs.Empty);
      this.ChangeSelection(item, true);
      this.SelectedItemChanged?.Invoke(this, selectedItemChangedEventArgs);
      this.RaiseSelectionChangedEvent(unselectedItems, new List<TTreeItemViewModelType>{item});
      return true;
    }

    /// <summary>
    /// Replaces the whole selection without SelectedItemChanging, so it cannot be cancelled; focus
    /// ends on the last item in the list.
    /// </summary>
    public void SelectItems(IList<TTreeItemViewModelType> items)
    {
      List<TTreeItemViewModelType> unselectedItems = new List<TTreeItemViewModelType>(this.selectedItems);
      this.UnselectAll();
      this.ChangeSelection(items, true);
      this.RaiseSelectionChangedEvent(unselectedItems, items);
    }

    public bool IsInSelection(ISelectable item) => this.selectedItems.Contains<ISelectable>(item);

    /// <summary>
    /// Adding the same delegate twice registers it once, so it runs once per notification.
    /// </summary>
    public void SubscribeToCollectionChanged(System.Action action)
    {
      if (this.subscribedSelectionCollectionChangedHandlers.Contains<System.Action>(action))
        return;
      this.subscribedSelectionCollectionChangedHandlers.Add(action);
    }

    public void UnsubscribeFromCollectionChanged(System.Action action)
    {
      if (!this.subscribedSelectionCollectionChangedHandlers.Contains<System.Action>(action))
        return;
      this.subscribedSelectionCollectionChangedHandlers.Remove(action);
    }

    /// <summary>
    /// Even when nothing was selected, the callbacks still run and SelectionChanged reports an
    /// empty unselected list.
    /// </summary>
    public void ClearSelection()
    {
      List<TTreeItemViewModelType> unselectedItems = new List<TTreeItemViewModelType>(this.selectedItems);
      this.UnselectAll();
      this.RaiseSelectionChangedEvent(NotifyCollectionChangedAction.Remove, unselectedItems);
    }

    public TreeListViewSelectionModel()
    {
      this.selectedItems = new List<TTreeItemViewModelType>();
      this.subscribedSelectionCollectionChangedHandlers = new List<System.Action>();
    }
  }
}
