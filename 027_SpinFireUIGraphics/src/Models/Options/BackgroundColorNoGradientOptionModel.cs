/*
 * Declares a background-color option that adds nothing to ColorOptionModel and passes every
 * constructor argument straight to the base, keeping the same defaults.
 */
using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class BackgroundColorNoGradientOptionModel : ColorOptionModel
    {
        public BackgroundColorNoGradientOptionModel(IImportExportModel importExportModel, string optionName,
            bool isStored = true, object defaultNotStoredOptionValue = null, string groupName = null)
            : base(importExportModel, optionName, isStored, defaultNotStoredOptionValue, groupName) { }
    }
}
