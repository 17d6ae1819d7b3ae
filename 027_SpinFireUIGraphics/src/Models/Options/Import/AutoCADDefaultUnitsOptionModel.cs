using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>Specifies the default units for the imported entities.</summary>
    public class AutoCADDefaultUnitsOptionModel : EnumOptionModel<AutoCADUnits>
    {
        #region Constructors
        /// <summary>Constructs a new instance of <see cref="AutoCADDefaultUnitsOptionModel"/></summary>
        /// <param name="autoCADImportModel">Instance of <see cref="AutoCADImportModel"/> for the option value is coming from.</param>
        /// <param name="optionName">Option name that this option model will map to.</param>
        /// <param name="groupName">The name of the group to which this option model belongs.</param>
        public AutoCADDefaultUnitsOptionModel(AutoCADImportModel autoCADImportModel, string optionName, string groupName = null)
            : base(autoCADImportModel, optionName, sortDictionaryByValue: false, groupName: groupName)
        {
        }
        #endregion
    }
}
