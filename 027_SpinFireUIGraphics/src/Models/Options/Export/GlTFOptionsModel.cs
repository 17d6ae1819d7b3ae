using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using SpinFire.UI.Graphics.Models.Export;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Common;
using SpinFire.Common.Properties;
using GlTFExportModel = SpinFire.UI.Graphics.Models.Export.GlTFExportModel;


namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Class representing GlTFOptionsModel.
    /// </summary>
    public class GlTFOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// GLTF_EXTENSION constant.
        /// </summary>
        public const string Extension = ".gltf";

        /// <summary>
        /// GlTFOptionsModel constructor.
        /// </summary>
        /// <param name="filePath">File path to export to.</param>
        /// <param name="glTFExportModel">glTF export model.</param>
        public GlTFOptionsModel(string filePath, GlTFExportModel glTFExportModel) 
            : base(glTFExportModel.Name, new ApplicationSettingsWrapper(ExportGlTFSettings.Default))
        {

            // Attach options model to the export model.
            ImportExportModel = glTFExportModel;
            // The export model keeps a back reference to this options model, so the link has to be
            // set before any option model is built from ImportExportModel.
            ImportExportModel.OptionsModel = this;

            // The option models are assigned to base class fields, which lets the shared
            // GetOptions and settings code pick them up without an override here.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, OnlyVisibleOptionName, true);
            // AppendFileExtension makes sure the default path ends in .gltf before it is shown in
            // the save dialog.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.GlTFFilter,
                0, false, IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);

        }
    }
}
