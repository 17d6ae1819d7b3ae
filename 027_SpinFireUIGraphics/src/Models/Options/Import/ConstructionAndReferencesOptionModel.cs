/*
 * An enum option over ConstructionAndReferences with the fixed name "ConstructionAndReferences".
 * The positional 0, 0 are the group number and in-group order, and the groups come from the
 * caller.
 */
using SpinFire.Graphics.Models.Import;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ConstructionAndReferencesOptionModel : SpinFire.Graphics.Models.Options.EnumOptionModel<ConstructionAndReferences>
    {
        public ConstructionAndReferencesOptionModel(ExchangeImportModel exchangeImportModel, string groupName = null, string presetGroupName = null) : base(exchangeImportModel, "ConstructionAndReferences", false, 0, 0, groupName, presetGroupName)
        {
        }
    }
}
