using SpinFire.Common.Interfaces;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>
    /// Specifies whether to facet or create the exact geometric BRep entity for the parts in the assembly.
    /// </summary>
    public class BRepModeOptionModel : EnumOptionModel<BRepMode>
    {
        #region Constructors
        /// <summary>Constructs a new instance of <see cref="BRepModeOptionModel"/></summary>
        /// <param name="importExportModel">The <see cref="IImportExportModel"/> for the option value is coming from.</param>
        /// <param name="groupName">The name of the group to which this option model belongs.</param>
        /// <param name="presetGroupName">The preset of group name to which this option model belongs</param>
        public BRepModeOptionModel(IImportExportModel importExportModel, string groupName = null, string presetGroupName = null)
            : base(importExportModel, "BRepMode", false, groupName: groupName, presetGroupName: presetGroupName)
        {
        }
        #endregion
    }
}
