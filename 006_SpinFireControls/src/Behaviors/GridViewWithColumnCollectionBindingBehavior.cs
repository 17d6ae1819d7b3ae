/*
 * Links GridView columns that are added after attachment to the grid's column collection. The
 * behavior listens to Columns.CollectionChanged and passes each new column it has not yet seen to
 * SetGridViewColumnCollection. Columns already present when it attaches are not handled.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Interactivity;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.Behaviors {

public class GridViewWithColumnCollectionBindingBehavior : Behavior<GridView> {

  // --- Fields ------------------------------------------------------------

  private readonly HashSet<GridViewColumn> columns = new HashSet<GridViewColumn>();

  // --- Methods -----------------------------------------------------------

  private void OnColumnsCollectionChanged(object s, NotifyCollectionChangedEventArgs e) {
    // NewItems is null for Remove and Reset notifications, so those changes are ignored.
    if (e.NewItems == null) return;
    foreach (GridViewColumn newColumn in e.NewItems.Cast<GridViewColumn>().ToList()){
      // The set belongs to this instance, so each column is handled once per behavior and is never
      // removed from it.
      if (newColumn != null && !columns.Contains(newColumn)){
        columns.Add(newColumn);
        // AssociatedObject is read at each call, so this handler is only valid between OnAttached
        // and OnDetaching.
        newColumn.SetGridViewColumnCollection(AssociatedObject.Columns);
      }
    }
  }  

  protected override void OnAttached() {
    base.OnAttached();
    AssociatedObject.Columns.CollectionChanged += OnColumnsCollectionChanged;
  }

  protected override void OnDetaching() {
    base.OnDetaching();
    AssociatedObject.Columns.CollectionChanged -= OnColumnsCollectionChanged;
  }
}
}
