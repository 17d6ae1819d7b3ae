/*
 * Holds the IGES export settings: five independent on/off switches for analytic surfaces as NURBS,
 * faceted bodies as wireframe, hidden objects, solids as faces and tessellation, plus the
 * inherited only-visible switch and save path. The constructor links itself to the export model
 * and builds every option model against it. GetOptions returns the switches together with the base
 * options, sorted, and the typed properties read and write each switch's committed value. No
 * option here depends on another, so there is no UpdateDependencies override.
 */
using System.Collections.Generic;

using SpinFire.Common.Utilities;
using SpinFire.Common;
using SpinFire.Common.Properties;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;
using IGESExportModel = SpinFire.UI.Graphics.Models.Export.IGESExportModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{

    /// <summary>
    /// Class representing IGESOptionsModel.
    /// </summary>
    public class IGESOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// IGES_EXTENSION constant.
        /// </summary>
        public const string Extension = ".igs";

        /// <summary>
        /// These switches have no dependency lists, so toggling one never changes the enabled state
        /// of another.
        /// </summary>
        readonly BoolOptionModel _analyticsAsNURBSOptionModel;
        readonly BoolOptionModel _facetedAsWireframeOptionModel;
        readonly BoolOptionModel _hiddenObjectsOptionModel;
        readonly BoolOptionModel _solidsAsFacesOptionModel;
        readonly BoolOptionModel _tessellationOptionModel;

        /// <summary>
        /// AnalyticsAsNURBS property.
        /// </summary>
        public bool AnalyticsAsNURBS
        {
            get { return _analyticsAsNURBSOptionModel.Value; }
            set { _analyticsAsNURBSOptionModel.Value = value; }
        }

        /// <summary>
        /// FacetedAsWireframe property.
        /// </summary>
        public bool FacetedAsWireframe
        {
            get { return _facetedAsWireframeOptionModel.Value; }
            set { _facetedAsWireframeOptionModel.Value = value; }
        }

        /// <summary>
        /// HiddenObjects property.
        /// </summary>
        public bool HiddenObjects
        {
            get { return _hiddenObjectsOptionModel.Value; }
            set { _hiddenObjectsOptionModel.Value = value; }
        }

        /// <summary>
        /// SolidsAsFaces property.
        /// </summary>
        public bool SolidsAsFaces
        {
            get { return _solidsAsFacesOptionModel.Value; }
            set { _solidsAsFacesOptionModel.Value = value; }
        }

        /// <summary>
        /// Tessellation property.
        /// </summary>
        public bool Tessellation
        {
            get { return _tessellationOptionModel.Value; }
            set { _tessellationOptionModel.Value = value; }
        }

        /// <summary>
        /// Get all options.
        /// </summary>
        /// <returns>Options models.</returns>
        public override List<OptionModel> GetOptions()
        {
            // Appends only the five IGES switches; the only-visible and save-path models appear in
            // the result only if the base list already holds them.
            List<OptionModel> options = base.GetOptions();
            options.Add(_analyticsAsNURBSOptionModel);
            options.Add(_facetedAsWireframeOptionModel);
            options.Add(_hiddenObjectsOptionModel);
            options.Add(_solidsAsFacesOptionModel);
            options.Add(_tessellationOptionModel);

            return ImportExportOptionsModel.SortOptions(options);
        }

        /// <summary>
        /// IGESOptionsModel constructor.
        /// </summary>
        /// <param name="filePath">File path to export to.</param>
        /// <param name="igesExportModel">igs export model.</param>
        public IGESOptionsModel(string filePath, IGESExportModel igesExportModel)
            : base(igesExportModel.Name, new ApplicationSettingsWrapper(ExportIGESSettings.Default))
        {
            // Attach options model to the export model.
            ImportExportModel = igesExportModel;
            // This is set before the option models are built, because each one is constructed with
            // ImportExportModel.
            ImportExportModel.OptionsModel = this;

            // Create option models.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, OnlyVisibleOptionName, true);
            _analyticsAsNURBSOptionModel = new BoolOptionModel(ImportExportModel, "AnalyticsAsNURBS", true);
            _facetedAsWireframeOptionModel = new BoolOptionModel(ImportExportModel, "FacetedAsWireframe", true);
            _hiddenObjectsOptionModel = new BoolOptionModel(ImportExportModel, "HiddenObjects", true);
            _solidsAsFacesOptionModel = new BoolOptionModel(ImportExportModel, "SolidsAsFaces", true);
            _tessellationOptionModel = new BoolOptionModel(ImportExportModel, "Tessellation", true);
            // The default path is the given path with ".igs" appended through AppendFileExtension,
            // offered with the IGES file filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.IGESFilter,
                0, false, IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);
        }
    }
}
