/*
 * Holds the export options for SAT output: the save-path and only-visible options from the base
 * class, plus a millimeter-units flag. The constructor links this model and the export model to
 * each other and builds each option model against that export model. GetOptions then adds the
 * units flag to the base list and returns it sorted.
 */
using System.Collections.Generic;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class ACISOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Appended to the incoming file path to form the starting save path.
        /// </summary>
        public const string Extension = ".sat";
        readonly BoolOptionModel _millimeterUnitsOptionModel;
        /* *
        * Gets or sets if output in SAT file has Millimeter Units.
        * */
        public bool MillimeterUnits
        {
            get { return this._millimeterUnitsOptionModel.Value; }
            set { this._millimeterUnitsOptionModel.Value = value; }
        }


        /// <summary>
        /// Starts from the base list, so the only-visible option is listed only when
        /// OnlyVisibleEnabled is set.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options = base.GetOptions();
            options.Add(this._millimeterUnitsOptionModel);
            return ImportExportOptionsModel.SortOptions(options);
        }

        public ACISOptionsModel(string filePath, ACISExportModel acisExportModel) : 
            base(acisExportModel.Name, new ApplicationSettingsWrapper(ExportACISSettings.Default))
        {
            // Assigned before any option model is created, because each option model is
            // constructed against ImportExportModel.
            this.ImportExportModel = acisExportModel;
            this.ImportExportModel.OptionsModel = this;
            this._onlyVisibleOptionModel = new BoolOptionModel(this.ImportExportModel, ExportOptionsModel.OnlyVisibleOptionName);
            this._millimeterUnitsOptionModel = new BoolOptionModel(
                this.ImportExportModel,
                "MillimeterUnits");
            
           // The starting save path is filePath passed through AppendFileExtension with the .sat
           // extension.
           this._saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.ACISFilter, 0, false,
               IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);
        }
    }
}
