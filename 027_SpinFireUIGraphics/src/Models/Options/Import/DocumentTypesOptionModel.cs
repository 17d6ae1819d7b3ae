/*
 * An enum option over DocumentTypes named "DocumentTypes", with group number and order 0. It takes
 * the wider IImportExportModel, so a caller holding only that interface needs no cast to
 * ExchangeImportModel.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Import;

namespace SpinFire.UI.Graphics.Models.Options.Import
{
    public class DocumentTypesOptionModel : SpinFire.Graphics.Models.Options.EnumOptionModel<DocumentTypes>
    {
        public DocumentTypesOptionModel(IImportExportModel importExportModel, string groupName = null, string presetGroupName = null)
            : base(importExportModel, "DocumentTypes", false, groupNumber: 0, orderNumberInsideGroup: 0, groupName: groupName, presetGroupName: presetGroupName)
        {
        }
    }
}
