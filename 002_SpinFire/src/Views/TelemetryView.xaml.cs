/*
 * Code-behind for a WPF view whose constructor just loads the XAML-declared layout.
 */
using MahApps.Metro.Controls;

namespace SpinFire.Views
{
	public partial class TelemetryView
	{
		public TelemetryView()
		{
			this.InitializeComponent();
		}
	}
}
