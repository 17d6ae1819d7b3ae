/*
 * Toggles Focusable on a descendant button named ToolBarButton inside the attached button. The
 * descendant is made non-focusable while the left button is pressed, and focusable again on
 * release or when the mouse leaves. The handlers hang on the attached button, but the change lands
 * on the descendant stored in the button field.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using Xceed.Wpf.Toolkit.Core.Utilities;

namespace SpinFire.Controls.Behaviors {

public class ToolBarButtonResetHighlightingBehavior : Behavior<Button> {

  // --- Fields ---------------------------------

  private Button button;


  // --- Methods --------------------------------

  private void SetFocusablePropertyOfButtonToTrue(object sender, MouseEventArgs e) {
    button.Focusable = true;
  }


  private void SetFocusablePropertyOfButtonToFalse(object sender, MouseButtonEventArgs e) {
    button.Focusable = false;
  }


  /// <summary>
  /// This overload takes MouseButtonEventArgs, so PreviewMouseLeftButtonUp binds to it, while
  /// MouseLeave binds to the MouseEventArgs version.
  /// </summary>
  private void SetFocusablePropertyOfButtonToTrue(object sender, MouseButtonEventArgs e) {
    button.Focusable = true;
  }

  protected override void OnAttached() {
    base.OnAttached();
    button = VisualTreeHelperEx.FindDescendantByName(AssociatedObject, "ToolBarButton") as Button;
    // Without a named descendant, no handlers are attached and the behavior does nothing.
    if (button == null) return;
    AssociatedObject.MouseLeave += SetFocusablePropertyOfButtonToTrue;
    AssociatedObject.PreviewMouseLeftButtonDown += SetFocusablePropertyOfButtonToFalse;
    AssociatedObject.PreviewMouseLeftButtonUp += SetFocusablePropertyOfButtonToTrue;
  }

  protected override void OnDetaching() {
    base.OnDetaching();
    AssociatedObject.MouseLeave -= SetFocusablePropertyOfButtonToTrue;
    AssociatedObject.PreviewMouseLeftButtonDown -= SetFocusablePropertyOfButtonToFalse;
    AssociatedObject.PreviewMouseLeftButtonUp -= SetFocusablePropertyOfButtonToTrue;
  }
}
}
