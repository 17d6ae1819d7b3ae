/*
 * Holds the settings for a STEP export as option models over the export model and exposes eight of
 * them as typed properties; STEPFormatOptionModel supplies the choice among three STEP application
 * protocols. GetOptions appends the eight to the base list and sorts it, and UpdateDependencies
 * enables the PMI and PMI-as-tessellated options only while the format is AP242. The constructor
 * links the export model and this object both ways, creates the options, records that the format
 * drives both PMI options and applies the same rule for the stored format.
 */
using System.Collections.Generic;

using SpinFire.Common.Attributes;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;


namespace SpinFire.UI.Graphics.Models.Options.Export
{
    public class STEPOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Hides the base Extension; the constructor appends .stp to the given path for the default
        /// save file name.
        /// </summary>
        public new const string Extension = ".stp";

        private readonly BoolOptionModel _analyticsAsNURBSOptionModel;
        private readonly BoolOptionModel _attributesOptionModel;
        private readonly BoolOptionModel _curvesOptionModel;
        private readonly BoolOptionModel _facetedAsWireframeOptionModel;
        private readonly STEPFormatOptionModel _formatOptionModel;
        private readonly BoolOptionModel _nameShorteningOptionModel;
        private readonly BoolOptionModel _PMIOptionModel;
        private readonly BoolOptionModel _PMIAsTessellatedOptionModel;

        public bool AnalyticsAsNURBS
        {
            get => _analyticsAsNURBSOptionModel.Value;
            set => _analyticsAsNURBSOptionModel.Value = value;
        }
        public bool Attributes
        {
            get => _attributesOptionModel.Value;
            set => _attributesOptionModel.Value = value;
        }
        public bool Curves
        {
            get => _curvesOptionModel.Value;
            set => _curvesOptionModel.Value = value;
        }
        public bool FacetedAsWireframe
        {
            get => _facetedAsWireframeOptionModel.Value;
            set => _facetedAsWireframeOptionModel.Value = value;
        }
        public STEPFormatOptionModel.Format Format
        {
            get => _formatOptionModel.Value;
            set => _formatOptionModel.Value = value;
        }
        public bool NameShortening
        {
            get => _nameShorteningOptionModel.Value;
            set => _nameShorteningOptionModel.Value = value;
        }
        public bool PMI
        {
            get => _PMIOptionModel.Value;
            set => _PMIOptionModel.Value = value;
        }
        public bool PMIAsTessellated
        {
            get => _PMIAsTessellatedOptionModel.Value;
            set => _PMIAsTessellatedOptionModel.Value = value;
        }

        /// <summary>
        /// Returns the base options plus these eight, in the order SortOptions produces.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            var options = base.GetOptions();

            options.Add(_analyticsAsNURBSOptionModel);
            options.Add(_attributesOptionModel);
            options.Add(_curvesOptionModel);
            options.Add(_facetedAsWireframeOptionModel);
            options.Add(_formatOptionModel);
            options.Add(_nameShorteningOptionModel);
            options.Add(_PMIOptionModel);
            options.Add(_PMIAsTessellatedOptionModel);

            return SortOptions(options);
        }

        /// <summary>
        /// Runs the base first; only a change of format affects enabled states here.
        /// </summary>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            base.UpdateDependencies(changedOptionModel);
            
            if (changedOptionModel == _formatOptionModel)
            {
                // PMI is enabled for AP242 only, so AP203 and AP214 disable it; the tessellated
                // variant then copies PMI's enabled state, which is why it must follow.
                _PMIOptionModel.IsEnabled = _formatOptionModel.NewValue == STEPFormatOptionModel.Format.AP242;
                _PMIAsTessellatedOptionModel.IsEnabled = _PMIOptionModel.IsEnabled;
            }
        }

        /// <summary>
        /// filePath seeds the default save path; the export model's Name and a wrapper over
        /// ExportSTEPSettings.Default go to the base class.
        /// </summary>
        public STEPOptionsModel(string filePath, STEPExportModel stepExportModel)
            : base(stepExportModel.Name, new ApplicationSettingsWrapper(ExportSTEPSettings.Default))
        {
            // Assigned first because every option below is created over ImportExportModel; the
            // export model gets this object back as its OptionsModel.
            ImportExportModel = stepExportModel;
            ImportExportModel.OptionsModel = this;

            _onlyVisibleOptionModel = new BoolOptionModel(this.ImportExportModel, OnlyVisibleOptionName, true);
            _analyticsAsNURBSOptionModel = new BoolOptionModel(this.ImportExportModel, "AnalyticsAsNURBS", true);
            _attributesOptionModel = new BoolOptionModel(this.ImportExportModel, "Attributes", true);
            _curvesOptionModel = new BoolOptionModel(this.ImportExportModel, "Curves", true);
            _facetedAsWireframeOptionModel = new BoolOptionModel(this.ImportExportModel, "FacetedAsWireframe", true);
            _formatOptionModel = new STEPFormatOptionModel(stepExportModel);
            _nameShorteningOptionModel = new BoolOptionModel(this.ImportExportModel, "NameShortening", true);
            _PMIOptionModel = new BoolOptionModel(this.ImportExportModel, "PMI", true);
            _PMIAsTessellatedOptionModel = new BoolOptionModel(this.ImportExportModel, "PMIAsTessellated", true);
            // The default save path is filePath with .stp appended, offered with the STEP file
            // filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(this.ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.STEPFilter, 0, false, IOUtilities.AppendFileExtension(filePath, STEPOptionsModel.Extension), 0, 0, true);

            // Both PMI options depend on the format, matching the branch in UpdateDependencies.
            _formatOptionModel.Dependencies = new List<OptionModel>() { _PMIOptionModel, _PMIAsTessellatedOptionModel };

            // Starting states come from the stored format; for example, a stored AP214 leaves both
            // PMI options disabled.
            _PMIOptionModel.IsEnabled = _formatOptionModel.NewValue == STEPFormatOptionModel.Format.AP242;
            _PMIAsTessellatedOptionModel.IsEnabled = _PMIOptionModel.IsEnabled;
        }
    }

    /// <summary>
    /// Enum option for the STEP format, created with the setting name Format.
    /// </summary>
    public class STEPFormatOptionModel : EnumOptionModel<STEPFormatOptionModel.Format>
    {
        public enum Format
        {
            /// <summary>
            /// FieldDisplayName supplies the label shown for each value, such as AP 242 with a
            /// space; the trailing numbers give each member's implicit value.
            /// </summary>
            [FieldDisplayName("AP 203")]
            AP203, // 0
            [FieldDisplayName("AP 214")]
            AP214, // 1
            [FieldDisplayName("AP 242")]
            AP242  // 2
        }

        /// <summary>
        /// Passes sortDictionaryByValue: false, as the PDF 3D rendering option does, and no stored
        /// flag or default value.
        /// </summary>
        public STEPFormatOptionModel(SpinFire.Graphics.Models.Export.STEPExportModel stepExportModel)
            : base(stepExportModel, "Format", sortDictionaryByValue: false)
        {
        }
    }
}
