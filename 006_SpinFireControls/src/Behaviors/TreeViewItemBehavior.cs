/*
 * Defines an attached bool property, BringIntoViewWhenSelected, that scrolls a TreeViewItem into
 * view when the property becomes true.
 */
using System.Windows;
using System.Windows.Controls;

namespace SpinFire.Controls.Behaviors {

public static class TreeViewItemBehavior {

  // --- Fields ---------------------------------

  public static readonly DependencyProperty BringIntoViewWhenSelectedProperty = DependencyProperty.RegisterAttached("BringIntoViewWhenSelected", typeof (bool), typeof (TreeViewItemBehavior), new UIPropertyMetadata(false, OnBringIntoViewWhenSelectedPropertyChanged));


  // --- Methods --------------------------------

  public static bool GetBringIntoViewWhenSelected(DependencyObject dependencyObject) {
    return (bool) dependencyObject.GetValue(BringIntoViewWhenSelectedProperty);
  }

  public static void SetBringIntoViewWhenSelected(DependencyObject dependencyObject, bool value) {
    dependencyObject.SetValue(BringIntoViewWhenSelectedProperty, value);
  }

  private static void OnBringIntoViewWhenSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    var treeViewItem = d as TreeViewItem;
    // WPF calls this only when the value actually changes, so setting true twice scrolls once.
    // Targets that are not a TreeViewItem are ignored.
    if (treeViewItem == null || !(e.NewValue is bool)) return;
    // A change back to false leaves the scroll position unchanged.
    if ((bool) e.NewValue) treeViewItem.BringIntoView();
  }
}
}
