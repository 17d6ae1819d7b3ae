/*
 * Enum option over ProEngineerCreoFamilyTableSource, stored under the name "FamilyTableSource" for
 * a ProEngineerCreoImportModel; EnumOptionModel supplies all behaviour, and groupName passes
 * through, defaulting to null.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Import;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ProEngineerCreoFamilyTableSourceOptionModel : EnumOptionModel<ProEngineerCreoFamilyTableSource>
    {
        #region Constructor

        public ProEngineerCreoFamilyTableSourceOptionModel(ProEngineerCreoImportModel proEngineerCreoImportModel, string groupName = null)
            : base(proEngineerCreoImportModel, "FamilyTableSource", false, 0, 0, groupName, null)
        {
        }
        #endregion
    }
}
