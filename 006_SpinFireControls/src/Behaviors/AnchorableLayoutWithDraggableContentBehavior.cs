/*
 * Passes mouse button, move and leave events raised on a LayoutAnchorable's content element to a
 * ForwardingMouseEventsAnchorablePaneTitle. Each handler calls the title's matching method with
 * the same event args. OnAttached captures the content element and subscribes to it, and
 * OnDetaching unsubscribes from that same element. The title is looked up through the visual tree
 * on first use and cached by the property, which repeats the lookup whenever the cached title is
 * null or not loaded.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using AvalonDock.Controls;
using AvalonDock.Layout;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Controls.ExtendedAvalonDock;

namespace SpinFire.Controls.Behaviors
{
    public class AnchorableLayoutWithDraggableContentBehavior : Behavior<LayoutAnchorable>
    {
        /// <summary>
        /// The anchorable's Content, captured once on attach. It is both the element whose mouse
        /// events are handled and the starting point of the title search. It stays null when
        /// Content is not a FrameworkElement, and then no handlers are attached.
        /// </summary>
        private FrameworkElement _associatedFrameworkElement;
        private ForwardingMouseEventsAnchorablePaneTitle _forwardingMouseEventsAnchorablePaneTitle;

        public ForwardingMouseEventsAnchorablePaneTitle ForwardingMouseEventsAnchorablePaneTitle
        {
            get
            {
                // The lookup repeats when the cached title is missing or not loaded, so a title
                // that has left the tree is replaced by the one found now. If no Grid or title is
                // found, null is returned and each handler does nothing.
                if (this._forwardingMouseEventsAnchorablePaneTitle == null || !this._forwardingMouseEventsAnchorablePaneTitle.IsLoaded)
                {
                    // Only the handlers reach this getter, and they are attached only when
                    // _associatedFrameworkElement is set, so the search always has a start
                    // element.
                    var parentGrid = this._associatedFrameworkElement.FindParentControlIncludingMe<Grid>();
                    this._forwardingMouseEventsAnchorablePaneTitle = parentGrid?.FindVisualChildren<ForwardingMouseEventsAnchorablePaneTitle>().FirstOrDefault();
                }

                return this._forwardingMouseEventsAnchorablePaneTitle;
            }
        }

        private void ForwardingMouseEventsAnchorable_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ForwardingMouseEventsAnchorablePaneTitle?.OnMouseLeave(e);
        }

        private void ForwardingMouseEventsAnchorable_MouseMove(object sender, MouseEventArgs e)
        {
            this.ForwardingMouseEventsAnchorablePaneTitle?.OnMouseMove(e);
        }

        private void ForwardingMouseEventsAnchorable_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.ForwardingMouseEventsAnchorablePaneTitle?.OnMouseLeftButtonUp(e);
        }

        private void ForwardingMouseEventsAnchorable_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.ForwardingMouseEventsAnchorablePaneTitle?.OnMouseLeftButtonDown(e);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            this._associatedFrameworkElement = this.AssociatedObject.Content as FrameworkElement;

            if (this._associatedFrameworkElement == null)
            {
                return;
            }

            this._associatedFrameworkElement.MouseLeftButtonDown += this.ForwardingMouseEventsAnchorable_MouseDown;
            this._associatedFrameworkElement.MouseLeftButtonUp += this.ForwardingMouseEventsAnchorable_MouseUp;
            this._associatedFrameworkElement.MouseMove += this.ForwardingMouseEventsAnchorable_MouseMove;
            this._associatedFrameworkElement.MouseLeave += this.ForwardingMouseEventsAnchorable_MouseLeave;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            // Mirrors the null check in OnAttached: with no captured element, nothing was
            // subscribed, so there is nothing to remove.
            if (this._associatedFrameworkElement == null)
            {
                return;
            }

            this._associatedFrameworkElement.MouseLeftButtonDown -= this.ForwardingMouseEventsAnchorable_MouseDown;
            this._associatedFrameworkElement.MouseLeftButtonUp -= this.ForwardingMouseEventsAnchorable_MouseUp;
            this._associatedFrameworkElement.MouseMove -= this.ForwardingMouseEventsAnchorable_MouseMove;
            this._associatedFrameworkElement.MouseLeave -= this.ForwardingMouseEventsAnchorable_MouseLeave;
        }
    }
}
