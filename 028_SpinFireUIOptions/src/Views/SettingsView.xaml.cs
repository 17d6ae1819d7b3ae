namespace SpinFire.UI.Options.Views
{
  /// <summary>
  /// Interaction logic for SettingsView.xaml
  /// </summary>
  public partial class SettingsView
  {
    /// <summary>
    /// The XAML holds only an empty Grid, so this view shows nothing yet.
    /// </summary>
    public SettingsView()
    {
      InitializeComponent();
    }
  }
}
