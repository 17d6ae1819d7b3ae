/*
 * An enum option over DefaultUnits whose name the caller supplies, so several unit settings can
 * exist side by side. For example, the PMI options create one named "PMIUnits".
 */
using SpinFire.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class DefaultUnitsOptionModel : SpinFire.Graphics.Models.Options.EnumOptionModel<SpinFire.IO.Options.DefaultUnits>
    {
        public DefaultUnitsOptionModel(ExchangeImportModel exchangeImportModel, string optionName, string groupName = null, string presetGroupName = null) : base(exchangeImportModel, optionName, false, 0, 0, groupName, presetGroupName)
        {
        }
    }
}
