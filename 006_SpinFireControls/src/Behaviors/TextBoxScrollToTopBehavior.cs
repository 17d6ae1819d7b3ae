/*
 * Scrolls a TextBox back to the start of its content whenever its text changes. The handler is
 * subscribed on attach and removed on detach.
 */
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace SpinFire.Controls.Behaviors
{
    public class TextBoxScrollToTopBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            this.AssociatedObject.TextChanged += this.AssociatedObject_TextChanged;

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.TextChanged -= this.AssociatedObject_TextChanged;

            base.OnDetaching();
        }

        /// <summary>
        /// Runs for every change, whether the text is set by code or typed, so each change leaves
        /// the view at the start of the content.
        /// </summary>
        private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.AssociatedObject.ScrollToHome();
        }
    }
}
