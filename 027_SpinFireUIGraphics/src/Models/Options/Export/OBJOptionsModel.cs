/*
 * Sets up OBJ export with only the options inherited from ExportOptionsModel: the only-visible
 * flag and the save path, persisted through ExportOBJSettings. The constructor registers this
 * model with the export model and seeds the path with ".obj" appended.
 */
using SpinFire.Common;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;
using System.Collections.Generic;
using OBJExportModel = SpinFire.UI.Graphics.Models.Export.OBJExportModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class OBJOptionsModel : ExportOptionsModel	
    {
        #region Member variables

        #endregion

        #region Methods

        /// <summary>
        /// Adds no options of its own and only sorts the base list.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            return ImportExportOptionsModel.SortOptions(base.GetOptions());
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Hides the base Extension; the constructor appends it to the given file path.
        /// </summary>
        public new const string Extension = ".obj";

        #endregion

        #region Constructors

        public OBJOptionsModel(string filePath, OBJExportModel objExportModel)
            : base(objExportModel.Name, new ApplicationSettingsWrapper(ExportOBJSettings.Default))
        {
            ImportExportModel = objExportModel;
            ImportExportModel.OptionsModel = this;

            // Both inherited fields are filled in here, with the OBJ file filter for the save
            // path.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, ExportOptionsModel.OnlyVisibleOptionName, true);
         
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName,
                FileFiltersUtilities.OBJFilter, 0, false,
                IOUtilities.AppendFileExtension(filePath, Extension));
        }

        #endregion
    }
}
