namespace SpinFire.UI.Options.Views
{
  /// <summary>
  /// Interaction logic for SettingsView.xaml
  /// </summary>
  public partial class SettingsView
  {
    /// <summary>
    /// One tab per settings page; each tab's selection follows the view model's flag for its page.
    /// </summary>
    public SettingsView()
    {
      InitializeComponent();
    }
  }
}
