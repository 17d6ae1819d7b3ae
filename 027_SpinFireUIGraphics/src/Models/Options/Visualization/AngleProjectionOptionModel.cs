/*
 * Enum option for AngleProjection under that option name, replacing the base class's item-name
 * resource key pattern with one ending in Angle.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.UI.Graphics.Models.Options.Visualization
{
    public class AngleProjectionOptionModel : EnumOptionModel<AngleProjection>
    {
        protected override string EnumItemNameResourceKeyPattern => "{0}Angle";

        public AngleProjectionOptionModel(IImportExportModel importExportModel)
            : base(importExportModel, "AngleProjection")
        {
        }
    }
}
