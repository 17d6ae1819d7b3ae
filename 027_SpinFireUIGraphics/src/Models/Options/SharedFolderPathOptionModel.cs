using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// The shared-settings folder; its own type gives it SharedFolderPathOptionViewModel as editor.
    /// </summary>
    public class SharedFolderPathOptionModel : FolderPathOptionModel
    {
        public SharedFolderPathOptionModel(IImportExportModel importExportModel, string optionName, bool multiselect)
            : base(importExportModel, optionName, multiselect)
        {
        }
    }
}
