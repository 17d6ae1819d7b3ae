using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    /// <summary>
    /// <para>Specifies the type of render model that should be imported.</para>
    /// <para>If a PointCloud render model is specified, only entities with possible representation forms
    /// that are compatible with PointCloud will be imported.</para>
    /// </summary>
    public class AutoCADRenderModelTypeOptionModel : EnumOptionModel<AutoCADRenderModelType>
    {
        #region Constructors
        /// <summary>Constructs a new instance of <see cref="AutoCADRenderModelTypeOptionModel"/></summary>
        /// <param name="autoCADImportModel">Instance of <see cref="AutoCADImportModel"/> for the option value is coming from.</param>
        /// <param name="groupName">The name of the group to which this option model belongs.</param>
        public AutoCADRenderModelTypeOptionModel(AutoCADImportModel autoCADImportModel, string groupName = null)
            : base(autoCADImportModel, "RenderModelType", sortDictionaryByValue: false, groupName: groupName)
        {
        }
        #endregion
    }
}
