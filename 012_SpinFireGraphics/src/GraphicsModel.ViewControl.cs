using System;
using SpinFire.Graphics.Factories;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics
{
    public abstract partial class GraphicsModel
    {
        /// <summary>
        /// Makes the control that shows this document (through the control factory) and its renderer
        /// window, drawn with the options' driver; Auto lets the renderer choose.
        /// </summary>
        public virtual void CreateViewControl(VisualizationOptions visualizationOptions)
        {
            ViewControl = SprocketsControlFactory.CreateSprocketsControl();
            ViewControl.Initialize(Enum.TryParse(visualizationOptions.GraphicsDriver.ToString(), out HPS.Window.Driver driver) ? driver : HPS.Window.Driver.Default3D,
                nameof(ViewControl), visualizationOptions, this);
        }
    }

    public partial class Graphics3DModel
    {
        /// <summary>The 3D document follows the cursor over its control (Dispose detaches it).</summary>
        public override void CreateViewControl(VisualizationOptions visualizationOptions)
        {
            base.CreateViewControl(visualizationOptions);
            ViewControl.MouseMove += OnViewControlMouseMove;
        }
    }
}
