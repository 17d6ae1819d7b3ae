using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// This option model represents the possible page formats in the Export PDF 3D panel.
    /// </summary>
    public class PDF3DPageFormatOptionModel : EnumOptionModel<PDF3DPageFormat>
    {
        /// <summary>
        /// Constructor of PDF3DPageFormatOptionModel
        /// </summary>
        /// <param name="exportModel"><see cref="ExportModel"/> associated with the <see cref="PDF3DPageFormatOptionModel"/></param>
        public PDF3DPageFormatOptionModel(ExportModel exportModel)
            : base(exportModel, "PageFormat", true, PDF3DPageFormat.A4)
        {
        }
    }
}
