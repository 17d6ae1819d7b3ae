/*
 * Tab item that passes left-button presses on to AvalonDock only when its anchorable is selected;
 * presses on other tabs are swallowed.
 */
using System.Windows.Input;
using AvalonDock.Controls;

namespace SpinFire.Controls.ExtendedAvalonDock
{
    public class UndockableNonSelectedLayoutAnchorableTabItem : LayoutAnchorableTabItem
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (this.Model.IsSelected)
            {
                base.OnMouseLeftButtonDown(e);
            }
        }
    }
}
