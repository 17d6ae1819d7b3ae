/*
 * Navisworks import settings with no options of their own: the constructor passes the import
 * model, the format name "Navisworks" and the settings to ExchangeImportOptionsModel.
 */
using SpinFire.Common.Interfaces;
using SpinFire.UI.Graphics.Models.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class NavisworksOptionsModel : ExchangeImportOptionsModel
    {
        #region Constructor


        public NavisworksOptionsModel(NavisworksImportModel navisworksImportModel, ISettingsWrapper settings)
            : base(navisworksImportModel, "Navisworks", settings)
        {
        }
        #endregion
    }
}
