/*
 * Registers the glTF import settings under the name "GlTF" and adds no options beyond those of its
 * base class.
 */
using SpinFire.IO.Options;
using SpinFire.Graphics.Models.Options;




using SpinFire.Common.Interfaces;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class GlTFOptionsModel : ExchangeImportOptionsModel
    {
        public GlTFOptionsModel(GlTFImportModel gltfImportModel, ISettingsWrapper settings) : base(gltfImportModel, "GlTF", settings)
        { }
    }
}
