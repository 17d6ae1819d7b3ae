using SpinFire.Common.Properties;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Canvases
{
    public partial class Interactive3DCanvas
    {
        /// <summary>The 3D viewer page's options go to the viewer's and the 3D export's settings.</summary>
        public void ApplySettings(Viewer3DOptionsModel viewer3DOptionsModel) =>
            ApplySettings(viewer3DOptionsModel, Viewer3DSettings.Default, ExportPellenixSettings.Default);
    }
}
