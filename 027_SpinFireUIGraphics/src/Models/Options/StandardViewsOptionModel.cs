/*
 * Unstored option fixed to the name "StandardViews"; the constructor takes only the import export
 * model.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class StandardViewsOptionModel : OptionModel
    {
        public StandardViewsOptionModel(IImportExportModel importExportModel) :
            base(importExportModel, "StandardViews", isStored: false)
        {
        }
    }
}
