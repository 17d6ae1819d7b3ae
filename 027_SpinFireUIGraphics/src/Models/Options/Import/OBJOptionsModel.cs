/*
 * OBJ import settings adding nothing to ExchangeImportOptionsModel; the constructor only forwards
 * the import model, the name "OBJ" and the settings wrapper.
 */
using SpinFire.Common.Interfaces;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class OBJOptionsModel : ExchangeImportOptionsModel
    {

        #region Constructor
        
        public OBJOptionsModel(OBJImportModel objImportModel, ISettingsWrapper settings)
            : base(objImportModel, "OBJ", settings)
        {
        }
        #endregion
    }
}
