using SpinFire.Common.Properties;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Canvases
{
    public partial class Interactive3DCanvas
    {
        /// <summary>The 3D viewer page's options go to the 3D export's settings, which its export options are read from, and the viewer's.</summary>
        public void ApplySettings(Viewer3DOptionsModel viewer3DOptionsModel) =>
            ApplySettings(viewer3DOptionsModel, ExportPellenixSettings.Default, Viewer3DSettings.Default);
    }
}
