using System.Windows.Input;
using AvalonDock.Controls;

namespace SpinFire.Controls.ExtendedAvalonDock
{
    /// <summary>
    /// An anchorable pane title that takes mouse events forwarded from the pane's content, so that
    /// dragging the content drags the pane as dragging its title would.
    /// </summary>
    public class ForwardingMouseEventsAnchorablePaneTitle : AnchorablePaneTitle
    {
        public new void OnMouseLeftButtonDown(MouseButtonEventArgs e) => base.OnMouseLeftButtonDown(e);

        public new void OnMouseLeftButtonUp(MouseButtonEventArgs e) => base.OnMouseLeftButtonUp(e);

        public new void OnMouseMove(MouseEventArgs e) => base.OnMouseMove(e);

        public new void OnMouseLeave(MouseEventArgs e) => base.OnMouseLeave(e);
    }
}
