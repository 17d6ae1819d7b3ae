/*
 * Abstract base holding the eight display settings shared by the 2D and 3D visualization options.
 * The protected constructor assigns nothing, so each field starts at its type default until a
 * derived constructor sets it; both derived classes shown set all eight. Properties are bare field
 * wrappers, and BackgroundColor holds a WPF Color struct, so reads and writes pass a copy.
 */
using System.Windows.Media;
namespace SpinFire.IO.Options.Visualization
{
	public abstract class VisualizationOptions
	{
		public bool AntiAliasing
		{
			get
			{
				return this.antiAliasing;
			}
			set
			{
				this.antiAliasing = value;
			}
		}

		/// <summary>
		/// A uint, so negative levels cannot be stored; any value from 0 up is accepted, and both
		/// derived classes start it at 4.
		/// </summary>
		public uint AntiAliasingLevel
		{
			get
			{
				return this.antiAliasingLevel;
			}
			set
			{
				this.antiAliasingLevel = value;
			}
		}

		public Color BackgroundColor
		{
			get
			{
				return this.backgroundColor;
			}
			set
			{
				this.backgroundColor = value;
			}
		}

		public bool DisplayGrid
		{
			get
			{
				return this.displayGrid;
			}
			set
			{
				this.displayGrid = value;
			}
		}

		public bool DisplayRulers
		{
			get
			{
				return this.displayRulers;
			}
			set
			{
				this.displayRulers = value;
			}
		}

		public bool DisplayScaleBar
		{
			get
			{
				return this.displayScaleBar;
			}
			set
			{
				this.displayScaleBar = value;
			}
		}

		public WidgetLocation ScaleBarLocation
		{
			get
			{
				return this.scaleBarLocation;
			}
			set
			{
				this.scaleBarLocation = value;
			}
		}

		public GraphicsDriver GraphicsDriver
		{
			get
			{
				return this.graphicsDriver;
			}
			set
			{
				this.graphicsDriver = value;
			}
		}

		/// <summary>
		/// Assigns nothing: a new derived class that skips a property leaves it at false, 0, the
		/// default Color, or the enum member whose value is 0.
		/// </summary>
		protected VisualizationOptions()
		{
		}

		private bool antiAliasing;

		private uint antiAliasingLevel;

		private Color backgroundColor;

		private bool displayGrid;

		private bool displayRulers;

		private bool displayScaleBar;

		private WidgetLocation scaleBarLocation;

		private GraphicsDriver graphicsDriver;
	}
}
