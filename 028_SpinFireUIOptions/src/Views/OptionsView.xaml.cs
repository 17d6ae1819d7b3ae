using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using SpinFire.Graphics;
using SpinFire.UI.Graphics.ViewModels;

namespace SpinFire.UI.Options.Views
{
	/// <summary>
	/// Interaction logic for OptionsView.xaml
	/// </summary>
	public partial class OptionsView : UserControl
	{
		public OptionsView()
		{
			// The XAML holds only an empty Grid, so this loads no controls; content comes from
			// elsewhere at runtime.
			this.InitializeComponent();
		}
	}
}
