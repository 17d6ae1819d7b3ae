/*
 * Reuses ExchangeImportOptionsModel's solid, surface and performance options unchanged. It only
 * fixes the name to "COLLADA" and requires a COLLADAImportModel.
 */
using SpinFire.Common.Interfaces;
using SpinFire.UI.Graphics.Models.Import;
using System.Reflection.Emit;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class COLLADAOptionsModel : ExchangeImportOptionsModel
    {
        public COLLADAOptionsModel(COLLADAImportModel colladaImportModel, ISettingsWrapper settings) : base(colladaImportModel, "COLLADA", settings)
        {
        }
    }
}
