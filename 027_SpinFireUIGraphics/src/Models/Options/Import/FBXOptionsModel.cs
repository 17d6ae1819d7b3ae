/*
 * Registers the FBX import settings under the name "FBX" and adds no options beyond those of its
 * base class.
 */
using SpinFire.IO.Options;
using SpinFire.Graphics.Models.Options;



using SpinFire.Common.Interfaces;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class FBXOptionsModel : ExchangeImportOptionsModel
    {
        public FBXOptionsModel(FBXImportModel fbxImportModel, ISettingsWrapper settings) : base(fbxImportModel, "FBX", settings)
        { }
    }
}
