using System.Windows;

namespace SpinFire.Controls.MessageBox
{
    /// <summary>
    /// The window of a <see cref="MessageBox"/>: it shows the buttons of the box's MessageBoxButton
    /// and hands the pressed one back to the box.
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        public MessageBoxWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => UpdateButtons();
        }

        MessageBox Box => DataContext as MessageBox;

        void UpdateButtons()
        {
            var buttons = Box?.MessageBoxButton ?? MessageBoxButton.OK;
            OkButton.Visibility = buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel ? Visibility.Visible : Visibility.Collapsed;
            YesButton.Visibility = buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
            NoButton.Visibility = YesButton.Visibility;
            CancelButton.Visibility = buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel ? Visibility.Visible : Visibility.Collapsed;
            DetailsButton.Visibility = Box?.IsDetailsButtonVisible == true ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
