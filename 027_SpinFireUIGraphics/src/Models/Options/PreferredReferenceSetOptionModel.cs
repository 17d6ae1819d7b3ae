using SpinFire.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.Models.Options
{
    /// <summary>
    /// The preferred reference sets, kept as one string separated by ';'.
    /// PreferredReferenceSetOptionViewModel edits it.
    /// </summary>
    public class PreferredReferenceSetOptionModel : StringOptionModel
    {
        public PreferredReferenceSetOptionModel(IImportExportModel importExportModel, string optionName, int groupIndex = 0)
            : base(importExportModel, optionName, orderNumberInsideGroup: groupIndex)
        {
        }
    }
}
