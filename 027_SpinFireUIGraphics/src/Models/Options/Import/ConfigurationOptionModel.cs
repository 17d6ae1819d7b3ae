/*
 * An enum option over ConfigurationTypes with the fixed name "Configuration" and group number and
 * in-group order 0. The group names come from the caller.
 */
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ConfigurationOptionModel : SpinFire.Graphics.Models.Options.EnumOptionModel<ConfigurationTypes>
    {
        /// <summary>
        /// The {0} slot takes an item name in composite formatting, so an item "X" yields
        /// "XConfiguration".
        /// </summary>
        protected override string EnumItemNameResourceKeyPattern => "{0}Configuration";

        public ConfigurationOptionModel(SpinFire.Graphics.Models.Import.ExchangeImportModel exchangeImportModel, string groupName = null, string presetGroupName = null)
            : base(exchangeImportModel, "Configuration", false, groupNumber: 0, orderNumberInsideGroup: 0, groupName, presetGroupName)
        {
        }
    }
}
