// Stand-in for Xceed.Wpf.Toolkit.DropDownButton, written from the callers in this repository
// (IsOpen): a toggle button whose drop-down content opens in a popup.
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : ToggleButton
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register(nameof(DropDownContent), typeof(object), typeof(DropDownButton), new PropertyMetadata(null));

        public object DropDownContent
        {
            get => GetValue(DropDownContentProperty);
            set => SetValue(DropDownContentProperty, value);
        }

        /// <summary>Whether the drop-down is open; it follows the toggle state.</summary>
        public bool IsOpen
        {
            get => IsChecked == true;
            set => IsChecked = value;
        }
    }
}
