/*
 * Unstored option under the fixed name "ShortcutToolBar", so callers supply only the import export
 * model.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.Models.Options
{
    public class ShortcutToolBarOptionModel : OptionModel
    {
        public ShortcutToolBarOptionModel(IImportExportModel importExportModel) :
            base(importExportModel, "ShortcutToolBar", isStored: false)
        {
        }
    }
}
