using System;
using System.Collections.Generic;

namespace SpinFire.Controls.TreeListView
{
    /// <summary>The items a selection change removed and added; either list may be null.</summary>
    public class SelectionChangedEventArgs<T> : EventArgs
    {
        public SelectionChangedEventArgs(IEnumerable<T> removedItems, IEnumerable<T> addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IEnumerable<T> RemovedItems { get; }

        public IEnumerable<T> AddedItems { get; }
    }
}
