using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// Folder path option; several folders are kept in one string separated by ';' unless the
    /// option is single-valued. FolderPathOptionViewModel edits it.
    /// </summary>
    public class FolderPathOptionModel : PathOptionModel
    {
        public FolderPathOptionModel(
            IImportExportModel importExportModel,
            string optionName,
            bool multiselect,
            string groupName = null,
            int orderNumberInsideGroup = 0,
            bool isStored = true,
            bool isSingleValue = false) :
                base(importExportModel, optionName, multiselect, isStored, null, 0, orderNumberInsideGroup, groupName, isSingleValue)
        {
        }
    }
}
