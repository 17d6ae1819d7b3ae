/*
 * Enum option for WidgetLocation that takes its option name from the caller, so one type serves
 * several widgets. isStored defaults to true, and the default value defaults to the WidgetLocation
 * whose numeric value is zero.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Visualization;

namespace SpinFire.UI.Graphics.Models.Options.Visualization
{
    public class WidgetLocationOptionModel : EnumOptionModel<WidgetLocation>
    {
        public WidgetLocationOptionModel(IImportExportModel importExportModel, 
            string optionName,
            bool isStored = true,
            WidgetLocation defaultNotStoredOptionValue = default(WidgetLocation))
            : base(importExportModel, optionName, isStored, defaultNotStoredOptionValue)
        {
        }
    }
}
