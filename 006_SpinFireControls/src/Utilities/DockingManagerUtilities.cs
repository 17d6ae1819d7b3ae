/*
 * Extension helpers for AvalonDock layouts that dock an anchorable at an edge of the root panel
 * and read layout details, partly through reflection on non-public members. The four public Dock
 * methods only choose an orientation and a first-or-last flag, then hand off to one private
 * routine that either adds a pane to the root panel or wraps the root in a new panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AvalonDock;
using AvalonDock.Layout;

namespace SpinFire.Controls.Utilities
{
    public static partial class DockingManagerUtilities
    {
        /// <summary>
        /// These are matched by exact runtime type, so a subclass of any of these types is not
        /// counted as a position element.
        /// </summary>
        private static readonly List<Type> _positionElementTypes = new()
        {
            typeof(LayoutPanel),
            typeof(LayoutDocumentPaneGroup),
            typeof(LayoutDocumentPane),
            typeof(LayoutAnchorablePaneGroup),
            typeof(LayoutAnchorablePane)
        };

        /// <summary>
        /// The anchorable gets its own pane, which carries the minimum size. If the root already
        /// runs in the requested orientation, the pane becomes its first or last child. Otherwise
        /// the old root is nested beside the pane inside a new panel of that orientation. For
        /// example, docking to the top of a horizontal root gives a vertical panel holding [pane,
        /// old root].
        /// </summary>
        private static void DockActiveLayoutAnchorable(this DockingManager dockingManager, LayoutAnchorable layoutAnchorable, System.Windows.Controls.Orientation orientation, bool insertFirst, System.Windows.Size minimumSize)
        {
            var layoutAnchorablePane = new LayoutAnchorablePane(layoutAnchorable)
            {
                DockMinHeight = minimumSize.Height,
                DockMinWidth = minimumSize.Width
            };

            if (dockingManager.Layout.RootPanel.Orientation == orientation)
            {
                if (insertFirst)
                {
                    dockingManager.Layout.RootPanel.Children.Insert(0, layoutAnchorablePane);
                }
                else
                {
                    dockingManager.Layout.RootPanel.Children.Add(layoutAnchorablePane);
                }
            }
            else
            {
                var layoutPanel = new LayoutPanel { Orientation = orientation };

                if (insertFirst)
                {
                    layoutPanel.Children.Add(layoutAnchorablePane);
                    layoutPanel.Children.Add(dockingManager.Layout.RootPanel);
                }
                else
                {
                    layoutPanel.Children.Add(dockingManager.Layout.RootPanel);
                    layoutPanel.Children.Add(layoutAnchorablePane);
                }

                // Only after this assignment does the new panel become the layout's root; the old
                // root survives as one of its children.
                dockingManager.Layout.RootPanel = layoutPanel;
            }
        }

        public static void DockLayoutAnchorableToTop(this DockingManager dockingManager, LayoutAnchorable layoutAnchorable, System.Windows.Size minimumSize)
        {
            DockActiveLayoutAnchorable(dockingManager, layoutAnchorable, System.Windows.Controls.Orientation.Vertical, true, minimumSize);
        }

        public static void DockLayoutAnchorableToBottom(this DockingManager dockingManager, LayoutAnchorable layoutAnchorable, System.Windows.Size minimumSize)
        {
            DockActiveLayoutAnchorable(dockingManager, layoutAnchorable, System.Windows.Controls.Orientation.Vertical, false, minimumSize);
        }

        public static void DockLayoutAnchorableToLeft(this DockingManager dockingManager, LayoutAnchorable layoutAnchorable, System.Windows.Size minimumSize)
        {
            DockActiveLayoutAnchorable(dockingManager, layoutAnchorable, System.Windows.Controls.Orientation.Horizontal, true, minimumSize);
        }

        public static void DockLayoutAnchorableToRight(this DockingManager dockingManager, LayoutAnchorable layoutAnchorable, System.Windows.Size minimumSize)
        {
            DockActiveLayoutAnchorable(dockingManager, layoutAnchorable, System.Windows.Controls.Orientation.Horizontal, false, minimumSize);
        }

        public static bool IsPositionElement(this LayoutElement layoutElement)
        {
            return _positionElementTypes.Contains(layoutElement.GetType());
        }

        public static int GetChildrenCount(this LayoutElement layoutElement)
        {
            var property = layoutElement.GetType().GetProperty("ChildrenCount");
            // A result of -1 marks an element type without a ChildrenCount property, which is
            // distinct from a real count of zero.
            return property == null ? -1 : (int)property.GetValue(layoutElement);
        }

        public static System.Windows.Size? GetActualSize(this LayoutElement layoutElement)
        {
            // A null element and an element that does not implement the interface (looked up by
            // its full name) both yield null instead of a size.
            var @interface = layoutElement?.GetType().GetInterface("AvalonDock.Layout.ILayoutPositionableElementWithActualSize");
            if (@interface == null)
            {
                return null;
            }

            return new System.Windows.Size((double)@interface.GetProperty("ActualWidth").GetValue(layoutElement), (double)@interface.GetProperty("ActualHeight").GetValue(layoutElement));
        }

        public static LayoutFloatingWindow GetFloatingWindow(this LayoutAnchorable layoutAnchorable)
        {
            // A visible floating anchorable sits inside its floating window, so the search can
            // start from the anchorable itself.
            if (layoutAnchorable.IsFloating && !layoutAnchorable.IsHidden)
            {
                return AvalonDock.Layout.Extensions.FindParent<LayoutFloatingWindow>(layoutAnchorable);
            }

            // A hidden or docked anchorable is not under a floating window, so the non-public
            // PreviousContainer, which is declared on the base type, is read to search from there
            // instead.
            var value = layoutAnchorable.GetType().BaseType?.GetProperty("PreviousContainer", 
                System.Reflection.BindingFlags.Instance | 
                System.Reflection.BindingFlags.NonPublic)?.
                GetValue(layoutAnchorable);

            // The search ends with null when the property is missing or the container is not a
            // LayoutElement.
            if (!(value is LayoutElement previousContainer))
            {
                return null;
            }

            return AvalonDock.Layout.Extensions.FindParent<LayoutFloatingWindow>(previousContainer);
        }
    }
}
