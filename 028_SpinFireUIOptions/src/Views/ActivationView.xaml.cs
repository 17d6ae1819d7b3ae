using System.Windows.Controls;

namespace SpinFire.UI.Options.Views
{
	/// <summary>
	/// Interaction logic for ActivationView.xaml
	/// </summary>
	public partial class ActivationView : UserControl
	{
		public ActivationView()
		{
			// InitializeComponent loads the XAML; the button names must match view-model methods
			// for Caliburn.Micro binding.
			this.InitializeComponent();
		}
	}
}
