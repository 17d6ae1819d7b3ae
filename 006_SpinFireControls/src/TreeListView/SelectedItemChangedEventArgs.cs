/*
 * Describes one selection change: the newly selected item, the previously selected one, whether
 * the change extends a multi-selection, and whether it came from a right click. Every value is
 * fixed at construction except IsHandled, which a handler can set to mark the change as dealt
 * with.
 */
using System;

namespace SpinFire.Controls.TreeListView
{
    public class SelectedItemChangedEventArgs<T> : EventArgs where T : class, ISelectable
    {
        private readonly T newSelectedItem;
        private readonly T lastSelectedItem;
        private readonly bool isMultiSelect;
        private readonly bool isRightMouseClick;
        /// <summary>
        /// The only mutable field; it starts false.
        /// </summary>
        private bool isHandled;

        public T NewSelectedItem
        {
            get { return newSelectedItem; }
        }

        public T LastSelectedItem
        {
            get { return lastSelectedItem; }
        }

        public bool IsMultiSelect
        {
            get { return isMultiSelect; }
        }

        public bool IsRightMouseClick
        {
            get { return isRightMouseClick; }
        }

        public bool IsHandled
        {
            get { return isHandled; }
            set { isHandled = value; }
        }

        public SelectedItemChangedEventArgs(T newSelectedItem, T lastSelectedItem, bool isMultiSelect, bool isRightMouseClick)
        {
            this.newSelectedItem = newSelectedItem;
            this.lastSelectedItem = lastSelectedItem;
            this.isMultiSelect = isMultiSelect;
            this.isRightMouseClick = isRightMouseClick;
        }
    }
}
