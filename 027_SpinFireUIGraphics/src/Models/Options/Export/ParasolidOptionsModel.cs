/*
 * Holds the Parasolid export settings: hidden objects, solids as faces and tessellation, which are
 * persisted through ExportParasolidSettings. The constructor registers this model with the export
 * model, fills in the inherited only-visible and save-path options, and seeds the path with ".x_t"
 * appended. GetOptions appends the three flags to the base list and sorts the result.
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
using ParasolidExportModel = SpinFire.UI.Graphics.Models.Export.ParasolidExportModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class ParasolidOptionsModel : ExportOptionsModel	
    {
        #region Member variables

        private readonly BoolOptionModel _hiddenObjectsOptionModel;
        private readonly BoolOptionModel _solidsAsFacesOptionModel;
        private readonly BoolOptionModel _tessellationOptionModel;

        #endregion

        #region Properties

        #region Option model properties

        /// <summary>
        /// Like the other two properties, the setter writes only Value and leaves NewValue as it
        /// is.
        /// </summary>
        public bool HiddenObjects
        {
            get { return _hiddenObjectsOptionModel.Value; }
            set { _hiddenObjectsOptionModel.Value = value; }
        }

        public bool SolidsAsFaces
        {
            get { return _solidsAsFacesOptionModel.Value; }
            set { _solidsAsFacesOptionModel.Value = value; }
        }

        public bool Tessellation
        {
            get { return _tessellationOptionModel.Value; }
            set { _tessellationOptionModel.Value = value; }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The three Parasolid flags join the base options; the final order comes from SortOptions.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            var optionModels = base.GetOptions();
            optionModels.Add(_hiddenObjectsOptionModel);
            optionModels.Add(_solidsAsFacesOptionModel);
            optionModels.Add(_tessellationOptionModel);

            return ImportExportOptionsModel.SortOptions(optionModels);
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Hides the base Extension; the constructor appends it to the given file path.
        /// </summary>
        public new const string Extension = ".x_t";

        #endregion

        #region Constructors

        public ParasolidOptionsModel(string filePath, ParasolidExportModel parasolidExportModel)
            : base(parasolidExportModel.Name, new ApplicationSettingsWrapper(ExportParasolidSettings.Default))
        {
            // ImportExportModel is set before the options because each option is constructed with
            // it.
            ImportExportModel = parasolidExportModel;
            ImportExportModel.OptionsModel = this;

            // Every boolean option here is created with the same two trailing arguments, and the
            // save path uses ParasolidFilter.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, ExportOptionsModel.OnlyVisibleOptionName, true);
            _hiddenObjectsOptionModel = new BoolOptionModel(ImportExportModel, "HiddenObjects", true);
            _solidsAsFacesOptionModel = new BoolOptionModel(ImportExportModel, "SolidsAsFaces", true);
            _tessellationOptionModel = new BoolOptionModel(ImportExportModel, "Tessellation", true);

            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName,
                FileFiltersUtilities.ParasolidFilter, 0, false,
                IOUtilities.AppendFileExtension(filePath, Extension));
        }

        #endregion
    }
}
