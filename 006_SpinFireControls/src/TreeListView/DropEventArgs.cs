/*
 * Routed event arguments carrying two untyped objects, a drag source and a drop target, each with
 * plain get and set.
 */
using System.Windows;

namespace SpinFire.Controls.TreeListView
{
  public class DropEventArgs : RoutedEventArgs
  {
    object dragSource;
    
    object dropTarget;

    public object DragSource
    {
      get => dragSource;
      set => dragSource = value;
    }

    public object DropTarget
    {
      get => dropTarget;
      set => dropTarget = value;
    }
  }
}
