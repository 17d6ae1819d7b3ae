/*
 * A Collection<T> that raises ChildrenChanged after an item is inserted or removed, passing that
 * item with Added or Removed.
 */
using System;
using System.Collections.ObjectModel;
using SpinFire.Controls.TreeListView;
using SpinFire.Graphics.EventArguments;

namespace SpinFire.Graphics.Collections.Generic
{
	public class NotifyingList<T> : Collection<T>
	{
		public event EventHandler<NotifyingListEventArgs<T>> ChildrenChanged;

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			ChildrenChanged?.Invoke(this, new NotifyingListEventArgs<T>(item, ChildActionType.Added));
		}

		protected override void RemoveItem(int index)
		{
			// The item is read before removal, because afterwards the slot at this index no longer
			// holds it.
			var item = Items[index];
			base.RemoveItem(index);
			ChildrenChanged?.Invoke(this, new NotifyingListEventArgs<T>(item, ChildActionType.Removed));
		}
	}
}
