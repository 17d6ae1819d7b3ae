namespace SpinFire.UI.Options.Views
{
  /// <summary>
  /// Interaction logic for ManageView.xaml
  /// </summary>
  public partial class ManageView
  {
    /// <summary>
    /// Controls are bound by x:Name through Caliburn.Micro conventions, so renaming one breaks its
    /// binding.
    /// </summary>
    public ManageView()
    {
      InitializeComponent();
    }
  }
}
