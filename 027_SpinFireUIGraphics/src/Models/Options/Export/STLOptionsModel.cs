/*
 * Builds the option set for exporting to STL and keeps it in step with the export model. The
 * constructor links this object and its export model in both directions, creates every option
 * model against that export model, and records which options depend on which. GetOptions hands the
 * full list to whatever displays it. UpdateDependencies is then called with whichever option
 * changed, and it turns the chord ratio and chord height options on or off from the chord limit
 * type. Each public property reads and writes the matching option model's Value.
 */
using System.Collections.Generic;
using System.Windows;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.IO.Options;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;
using STLExportModel = SpinFire.UI.Graphics.Models.Export.STLExportModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Model for STL export options.
    /// </summary>
    public class STLOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Appended to the caller's path in the constructor to form the default save path.
        /// </summary>
        public const string Extension = ".stl";

        private readonly BoolOptionModel _accurateTessellationOptionModel;

        /// <summary>
        /// Gets or sets whether or not to use accurate tessellation.
        /// </summary>
        public bool AccurateTessellation
        {
            // Like every wrapper property here, this goes through the option model's Value, while
            // UpdateDependencies reads NewValue instead, so code that changes an option through
            // these properties is not what the enable rules look at.
            get { return _accurateTessellationOptionModel.Value; }
            set { _accurateTessellationOptionModel.Value = value; }
        }

        private readonly BoolOptionModel _binaryOptionModel;

        /// <summary>
        /// Gets or sets whether or not to export in binary format.
        /// </summary>
        public bool Binary
        {
            get { return _binaryOptionModel.Value; }
            set { _binaryOptionModel.Value = value; }
        }

        private readonly BoolOptionModel _currentTessellationRetentionOptionModel;
        private readonly DoubleOptionModel _tessellationAngleToleranceOptionModel;

        /// <summary>
        /// Gets or sets the tessellation angle tolerance (in degrees).
        /// </summary>
        public double TessellationAngleTolerance
        {
            get { return _tessellationAngleToleranceOptionModel.Value; }
            set { _tessellationAngleToleranceOptionModel.Value = value; }
        }

        private readonly TessellationChordLimitTypeOptionModel _tessellationChordLimitTypeOptionModel;

        /// <summary>
        /// Gets or sets the type of limit for the chord length of a tessellated segment.
        /// </summary>
        public TessellationChordLimit TessellationChordLimitType
        {
            get { return _tessellationChordLimitTypeOptionModel.Value; }
            set { _tessellationChordLimitTypeOptionModel.Value = value; }
        }

        private readonly DoubleOptionModel _tessellationChordHeightRatioOptionModel;

        /// <summary>
        /// Gets or sets the limit that restricts the relationship between the chord
        /// length of a tessellated segment and the height of the secant.
        /// </summary>
        public double TessellationChordHeightRatio
        {
            get { return _tessellationChordHeightRatioOptionModel.Value; }
            set { _tessellationChordHeightRatioOptionModel.Value = value; }
        }

        private readonly DoubleOptionModel _tessellationChordHeightLimitOptionModel;

        /// <summary>
        /// Gets or sets the limit that restricts the height of the secant.
        /// </summary>
        public double TessellationChordHeightLimit
        {
            get { return _tessellationChordHeightLimitOptionModel.Value; }
            set { _tessellationChordHeightLimitOptionModel.Value = value; }
        }

        private readonly TessellationLevelOptionModel _tessellationLevelOptionModel;

        /// <summary>
        /// Gets or sets the tessellation level.
        /// </summary>
        public TessellationLevel TessellationLevel
        {
            get { return _tessellationLevelOptionModel.Value; }
            set { _tessellationLevelOptionModel.Value = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to retain the current tessellation.
        /// </summary>
        public bool CurrentTessellationRetention
        {
            get { return _currentTessellationRetentionOptionModel.Value; }
            set { _currentTessellationRetentionOptionModel.Value = value; }
        }

        /// <summary>
        /// Returns the base class's options plus the eight STL-specific option models, so the
        /// caller gets the shared options and the tessellation options in one list.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options = base.GetOptions();
            options.Add(this._accurateTessellationOptionModel);
            options.Add(_binaryOptionModel);
            options.Add(_currentTessellationRetentionOptionModel);
            options.Add(this._tessellationAngleToleranceOptionModel);
            options.Add(_tessellationChordLimitTypeOptionModel);
            options.Add(_tessellationChordHeightRatioOptionModel);
            options.Add(_tessellationChordHeightLimitOptionModel);
            options.Add(_tessellationLevelOptionModel);
            // The caller receives the order produced by SortOptions, not the order in which the
            // options were added above.
            return SortOptions(options);
        }

        /// <summary>
        /// Updates all dependent values based on the specified option model that was changed.
        /// </summary>
        /// <param name="changedOptionModel">The changed option model.</param>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            // The base class handles its own options first; the checks below only respond to the
            // tessellation level and the chord limit type.
            base.UpdateDependencies(changedOptionModel);

            // Update dependent properties
            if (changedOptionModel == _tessellationLevelOptionModel)
            {
                // A change of tessellation level re-applies the chord rule: with the limit type at
                // Ratio only the ratio field is enabled, at Height only the height field is, and
                // at any other value both are disabled.
                _tessellationChordHeightRatioOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Ratio;
                _tessellationChordHeightLimitOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Height;
            }

            if (changedOptionModel == _tessellationChordLimitTypeOptionModel)
            {
                // Same rule as for the tessellation level, now triggered by the limit type itself;
                // e.g. switching the type from Ratio to Height disables the ratio field and
                // enables the height field.
                _tessellationChordHeightRatioOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Ratio;
                _tessellationChordHeightLimitOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Height;
            }
        }

        /// <summary>
        /// The base receives the export model's name and this format's stored settings wrapped in
        /// an ApplicationSettingsWrapper.
        /// </summary>
        public STLOptionsModel(string filePath, STLExportModel stlExportModel)
            : base(stlExportModel.Name, new ApplicationSettingsWrapper(ExportSTLSettings.Default))
        {
            // ImportExportModel must be assigned before any option model is created, because each
            // one is constructed with it; the back-reference lets the export model reach these
            // options.
            ImportExportModel = stlExportModel;
            ImportExportModel.OptionsModel = this;

            // _onlyVisibleOptionModel and _saveFilePathOptionModel are not declared in this class;
            // the constructor fills them in for the inherited logic.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, OnlyVisibleOptionName, true);
            _binaryOptionModel = new BoolOptionModel(ImportExportModel, "Binary", true);
            // The trailing integer pairs on the tessellation options follow the same pattern as
            // the second argument pair of the level and chord limit type models.
            _currentTessellationRetentionOptionModel = new BoolOptionModel(ImportExportModel, "CurrentTessellationRetention", true, null, 2, 1);
            _accurateTessellationOptionModel = new BoolOptionModel(ImportExportModel, "AccurateTessellation", true, null, 2, 5);
            _tessellationAngleToleranceOptionModel = new DoubleOptionModel(ImportExportModel, "TessellationAngleTolerance", true, "F2", 10.0, 40.0, 0.1d, true, false, true, TextAlignment.Right, true, null, 2, 6);
            // The chord limit type and level models receive the typed STL export model directly
            // rather than ImportExportModel.
            _tessellationChordLimitTypeOptionModel = new TessellationChordLimitTypeOptionModel(stlExportModel, 2, 7);
            _tessellationChordHeightRatioOptionModel = new DoubleOptionModel(ImportExportModel, "TessellationChordHeightRatio", true, "F2", 50.0, 10000.0, 0.01d, true, false, true, TextAlignment.Right, true, null, 2, 8);
            _tessellationChordHeightLimitOptionModel = new DoubleOptionModel(ImportExportModel, "TessellationChordHeightLimit", true, "F2", 1.0, 1000.0, 0.1d, true, false, true, TextAlignment.Right, true, null, 2, 9);
            _tessellationLevelOptionModel = new TessellationLevelOptionModel(stlExportModel, 2, 0);

            // The default file path is the caller's path passed through
            // IOUtilities.AppendFileExtension with ".stl", filtered by the STL file filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.STLFilter, 0, false, IOUtilities.AppendFileExtension(filePath, Extension), 0, 0, true);

            // Lists the options tied to the tessellation level; UpdateDependencies itself only
            // recomputes the two chord fields when the level changes.
            _tessellationLevelOptionModel.Dependencies = new List<OptionModel>
            {
                this._accurateTessellationOptionModel,
                this._tessellationAngleToleranceOptionModel,
                _tessellationChordLimitTypeOptionModel,
                _tessellationChordHeightRatioOptionModel,
                _tessellationChordHeightLimitOptionModel
            };

            _tessellationChordLimitTypeOptionModel.Dependencies = new List<OptionModel>
            {
                _tessellationChordHeightRatioOptionModel,
                _tessellationChordHeightLimitOptionModel
            };

            // Sets the starting enabled state after every model exists, using the same
            // Ratio/Height rule as UpdateDependencies, so the chord fields match the loaded limit
            // type before any change is made.
            _tessellationChordHeightRatioOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Ratio;
            _tessellationChordHeightLimitOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Height;
        }
    }
}
