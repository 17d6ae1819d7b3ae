/*
 * Keeps a TextBox scrolled to its last line by calling ScrollToEnd on every TextChanged event,
 * including programmatic text updates.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace SpinFire.Controls.Behaviors {

public class TextBoxScrollToEndBehavior : Behavior<TextBox> {

  // --- Methods ------------------------

  protected override void OnAttached() {
    AssociatedObject.TextChanged += AssociatedObjectOnTextChanged;
    base.OnAttached();
  }

  protected override void OnDetaching() {
    AssociatedObject.TextChanged -= AssociatedObjectOnTextChanged;
    base.OnDetaching();
  }

  private void AssociatedObjectOnTextChanged(object sender, TextChangedEventArgs e) {
    // This runs on each change, so appending many lines one at a time scrolls once per append.
    AssociatedObject.ScrollToEnd();
  }
}
}
