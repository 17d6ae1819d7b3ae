using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// This option model represents the possible orientations in the Export PDF 3D panel.
    /// </summary>
    public class PDF3DOrientationOptionModel : EnumOptionModel<PDF3DPageOrientation>
    {
        /// <summary>
        /// Constructor of PDF3DOrientationOptionModel
        /// </summary>
        /// <param name="exportModel"><see cref="ExportModel"/> associated with the <see cref="PDF3DOrientationOptionModel"/></param>
        public PDF3DOrientationOptionModel(ExportModel exportModel)
            : base(exportModel, "Orientation", true, PDF3DPageOrientation.Portrait)
        {
        }
    }
}
