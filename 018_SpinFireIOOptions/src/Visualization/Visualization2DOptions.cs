/*
 * Gives the 2D view its settings by filling in every property of VisualizationOptions, which
 * leaves them unset: anti-aliasing on at level 4, a white background from WPF Colors, grid, rulers
 * and scale bar off, automatic graphics driver and the scale bar anchored bottom right.
 */
using System.Windows.Media;
namespace SpinFire.IO.Options.Visualization
{
	public sealed class Visualization2DOptions : VisualizationOptions
	{
		public Visualization2DOptions()
		{
			base.AntiAliasing = true;
			base.AntiAliasingLevel = 4U;
			base.BackgroundColor = Colors.White;
			base.DisplayGrid = false;
			base.DisplayRulers = false;
			base.DisplayScaleBar = false;
			base.GraphicsDriver = GraphicsDriver.Auto;
			base.ScaleBarLocation = WidgetLocation.BottomRight;
		}
	}
}
