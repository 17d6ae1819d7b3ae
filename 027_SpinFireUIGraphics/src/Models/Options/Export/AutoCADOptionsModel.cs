/*
 * Holds the export options for DXF output. The constructor wires the models the same way as the
 * other export models, and there are no format-specific options.
 */
using SpinFire.Common.Interfaces;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;
using System.Collections.Generic;
using SpinFire.Graphics.Models;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class AutoCADOptionsModel : ExportOptionsModel
    {
        public const string Extension = ".dxf";

        /// <summary>
        /// Builds its own list instead of calling the base, so the only-visible option is always
        /// listed, whatever OnlyVisibleEnabled says. The list is sorted before it is returned.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options = new List<OptionModel>()
            {
                this._saveFilePathOptionModel,
                this._onlyVisibleOptionModel
            };
            return ImportExportOptionsModel.SortOptions(options);
        }

        public AutoCADOptionsModel(string saveFilePath, AutoCADExportModel autoCADExportModel) : 
            base(autoCADExportModel.Name, new ApplicationSettingsWrapper(ExportAutoCADSettings.Default))
        {
            this.ImportExportModel = autoCADExportModel;
            this.ImportExportModel.OptionsModel = this;
            this._onlyVisibleOptionModel = new BoolOptionModel(this.ImportExportModel, ExportOptionsModel.OnlyVisibleOptionName);
            // The starting save path is the given path passed through AppendFileExtension with the
            // .dxf extension.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.AutoCADFilter, 0, false,
                IOUtilities.AppendFileExtension(saveFilePath, Extension), 0, 0, true);
        }
    }
}
