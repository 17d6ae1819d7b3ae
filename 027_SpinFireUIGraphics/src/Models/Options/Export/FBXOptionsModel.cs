/*
 * Holds the export options for FBX output: the base save-path and only-visible options plus a
 * binary flag. The constructor links this model to the FBX export model in both directions before
 * it builds the option models against that model.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Models.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class FBXOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Extension for saveFilePath control.
        /// </summary>
        public const string Extension = ".fbx";
        private readonly BoolOptionModel _binaryOptionModel ;

        /// <summary>
        /// Gets or sets state of Binary button.
        /// </summary>
        public bool Binary
        {
            get { return _binaryOptionModel.Value; }
            set { _binaryOptionModel.Value = value; }
        }

        /// <summary>
        /// The base list holds the save path, plus only-visible when OnlyVisibleEnabled is set. The
        /// binary option is added and the whole list is sorted.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options = base.GetOptions();
            options.Add(this._binaryOptionModel);
            return ImportExportOptionsModel.SortOptions(options);
        }

        public FBXOptionsModel(string filePath, FBXExportModel fbxExportModel)
            :base(fbxExportModel.Name, new ApplicationSettingsWrapper(ExportFBXSettings.Default))
        {
            this.ImportExportModel = fbxExportModel;
            this.ImportExportModel.OptionsModel = this;
            // These option models need ImportExportModel to be set already, which is why the two
            // link assignments come first.
            this._binaryOptionModel = new BoolOptionModel(this.ImportExportModel, "Binary");
            _onlyVisibleOptionModel = new BoolOptionModel(this.ImportExportModel, ExportOptionsModel.OnlyVisibleOptionName);
            // The starting save path is filePath passed through AppendFileExtension with .fbx.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.FBXFilter, 0, false,
                IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);
         }
    }
}
