/*
 * Enum option over ProEngineerCreoConstructionEntitiesMode, stored under the name
 * "ConstructionEntitiesMode" for a ProEngineerCreoImportModel; all behaviour comes from
 * EnumOptionModel, with groupName passed through and defaulting to null.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ProEngineerCreoConstructionEntitiesOptionModel : EnumOptionModel<ProEngineerCreoConstructionEntitiesMode>
    {
        #region Constructor

        public ProEngineerCreoConstructionEntitiesOptionModel(ProEngineerCreoImportModel proEngineerCreoImportModel, string groupName = null)
            : base(proEngineerCreoImportModel, "ConstructionEntitiesMode", false, 0, 0, groupName, null)
        {
        }
        #endregion
    }
}
