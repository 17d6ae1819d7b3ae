using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// This option model represents the possible lighting options in the Export PDF 3D panel.
    /// </summary>
    public class PDF3DLightingOptionModel : EnumOptionModel<PDF3DLightingMode>
    {
        /// <summary>
        /// Constructor of PDF3DLightingOptionModel
        /// </summary>
        /// <param name="pdf3DExportModel"><see cref="PDF3DExportModel"/> associated with the <see cref="PDF3DLightingOptionModel"/></param>
        public PDF3DLightingOptionModel(PDF3DExportModel pdf3DExportModel)
            : base(pdf3DExportModel, "Lighting", isStored: true)
        {
        }
    }
}
