using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// This option model represents the possible rendering options in the Export PDF 3D panel.
    /// </summary>
    public class PDF3DRenderingOptionModel : EnumOptionModel<PDF3DRenderingMode>
    {
        /// <summary>
        /// Constructor of PDF3DRenderingOptionModel
        /// </summary>
        /// <param name="pdf3DExportModel"><see cref="PDF3DExportModel"/> associated with the <see cref="PDF3DRenderingOptionModel"/></param>
        public PDF3DRenderingOptionModel(PDF3DExportModel pdf3DExportModel)
            : base(pdf3DExportModel, "Rendering", sortDictionaryByValue: false)
        {
        }
    }
}
