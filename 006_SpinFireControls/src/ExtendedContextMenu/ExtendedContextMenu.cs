/*
 * Adds type-to-select to a WPF context menu. Each key press is mapped to a character, and the
 * usable items of the innermost open submenu level are gathered. Items whose header starts with
 * that character are searched, beginning after the focused item and wrapping around. Several
 * matches move focus to the first one; a lone submenu header is opened and its first item focused;
 * a lone plain item is clicked and its command executed. Moving focus can also scroll the menu and
 * reposition the mouse pointer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Cursor = System.Windows.Forms.Cursor;
using Point = System.Windows.Point;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Controls.Utilities;
using SpinFire.LinearAlgebra.Utilities;

namespace SpinFire.Controls.ExtendedContextMenu
{
    public class ExtendedContextMenu : System.Windows.Controls.ContextMenu
    {
        /// <summary>
        /// Orders the matches so the search continues after the focused item and wraps around:
        /// first the items after currentMenuItemIndex, then those from the start up to and
        /// including it. For items Apple, Banana, Avocado with Apple focused (index 0) and value
        /// "a", the result is Avocado then Apple. With no focused item the index is -1, so the
        /// first loop covers every item and the second does nothing.
        /// </summary>
        private static MenuItem[] GetMenuItemsToSearch(MenuItem[] menuItems, int currentMenuItemIndex, string value)
        {
            var result = new List<MenuItem>();

            for (var i = currentMenuItemIndex + 1; i < menuItems.Length; i++)
            {
                var menuItem = menuItems[i];

                if (GetMenuItemHeaderAsString(menuItem)?.StartsWith(value, StringComparison.OrdinalIgnoreCase) ?? false)
                {
                    result.Add(menuItem);
                }
            }

            for (var i = 0; i <= currentMenuItemIndex; i++)
            {
                var menuItem = menuItems[i];

                if (GetMenuItemHeaderAsString(menuItem)?.StartsWith(value, StringComparison.OrdinalIgnoreCase) ?? false)
                {
                    result.Add(menuItem);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Headers that are neither strings nor INamedViewModel give null, which the callers treat
        /// as no match.
        /// </summary>
        private static string GetMenuItemHeaderAsString(MenuItem menuItem)
        {
            if (menuItem.Header is string headerAsString)
            {
                return headerAsString;
            }

            if (!(menuItem.Header is INamedViewModel namedViewModel))
            {
                return null;
            }

            return namedViewModel.Name;
        }

        /// <summary>
        /// Collects the usable items (visible, enabled, not StaysOpenOnClick) of the innermost open
        /// menu level. When an item's submenu is open, everything gathered so far is discarded and
        /// the search restarts in that submenu's items or their generated containers; later
        /// siblings are not visited.
        /// </summary>
        private static void GetOpenMenuItems(IEnumerable<MenuItem> enumerable, List<MenuItem> result)
        {
            foreach (var menuItem in enumerable.Where(item => item.IsVisible && item.IsEnabled && !item.StaysOpenOnClick))
            {
                if (menuItem.IsSubmenuOpen)
                {
                    result.Clear();
                    GetOpenMenuItems(menuItem.Items.Cast<object>().Select(item => item as MenuItem ?? menuItem.ItemContainerGenerator.ContainerFromItem(item) as MenuItem).Where(item => item != null), result);
                    return;
                }

                result.Add(menuItem);
            }
        }

        private void ActivateMenuItem(MenuItem menuItemToSearchSource)
        {
            var scrollViewer = menuItemToSearchSource.FindParentControlExcludingMe<ScrollViewer>();

            var maxHeight = scrollViewer.ViewportHeight + scrollViewer.VerticalOffset;
            var itemPosition = VisualTreeHelper.GetOffset(menuItemToSearchSource);
            // Leaves room for one more item below this one. With viewport height 150, offset 50
            // and an item 20 high at offset 180, the bottom is 220, which is past 200, so the
            // viewer scrolls by 20. The pointer height then becomes 150 - 20 = 130, plus 20
            // because the offset is not 0.
            var itemPositionBottom = itemPosition.Y + menuItemToSearchSource.ActualHeight * 2;

            double verticalOffset;
            if (itemPositionBottom > maxHeight)
            {
                var result = itemPositionBottom - maxHeight;
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + result);
                verticalOffset = scrollViewer.ViewportHeight - menuItemToSearchSource.ActualHeight;
                if (!EqualityUtilities.AreEqual(scrollViewer.VerticalOffset, 0))
                {
                    verticalOffset += menuItemToSearchSource.ActualHeight;
                }
            }
            else
            {
                // When no scrolling is needed, the pointer height is the item's vertical center
                // within the scroll viewer.
                verticalOffset = menuItemToSearchSource.TranslatePoint(new Point(0, 0), scrollViewer).Y + menuItemToSearchSource.ActualHeight / 2;
            }

            menuItemToSearchSource.Focus();

            if (!EqualityUtilities.AreEqual(scrollViewer.ScrollableHeight, 0))
            {
                // The pointer is placed one unit left of the menu at the computed height, and is
                // moved only when the viewer has something to scroll; coordinates are truncated to
                // integers.
                var itemScreenPosition = this.PointToScreen(new Point(-1, verticalOffset));
                System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)itemScreenPosition.X, (int)itemScreenPosition.Y);
            }
        }

        private void ExtendedContextMenu_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var charFromKey = KeyboardUtilities.GetCharFromKey(e.Key);

            // Keys with no character are ignored and left unhandled.
            if (charFromKey == null)
            {
                return;
            }

            var openMenuItems = new List<MenuItem>();
            GetOpenMenuItems(this.FindVisualChildren<MenuItem>(), openMenuItems);

            // This is -1 when no item has focus, which makes the search start from the first item.
            var currentMenuItemIndex = openMenuItems.FindIndex(item => item.IsFocused);

            var openMenuItemsAsArray = openMenuItems.ToArray();

            var menuItemsToSearch = GetMenuItemsToSearch(openMenuItemsAsArray, currentMenuItemIndex, charFromKey.Value.ToString());

            var menuItemCount = menuItemsToSearch.Length;
            if (menuItemCount == 0)
            {
                return;
            }

            // The key is marked handled only when at least one header matches.
            e.Handled = true;

            var menuItemToSearchSource = menuItemsToSearch[0];
            if (menuItemCount > 1)
            {
                this.ActivateMenuItem(menuItemToSearchSource);
                return;
            }

            if (menuItemCount == 1)
            {
                if (menuItemToSearchSource.Role == MenuItemRole.SubmenuHeader)
                {
                    this.ActivateMenuItem(menuItemToSearchSource);
                    menuItemToSearchSource.IsSubmenuOpen = true;

                    var styleMenuItems = new List<MenuItem>();
                    GetOpenMenuItems(menuItemToSearchSource.Items.Cast<object>().Select(item => item as MenuItem ?? menuItemToSearchSource.ItemContainerGenerator.ContainerFromItem(item) as MenuItem).Where(item => item != null), styleMenuItems);
                    var firstStyleMenuItem = styleMenuItems.FirstOrDefault();
                    if (firstStyleMenuItem != null)
                    {
                        this.ActivateMenuItem(firstStyleMenuItem);
                    }
                }
                else
                {
                    // Closes the menu, then imitates a click: PreviewMouseUp, a manual IsChecked
                    // toggle for checkable items, and the Click event, with the command run
                    // separately below.
                    this.IsOpen = false;
                    menuItemToSearchSource.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = Mouse.PreviewMouseUpEvent });

                    if (menuItemToSearchSource.IsCheckable)
                    {
                        menuItemToSearchSource.IsChecked = !menuItemToSearchSource.IsChecked;
                    }

                    menuItemToSearchSource.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));

                    // Raising Click directly does not run the bound command either.
                    var command = menuItemToSearchSource.Command;
                    var commandParameter = menuItemToSearchSource.CommandParameter;
                    if (command is RoutedCommand routedCommand)
                    {
                        // Routed commands default to the item itself as their target.
                        var commandTarget = menuItemToSearchSource.CommandTarget ?? menuItemToSearchSource;
                        if (routedCommand.CanExecute(commandParameter, commandTarget))
                        {
                            routedCommand.Execute(commandParameter, commandTarget);
                        }
                    }
                    else if (command != null && command.CanExecute(commandParameter))
                    {
                        command.Execute(commandParameter);
                    }
                }
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Registered through WeakEventManager by the event's name rather than by a direct +=
            // subscription.
            WeakEventManager<ExtendedContextMenu, KeyEventArgs>.AddHandler(this, "PreviewKeyDown", this.ExtendedContextMenu_OnPreviewKeyDown);
        }
    }
}
