using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SpinFire.Views
{
    /// <summary>
    /// The importer preset prompt in its plainest form: the offered presets, a never-show box,
    /// and OK/Cancel, bound to an ImporterPresetPerformanceModeModalViewModel.
    /// </summary>
    public class ImporterPresetPerformanceModeModalView : Window
    {
        public Button OkButton { get; }

        public ImporterPresetPerformanceModeModalView()
        {
            Title = Application.Current?.TryFindResource("ImporterPerformancePreset") as string;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            var modes = new ListBox { DisplayMemberPath = "PerformanceMode", MinWidth = 200, Margin = new Thickness(8) };
            modes.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("PresetPerformanceModes"));
            modes.SetBinding(Selector.SelectedItemProperty, new Binding("PresetPerformanceModes.CurrentPerformanceMode") { Mode = BindingMode.TwoWay });

            var neverShow = new CheckBox { Content = Application.Current?.TryFindResource("DoNotShowAgain"), Margin = new Thickness(8) };
            neverShow.SetBinding(ToggleButton.IsCheckedProperty, new Binding("NeverShow") { Mode = BindingMode.TwoWay });

            OkButton = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(8) };
            OkButton.Click += (s, e) => DialogResult = true;
            var cancelButton = new Button { Content = Application.Current?.TryFindResource("Cancel") ?? "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(8) };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(OkButton);
            buttons.Children.Add(cancelButton);

            var content = new StackPanel();
            content.Children.Add(modes);
            content.Children.Add(neverShow);
            content.Children.Add(buttons);
            Content = content;
        }
    }
}
