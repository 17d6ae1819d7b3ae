// Stand-in for MahApps.Metro.Controls.MetroWindow, written from the callers in this repository:
// a plain WPF window with the close-button switch that views set.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
        public static readonly DependencyProperty IsCloseButtonEnabledProperty =
            DependencyProperty.Register(nameof(IsCloseButtonEnabled), typeof(bool), typeof(MetroWindow),
                new PropertyMetadata(true));

        /// <summary>Whether the title bar's close button can be used.</summary>
        public bool IsCloseButtonEnabled
        {
            get => (bool)GetValue(IsCloseButtonEnabledProperty);
            set => SetValue(IsCloseButtonEnabledProperty, value);
        }
    }
}
