/*
 * Defines an attached Status property for progress bars. When it changes to Failed or Aborted, the
 * bar is filled and painted with the error brush from application resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SpinFire.Library.ViewModels;

namespace SpinFire.Library.Utilities
{
    public static class ConversionProgressBarStatusUtility
    {
        /// <summary>
        /// Defaults to Unknown, and the callback runs only when the value actually changes, so
        /// setting the same status again does nothing.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.RegisterAttached("Status", typeof(ConversionFileItemViewModel.ConversionStatus),
                typeof(ConversionProgressBarStatusUtility),
                new PropertyMetadata(ConversionFileItemViewModel.ConversionStatus.Unknown,
                    OnProgressBarStatusChanged));

        /// <summary>
        /// The sender is cast to ProgressBar, so the property may only be set on progress bars. Any
        /// other status leaves the bar as it is, so the error look stays if the status later
        /// changes back.
        /// </summary>
        private static void OnProgressBarStatusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue.Equals(ConversionFileItemViewModel.ConversionStatus.Failed) ||
                e.NewValue.Equals(ConversionFileItemViewModel.ConversionStatus.Aborted))
            {
                var brush = (Brush) Application.Current.TryFindResource("OptionsErrorBrush");
                var progressBar = (ProgressBar) sender;
                progressBar.Foreground = brush;
                progressBar.Value = progressBar.Maximum;
                // The indexer sets or replaces "ProgressBrush", so a second Failed or Aborted
                // change on the same bar just updates it.
                progressBar.Resources["ProgressBrush"] = brush;
            }
        }


        public static void SetStatus(DependencyObject element, ConversionFileItemViewModel.ConversionStatus value)
        {
            element.SetValue(StatusProperty, value);
        }

        public static ConversionFileItemViewModel.ConversionStatus GetStatus(DependencyObject element)
        {
            return (ConversionFileItemViewModel.ConversionStatus) element.GetValue(StatusProperty);
        }
    }
}
