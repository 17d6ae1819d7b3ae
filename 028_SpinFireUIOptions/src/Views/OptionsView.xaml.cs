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
			// One tab each for the settings, importers and activation pages.
			this.InitializeComponent();
		}
	}
}
