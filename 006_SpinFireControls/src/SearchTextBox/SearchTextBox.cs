using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SpinFire.Controls.SearchTextBox
{
    /// <summary>
    /// The search field of lists and trees: its text is the filter. Escape clears it; Enter raises
    /// <see cref="Search"/> with the current text.
    /// </summary>
    public class SearchTextBox : TextBox
    {
        public static readonly RoutedEvent SearchEvent =
            EventManager.RegisterRoutedEvent(nameof(Search), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));

        public event RoutedEventHandler Search
        {
            add => AddHandler(SearchEvent, value);
            remove => RemoveHandler(SearchEvent, value);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape && !string.IsNullOrEmpty(Text))
            {
                Clear();
                e.Handled = true;
            }
            else if (e.Key == Key.Enter)
            {
                GetBindingExpression(TextProperty)?.UpdateSource();
                RaiseEvent(new RoutedEventArgs(SearchEvent, this));
                e.Handled = true;
            }

            base.OnKeyDown(e);
        }
    }
}
