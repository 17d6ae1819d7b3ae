/*
 * Enum option for RenderMode; nameof ties the option name to the enum's type name, so renaming
 * that type renames the option.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Options.Visualization;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options.Visualization
{
    public class RenderModeOptionModel : EnumOptionModel<RenderMode>
    {
        public RenderModeOptionModel(IImportExportModel importExportModel)
            : base(importExportModel, nameof(RenderMode))
        {
        }
    }
}
