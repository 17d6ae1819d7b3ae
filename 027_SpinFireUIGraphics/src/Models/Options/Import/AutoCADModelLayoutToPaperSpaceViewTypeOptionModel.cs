using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>Specifies the method used to set the initial scene view for a new scene.</summary>
    public class AutoCADModelLayoutToPaperSpaceViewTypeOptionModel : EnumOptionModel<AutoCADModelLayoutToPaperSpaceViewType>
    {
        #region Constructors
        /// <summary>Constructs a new instance of <see cref="AutoCADModelLayoutToPaperSpaceViewTypeOptionModel"/></summary>
        /// <param name="autoCADImportModel">Instance of <see cref="AutoCADImportModel"/> for the option value is coming form.</param>
        /// <param name="optionName">Option name that this option model will map to.</param>
        /// <param name="groupName">The name of the group to which this option model belongs.</param>
        public AutoCADModelLayoutToPaperSpaceViewTypeOptionModel(AutoCADImportModel autoCADImportModel, string optionName, string groupName = null)
            : base(autoCADImportModel, optionName, sortDictionaryByValue: false, groupName: groupName)
        {
        }
        #endregion
    }
}
