/*
 * Closes the enclosing ContextMenu when a mouse button is released over the attached menu item. It
 * looks up a ContextMenu ancestor of the item and sets IsOpen to false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using SpinFire.Controls.DragDropFramework;

namespace SpinFire.Controls.Behaviors {

public class MenuItemWithButtonBehavior : Behavior<MenuItem> {

  // --- Methods --------------------------------

  private void OnClosingContextMenu(object sender, RoutedEventArgs e) {
    var contextMenu = (sender as DependencyObject).FindParentControlExcludingMe<ContextMenu>();
    // Nothing happens when no ContextMenu ancestor is found.
    if (contextMenu != null) contextMenu.IsOpen = false;
  }

  protected override void OnAttached() {
    base.OnAttached();
    AssociatedObject.PreviewMouseUp += OnClosingContextMenu;
  }

  protected override void OnDetaching() {
    base.OnDetaching();
    AssociatedObject.PreviewMouseUp -= OnClosingContextMenu;
  }
}
}
