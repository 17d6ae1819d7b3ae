/*
 * Exchange import options for ThreeDS with nothing beyond the base class; the constructor only
 * passes the model, the ThreeDS name and the settings.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class ThreeDSOptionsModel : ExchangeImportOptionsModel
    {
        public ThreeDSOptionsModel(ThreeDSImportModel threeDSImportModel, ISettingsWrapper settings) : 
            base(threeDSImportModel, "ThreeDS", settings)
        {
        }
    }
}
