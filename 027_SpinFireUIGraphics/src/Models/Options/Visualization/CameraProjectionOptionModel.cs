/*
 * Enum option for CameraProjection under that option name, replacing the base class's item-name
 * resource key pattern with one ending in Mode.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.UI.Graphics.Models.Options.Visualization
{
    public class CameraProjectionOptionModel : EnumOptionModel<CameraProjection>
    {
        protected override string EnumItemNameResourceKeyPattern => "{0}Mode";

        public CameraProjectionOptionModel(IImportExportModel importExportModel)
            : base(importExportModel, "CameraProjection")
        {
        }
    }
}
