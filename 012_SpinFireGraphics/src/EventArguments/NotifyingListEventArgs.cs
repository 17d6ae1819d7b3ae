/*
 * Carries an item of any type plus the ChildActionType applied to it, both fixed at construction
 * and read-only.
 */
using SpinFire.Controls.TreeListView;
using System;

namespace SpinFire.Graphics.EventArguments
{
    public class NotifyingListEventArgs<T> : EventArgs
    {
        public T Item { get; }
        public ChildActionType ActionType { get; }

        public NotifyingListEventArgs(T item, ChildActionType actionType)
        {
            Item = item;
            ActionType = actionType;
        }
    }
}
