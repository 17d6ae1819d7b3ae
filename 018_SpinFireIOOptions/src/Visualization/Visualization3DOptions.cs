/*
 * Holds the 3D view settings: the eight shared properties inherited from VisualizationOptions plus
 * nine of its own for the camera, widgets, render mode and animation. The constructor assigns all
 * seventeen, both its own and the base ones, because the base constructor assigns none. Each
 * property is a bare field wrapper with no checks, and widget locations are stored independently,
 * so two widgets can be set to the same corner.
 */
using System.Windows.Media;
namespace SpinFire.IO.Options.Visualization
{
	public sealed class Visualization3DOptions : VisualizationOptions
	{
		public bool AnimationEnabled
		{
			get
			{
				return this.animationEnabled;
			}
			set
			{
				this.animationEnabled = value;
			}
		}

		public AngleProjection AngleProjection
		{
			get
			{
				return this.angleProjection;
			}
			set
			{
				this.angleProjection = value;
			}
		}

		public WidgetLocation AxisTriadLocation
		{
			get
			{
				return this.axisTriadLocation;
			}
			set
			{
				this.axisTriadLocation = value;
			}
		}

		public CameraProjection CameraProjection
		{
			get
			{
				return this.cameraProjection;
			}
			set
			{
				this.cameraProjection = value;
			}
		}

		public bool DisplayAxisTriad
		{
			get
			{
				return this.displayAxisTriad;
			}
			set
			{
				this.displayAxisTriad = value;
			}
		}

		public bool DisplayNavigationCube
		{
			get
			{
				return this.displayNavigationCube;
			}
			set
			{
				this.displayNavigationCube = value;
			}
		}

		public WidgetLocation NavigationCubeLocation
		{
			get
			{
				return this.navigationCubeLocation;
			}
			set
			{
				this.navigationCubeLocation = value;
			}
		}

		public RenderMode RenderMode
		{
			get
			{
				return this.renderMode;
			}
			set
			{
				this.renderMode = value;
			}
		}

		public bool TrueColorMode
		{
			get
			{
				return this.trueColorMode;
			}
			set
			{
				this.trueColorMode = value;
			}
		}

		/// <summary>
		/// Compared with the 2D defaults, this turns the grid and the scale bar on, uses a colored
		/// background instead of white, and adds perspective camera, third angle projection, smooth
		/// shading, an axis triad at bottom left and a navigation cube at top right.
		/// </summary>
		public Visualization3DOptions()
		{
			this.AngleProjection = AngleProjection.Third;
			this.AnimationEnabled = false;
			base.AntiAliasing = true;
			this.TrueColorMode = false;
			base.AntiAliasingLevel = 4U;
			this.AxisTriadLocation = WidgetLocation.BottomLeft;
			// Color.FromRgb builds an opaque color from red 0, green 97 and blue 152.
			base.BackgroundColor = Color.FromRgb(0, 97, 152);
			this.CameraProjection = CameraProjection.Perspective;
			this.DisplayAxisTriad = true;
			base.DisplayGrid = true;
			this.DisplayNavigationCube = true;
			base.DisplayRulers = false;
			base.DisplayScaleBar = true;
			base.GraphicsDriver = GraphicsDriver.Auto;
			this.NavigationCubeLocation = WidgetLocation.TopRight;
			this.RenderMode = RenderMode.SmoothShaded;
			base.ScaleBarLocation = WidgetLocation.BottomRight;
		}

		private bool animationEnabled;

		private AngleProjection angleProjection;

		private WidgetLocation axisTriadLocation;

		private CameraProjection cameraProjection;

		private bool displayAxisTriad;

		private bool displayNavigationCube;

		private WidgetLocation navigationCubeLocation;

		private RenderMode renderMode;

		private bool trueColorMode;
	}
}
