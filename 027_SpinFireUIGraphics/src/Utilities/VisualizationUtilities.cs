/*
 * Builds 2D and 3D visualization option objects from the saved viewer settings. Each property get
 * creates a new object from the current Viewer2DSettings or Viewer3DSettings values, so every read
 * reflects the settings as they are at that moment.
 */
namespace SpinFire.UI.Graphics.Utilities
{
    using SpinFire.Common.Properties;
    using SpinFire.IO.Options.Visualization;
    using System;

    public static class VisualizationUtilities
    {
        public static Visualization2DOptions Visualization2DOptions
        {
            get
            {
                // Enum-valued options are stored as strings. Enum.Parse matches names
                // case-sensitively and throws ArgumentException when a stored string names no
                // member, so a bad saved value makes this getter throw.
                return new Visualization2DOptions()
                {
                    AntiAliasing = Viewer2DSettings.Default.AntiAliasing,
                    AntiAliasingLevel = Viewer2DSettings.Default.AntiAliasingLevel,
                    BackgroundColor = Viewer2DSettings.Default.BackgroundColor,
                    DisplayGrid = Viewer2DSettings.Default.DisplayGrid,
                    DisplayRulers = Viewer2DSettings.Default.DisplayRulers,
                    DisplayScaleBar = Viewer2DSettings.Default.DisplayScaleBar,
                    GraphicsDriver = (GraphicsDriver)Enum.Parse(typeof(GraphicsDriver), Viewer2DSettings.Default.GraphicsDriver),
                    ScaleBarLocation = (WidgetLocation)Enum.Parse(typeof(WidgetLocation), Viewer2DSettings.Default.ScaleBarLocation)
                };
            }
        }

        /// <summary>
        /// Follows the same pattern for the 3D viewer, with seven string settings parsed into
        /// enums; three of them are widget locations, for the axis triad, the navigation cube and
        /// the scale bar.
        /// </summary>
        public static Visualization3DOptions Visualization3DOptions
        {
            get
            {
                // Unlike the 2D options, this object also carries animation, true-colour mode, and
                // display switches for the navigation cube and the axis triad.
                return new Visualization3DOptions()
                {
                    AnimationEnabled = Viewer3DSettings.Default.AnimationEnabled,
                    AngleProjection = (AngleProjection)Enum.Parse(typeof(AngleProjection), Viewer3DSettings.Default.AngleProjection),
                    AntiAliasing = Viewer3DSettings.Default.AntiAliasing,
                    AntiAliasingLevel = Viewer3DSettings.Default.AntiAliasingLevel,
                    AxisTriadLocation = (WidgetLocation)Enum.Parse(typeof(WidgetLocation), Viewer3DSettings.Default.AxisTriadLocation),
                    BackgroundColor = Viewer3DSettings.Default.BackgroundColor,
                    TrueColorMode = Viewer3DSettings.Default.TrueColorMode,
                    CameraProjection = (CameraProjection)Enum.Parse(typeof(CameraProjection), Viewer3DSettings.Default.CameraProjection),
                    DisplayAxisTriad = Viewer3DSettings.Default.DisplayAxisTriad,
                    DisplayGrid = Viewer3DSettings.Default.DisplayGrid,
                    DisplayNavigationCube = Viewer3DSettings.Default.DisplayNavigationCube,
                    DisplayRulers = Viewer3DSettings.Default.DisplayRulers,
                    DisplayScaleBar = Viewer3DSettings.Default.DisplayScaleBar,
                    GraphicsDriver = (GraphicsDriver)Enum.Parse(typeof(GraphicsDriver), Viewer3DSettings.Default.GraphicsDriver),
                    NavigationCubeLocation = (WidgetLocation)Enum.Parse(typeof(WidgetLocation), Viewer3DSettings.Default.NavigationCubeLocation),
                    RenderMode = (RenderMode)Enum.Parse(typeof(RenderMode), Viewer3DSettings.Default.RenderMode),
                    ScaleBarLocation = (WidgetLocation)Enum.Parse(typeof(WidgetLocation), Viewer3DSettings.Default.ScaleBarLocation)
                };
            }
        }
    }
}
