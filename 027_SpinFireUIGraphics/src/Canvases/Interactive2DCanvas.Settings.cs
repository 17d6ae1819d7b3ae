using SpinFire.Common.Properties;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Canvases
{
    public partial class Interactive2DCanvas
    {
        public void ApplySettings(Viewer2DOptionsModel viewer2DOptionsModel) =>
            ApplySettings(viewer2DOptionsModel, Viewer2DSettings.Default);
    }
}
