using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SpinFire.Controls.Utilities;

namespace SpinFire.Controls.TreeListView
{
    /// <summary>
    /// The container of one row of a <see cref="TreeListView"/>. It carries the between-rows drop
    /// markers, selects its item through the list's selection model when clicked, and its static
    /// helpers do the list's frame selection and drops.
    /// </summary>
    public class TreeListViewItem : TreeViewItem
    {
        public static readonly DependencyProperty IsTopAdornerProperty =
            DependencyProperty.Register("IsTopAdorner", typeof(bool), typeof(TreeListViewItem), new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsBottomAdornerProperty =
            DependencyProperty.Register("IsBottomAdorner", typeof(bool), typeof(TreeListViewItem), new UIPropertyMetadata(false));

        /// <summary>Whether the pointer is on the top edge: a drop inserts before this row.</summary>
        public bool IsTopAdorner
        {
            get { return (bool)GetValue(IsTopAdornerProperty); }
            set { SetValue(IsTopAdornerProperty, value); }
        }

        /// <summary>Whether the pointer is on the bottom edge: a drop inserts after this row.</summary>
        public bool IsBottomAdorner
        {
            get { return (bool)GetValue(IsBottomAdornerProperty); }
            set { SetValue(IsBottomAdornerProperty, value); }
        }

        /// <summary>The row's grid from the template ("ItemGrid"), or null before the template is applied.</summary>
        public Grid ItemGrid
        {
            get { return Template?.FindName("ItemGrid", this) as Grid; }
        }

        /// <summary>The panel that hosts this item's child containers, or null while collapsed.</summary>
        public VirtualizingStackPanel VirtualizingStackPanel
        {
            get
            {
                return VisualUtilities.FindVisualChildren<VirtualizingStackPanel>(this)
                    .FirstOrDefault(panel => ItemsControl.GetItemsOwner(panel) == this);
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        /// <summary>The tree list that holds this row, at any depth.</summary>
        public TreeListView ParentTreeListView
        {
            get
            {
                var owner = ItemsControlFromItemContainer(this);
                while (owner is TreeViewItem item)
                    owner = ItemsControlFromItemContainer(item);
                return owner as TreeListView;
            }
        }

        /// <summary>
        /// A click selects the row's item through the list's selection model: with Ctrl (in a list
        /// that can multi-select) it goes into or out of the selection, else it becomes the selection.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var treeListView = ParentTreeListView;
            var model = treeListView?.SelectionModel;
            bool selected = false;
            if (!e.Handled && e.ClickCount == 1 && model != null && DataContext is ISelectable item && item.CanBeSelected)
            {
                if (treeListView.CanMultiSelect && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
                    model.SetIsSelected(item, !model.IsInSelection(item));
                else
                    model.SelectItem(item);
                selected = true;
            }

            base.OnMouseLeftButtonDown(e);
            // The list itself must not take the click as one on its empty area (which clears the selection).
            if (selected)
                e.Handled = true;
        }

        /// <summary>A right click on a row outside the selection selects it as a right click (for its context menu).</summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            var model = ParentTreeListView?.SelectionModel;
            if (!e.Handled && model != null && DataContext is ISelectable item && item.CanBeSelected && !model.IsInSelection(item))
            {
                model.SelectItem(item, true);
                e.Handled = true;
            }

            base.OnMouseRightButtonDown(e);
        }

        public void SetFocus()
        {
            Focus();
        }

        public void ClearAdorner()
        {
            IsTopAdorner = false;
            IsBottomAdorner = false;
        }

        /// <summary>The nearest TreeListViewItem at or above the element, or null.</summary>
        public static TreeListViewItem FindTreeListViewItemParent(DependencyObject element)
        {
            while (element != null && !(element is TreeListViewItem))
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            return element as TreeListViewItem;
        }

        /// <summary>Whether <paramref name="drag"/> is <paramref name="drop"/>'s parent, grandparent, and so on.</summary>
        public static bool IsAncestor(IDragDroppable drop, IDragDroppable drag)
        {
            for (var parent = (drop as ISelectable)?.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Equals(drag))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gathers the selectable rows under the list's selection frame into its temporary
        /// selection, and drops the rows the frame no longer covers.
        /// </summary>
        public static void ItemMouseMove(TreeListView treeListView)
        {
            var scrollViewer = treeListView.ScrollViewer;
            var border = treeListView.SelectionBorder;
            if (!treeListView.IsBorderSelectionNow || scrollViewer == null || border == null)
                return;

            if (treeListView.TempSelection == null)
                treeListView.TempSelection = new List<ISelectable>();

            var frame = new Rect(Canvas.GetLeft(border), Canvas.GetTop(border), border.Width, border.Height);
            foreach (var item in VisualUtilities.FindVisualChildren<TreeListViewItem>(treeListView))
            {
                if (!(item.DataContext is ISelectable selectable) || !selectable.CanBeSelected || !item.IsVisible)
                    continue;

                FrameworkElement row = (FrameworkElement)item.ItemGrid ?? item;
                var bounds = row.TransformToAncestor(scrollViewer).TransformBounds(new Rect(row.RenderSize));
                bool covered = frame.IntersectsWith(bounds);
                if (covered && !treeListView.TempSelection.Contains(selectable))
                    treeListView.TempSelection.Add(selectable);
                else if (!covered)
                    treeListView.TempSelection.Remove(selectable);
            }
        }

        /// <summary>Drops the focused item onto the row under the pointer, when that row accepts it.</summary>
        public static void DoDrop(DependencyObject originalSource, TreeListView treeListView)
        {
            if (!treeListView.IsDragDropNow)
                return;

            var item = FindTreeListViewItemParent(originalSource);
            var focused = treeListView.SelectionModel?.LastFocusedItem;
            var drop = item?.DataContext as IDragDroppable;
            var drag = focused as IDragDroppable;
            if (drop == null || drag == null || !drag.CanBeDragged || !drop.CanBeDropped)
                return;
            if (drop.Equals(drag) || drop.Equals(focused.Parent) || IsAncestor(drop, drag))
                return;
            if (treeListView.ConfirmDrop && !drop.GetConfirmation(drag))
                return;

            treeListView.FireDoDropRoutedEvent(drag, drop);
        }

        /// <summary>
        /// Inserts the focused item next to the marked sibling row: the drop event names that row,
        /// and BetweenShiftingItems is set while the event runs.
        /// </summary>
        public static void DoDropBetween(TreeListView treeListView)
        {
            var target = treeListView.LastDraggedItem?.DataContext;
            var focused = treeListView.SelectionModel?.LastFocusedItem;
            if (!treeListView.IsDragDropNow || target == null || focused == null || target.Equals(focused))
                return;
            if (!(focused is IDragDroppable drag) || !drag.CanBeDragged)
                return;
            if (treeListView.ConfirmDrop && !(target is IDragDroppable drop && drop.GetConfirmation(drag)))
                return;

            treeListView.BetweenShiftingItems = true;
            try
            {
                treeListView.FireDoDropRoutedEvent(drag, target);
            }
            finally
            {
                treeListView.BetweenShiftingItems = false;
            }
        }
    }
}
