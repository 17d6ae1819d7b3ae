using System.Collections.Generic;
using System.Windows;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Export;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Export;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Models.Export;
using ThreeMFExportModel = SpinFire.UI.Graphics.Models.Export.ThreeMFExportModel;

namespace SpinFire.UI.Graphics.Models.Options.Export
{
    /// <summary>
    /// Model for 3MF export options.
    /// </summary>
    public class ThreeMFOptionsModel : ExportOptionsModel
    {
        /// <summary>
        /// Appended to the caller's path to form the default save path.
        /// </summary>
        public const string Extension = ".3mf";

        private readonly StringOptionModel _copyrightOptionModel;

        /// <summary>
        /// Gets or set the copyright string to include in the 3mf file.
        /// </summary>
        public string Copyright
        {
            get { return _copyrightOptionModel.Value; }
            set { _copyrightOptionModel.Value = value; }
        }

        private readonly StringOptionModel _descriptionOptionModel;

        /// <summary>
        /// Gets or set the description to include in the 3mf file.
        /// </summary>
        public string Description
        {
            get { return _descriptionOptionModel.Value; }
            set { _descriptionOptionModel.Value = value; }
        }

        private readonly StringOptionModel _licenseTermsOptionModel;

        /// <summary>
        /// Gets or set the license terms to include in the 3mf file.
        /// </summary>
        public string LicenseTerms
        {
            get { return _licenseTermsOptionModel.Value; }
            set { _licenseTermsOptionModel.Value = value; }
        }

        /// <summary>
        /// Only enabled while accurate tessellation is on and the current level is not retained; it
        /// in turn gates the maximum stitch length.
        /// </summary>
        private readonly BoolOptionModel _tessellationGridAlignedOptionModel;

        /// <summary>
        /// Gets or sets whether or not the Optimized Triangulated Grid Aligned algorithm is used to tessellate
        /// instead of traditional Grid style tessellation.
        /// </summary>
        public bool TessellationGridAligned
        {
            get { return _tessellationGridAlignedOptionModel.Value; }
            set { _tessellationGridAlignedOptionModel.Value = value; }
        }

        /// <summary>
        /// Enabled only when the grid-aligned flag is on, and never while the current tessellation
        /// level is retained.
        /// </summary>
        private readonly DoubleOptionModel _tessellationMaximumStitchLengthOptionModel;

        /// <summary>
        /// Gets or sets the maximum allowable length of a tessellation stitch between parametric surfaces.
        /// </summary>
        public double TessellationMaximumStitchLength
        {
            get { return _tessellationMaximumStitchLengthOptionModel.Value; }
            set { _tessellationMaximumStitchLengthOptionModel.Value = value; }
        }

        private readonly TessellationLevelOptionModel _tessellationLevelOptionModel;

        /// <summary>
        /// Gets or sets the tessellation level.
        /// </summary>
        public TessellationLevel TessellationLevel
        {
            get { return _tessellationLevelOptionModel.Value; }
            set
            {
                _tessellationLevelOptionModel.Value = value;
            }
        }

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

        private readonly BoolOptionModel _accurateTessellationOptionModel;

        /// <summary>
        /// Gets or sets whether or not to use accurate tessellation.
        /// </summary>
        public bool AccurateTessellation
        {
            get { return _accurateTessellationOptionModel.Value; }
            set { _accurateTessellationOptionModel.Value = value; }
        }

        /// <summary>
        /// Enabled only alongside accurate tessellation, and cleared when accurate tessellation is
        /// turned off.
        /// </summary>
        private readonly BoolOptionModel _tessellationUseCurvatureOptionModel;

        /// <summary>
        /// Gets or sets whether or not to use tessellation curvature.
        /// </summary>
        public bool TessellationUseCurvature
        {
            get { return _tessellationUseCurvatureOptionModel.Value; }
            set { _tessellationUseCurvatureOptionModel.Value = value; }
        }

        /// <summary>
        /// The master switch: while it is true, every tessellation option in this class is
        /// disabled.
        /// </summary>
        private readonly BoolOptionModel _retainCurrentTessellationLevelOptionModel;

        /// <summary>
        /// Gets or sets whether or not to retain the current tessellation level.
        /// </summary>
        public bool RetainCurrentTessellationLevel
        {
            get { return _retainCurrentTessellationLevelOptionModel.Value; }
            set { _retainCurrentTessellationLevelOptionModel.Value = value; }
        }

        /// <summary>
        /// Returns the base options followed by the plain metadata options and then the
        /// tessellation options, twelve in all added here.
        /// </summary>
        public override List<OptionModel> GetOptions()
        {
            List<OptionModel> options = base.GetOptions();

            // Add options
            options.Add(_copyrightOptionModel);
            // The comments above split the list into plain and advanced options, but the final
            // order comes from SortOptions.
            options.Add(_descriptionOptionModel);
            options.Add(_licenseTermsOptionModel);
            options.Add(_retainCurrentTessellationLevelOptionModel);

            // Add advanced options
            options.Add(this._accurateTessellationOptionModel);
            options.Add(this._tessellationUseCurvatureOptionModel);
            options.Add(this._tessellationGridAlignedOptionModel);
            options.Add(_tessellationMaximumStitchLengthOptionModel);
            options.Add(_tessellationLevelOptionModel);
            options.Add(this._tessellationAngleToleranceOptionModel);
            options.Add(_tessellationChordLimitTypeOptionModel);
            options.Add(_tessellationChordHeightRatioOptionModel);
            options.Add(_tessellationChordHeightLimitOptionModel);

            // The caller sees the order produced by SortOptions.
            return SortOptions(options);
        }

        /// <summary>
        /// Updates all dependent values based on the specified option model that was changed.
        /// </summary>
        /// <param name="changedOptionModel">The changed option model.</param>
        public override void UpdateDependencies(OptionModel changedOptionModel)
        {
            // The base class handles its own options first; each check below reacts to one
            // specific option and can set the NewValue of others.
            base.UpdateDependencies(changedOptionModel);

            // Update dependent properties
            if (changedOptionModel == _retainCurrentTessellationLevelOptionModel)
            {
                // Grid-aligned needs both conditions: e.g. retain off and accurate on gives
                // enabled, while retain on disables it whatever accurate is.
                this._tessellationGridAlignedOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue && this._accurateTessellationOptionModel.NewValue;
                // Stitch length depends on grid-aligned's pending value, not on whether
                // grid-aligned is currently enabled.
                _tessellationMaximumStitchLengthOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue && this._tessellationGridAlignedOptionModel.NewValue;
                // Level, angle tolerance, chord limit type and accurate tessellation depend only
                // on the retain flag.
                _tessellationLevelOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue;
                this._tessellationAngleToleranceOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue;
                _tessellationChordLimitTypeOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue;
                // The chord ratio and height fields combine the retain flag with the Ratio/Height
                // choice, so at most one of them is enabled and neither is while retaining.
                _tessellationChordHeightRatioOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue && _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Ratio;
                _tessellationChordHeightLimitOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue && _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Height;
                this._accurateTessellationOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue;
                // Curvature requires accurate tessellation as well as retain being off.
                this._tessellationUseCurvatureOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.NewValue && this._accurateTessellationOptionModel.NewValue;
            }

            // This branch reads only the chord limit type, applying the same Ratio/Height rule as
            // in the STL options.
            if (changedOptionModel == _tessellationChordLimitTypeOptionModel)
            {
                _tessellationChordHeightRatioOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Ratio;
                _tessellationChordHeightLimitOptionModel.IsEnabled = _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Height;
            }

            // Turning accurate tessellation on or off enables or disables its two dependents
            // directly; stitch length follows the grid-aligned flag.
            if (changedOptionModel == this._accurateTessellationOptionModel)
            {
                this._tessellationUseCurvatureOptionModel.IsEnabled = this._accurateTessellationOptionModel.NewValue;
                this._tessellationGridAlignedOptionModel.IsEnabled = this._accurateTessellationOptionModel.NewValue;
                _tessellationMaximumStitchLengthOptionModel.IsEnabled = this._tessellationGridAlignedOptionModel.NewValue;

                // Turning accurate tessellation off also clears the two dependent flags, so they
                // cannot stay set while their controls are disabled.
                if (!this._accurateTessellationOptionModel.NewValue)
                {
                    if (this._tessellationGridAlignedOptionModel.NewValue)
                    {
                        // The value is assigned only when it is true; a flag that is already false
                        // is left untouched.
                        this._tessellationGridAlignedOptionModel.NewValue = false;
                    }

                    if (this._tessellationUseCurvatureOptionModel.NewValue)
                    {
                        this._tessellationUseCurvatureOptionModel.NewValue = false;
                    }
                }
            }

            // Grid-aligned changes alone decide the stitch length field here; e.g. unticking
            // grid-aligned disables stitch length.
            if (changedOptionModel == this._tessellationGridAlignedOptionModel)
            {
                _tessellationMaximumStitchLengthOptionModel.IsEnabled = this._tessellationGridAlignedOptionModel.NewValue;
            }
        }

        /// <summary>
        /// The base gets the export model's name and the 3MF settings wrapped in an
        /// ApplicationSettingsWrapper.
        /// </summary>
        public ThreeMFOptionsModel(string saveFilePath, ThreeMFExportModel threeMFExportModel)
            : base(threeMFExportModel.Name, new ApplicationSettingsWrapper(Export3MFSettings.Default))
        {
            // This must come before the option models are built, since each is created against
            // ImportExportModel; the back-reference lets the export model reach these options.
            ImportExportModel = threeMFExportModel;
            ImportExportModel.OptionsModel = this;

            // _onlyVisibleOptionModel and _saveFilePathOptionModel are fields not declared in this
            // class, filled in here.
            _onlyVisibleOptionModel = new BoolOptionModel(ImportExportModel, OnlyVisibleOptionName, true);

            // Each string option is keyed by the same name as its public property.
            _copyrightOptionModel = new StringOptionModel(ImportExportModel, "Copyright", true);
            _descriptionOptionModel = new StringOptionModel(ImportExportModel, "Description", true);
            _licenseTermsOptionModel = new StringOptionModel(ImportExportModel, "LicenseTerms", true);
            // Created before the tessellation options, but its dependency list and the starting
            // enabled states are only set after all of them exist.
            _retainCurrentTessellationLevelOptionModel = new BoolOptionModel(ImportExportModel, "RetainCurrentTessellationLevel", true);

            // The default file path is the caller's path passed through
            // IOUtilities.AppendFileExtension with ".3mf", filtered by the 3MF file filter.
            _saveFilePathOptionModel = new SaveFilePathOptionModel(ImportExportModel, SaveFilePathOptionName, FileFiltersUtilities.ThreeMFFilter, 0, false, IOUtilities.AppendFileExtension(saveFilePath, Extension), 0, 0, true);

            // The last integer of each tessellation option runs from 1 to 9 in creation order,
            // after the shared leading 2.
            this._accurateTessellationOptionModel = new BoolOptionModel(ImportExportModel, "AccurateTessellation", true, null, 2, 1);
            this._tessellationUseCurvatureOptionModel = new BoolOptionModel(ImportExportModel, "TessellationUseCurvature", true, null, 2, 2);
            // The level and chord limit type models take ImportExportModel cast to
            // ExchangeExportModel; if the export model were not of that type, the cast would throw
            // InvalidCastException here.
            _tessellationLevelOptionModel = new TessellationLevelOptionModel((ExchangeExportModel)ImportExportModel, 2, 3);
            _tessellationChordLimitTypeOptionModel = new TessellationChordLimitTypeOptionModel((ExchangeExportModel)ImportExportModel, 2, 4);
            this._tessellationAngleToleranceOptionModel = new DoubleOptionModel(ImportExportModel, "TessellationAngleTolerance", true, "F2", 10, 40, 0.1, true, false, true, TextAlignment.Right, true, null, 2, 5);
            _tessellationChordHeightLimitOptionModel = new DoubleOptionModel(ImportExportModel, "TessellationChordHeightLimit", true, "F2", 1.0, 1000.0, 0.1d, true, false, true, TextAlignment.Right, true, null, 2, 6);
            _tessellationChordHeightRatioOptionModel = new DoubleOptionModel(ImportExportModel, "TessellationChordHeightRatio", true, "F2", 50.0, 10000.0, 0.01d, true, false, true, TextAlignment.Right, true, null, 2, 7);
            this._tessellationGridAlignedOptionModel = new BoolOptionModel(ImportExportModel, "TessellationGridAligned", true, null, 2, 8);
            _tessellationMaximumStitchLengthOptionModel = new DoubleOptionModel(ImportExportModel, "TessellationMaximumStitchLength", true, "F2", 1.0, 1000.0, 0.1, true, false, true, TextAlignment.Right, true, null, 2, 9);

            // Names all nine tessellation options that the retain branch of UpdateDependencies
            // enables or disables.
            _retainCurrentTessellationLevelOptionModel.Dependencies = new List<OptionModel>
            {
                // Enable / disable based on value of RetainCurrentTessellationLevel option
                this._tessellationGridAlignedOptionModel,
                _tessellationMaximumStitchLengthOptionModel,
                _tessellationLevelOptionModel,
                this._tessellationAngleToleranceOptionModel,
                _tessellationChordHeightLimitOptionModel,
                _tessellationChordHeightRatioOptionModel,
                _tessellationChordLimitTypeOptionModel,
                this._accurateTessellationOptionModel,
                this._tessellationUseCurvatureOptionModel,
            };

            // The two chord value fields whose state follows the chord limit type.
            _tessellationChordLimitTypeOptionModel.Dependencies = new List<OptionModel>
            {
                // Enable / disable based on value of TessellationChordLimitType option
                _tessellationChordHeightRatioOptionModel,
                _tessellationChordHeightLimitOptionModel
            };

            // The options touched by the accurate-tessellation branch of UpdateDependencies.
            this._accurateTessellationOptionModel.Dependencies = new List<OptionModel>
            {
                // Enable / disable based on value of AccurateTessellation option
                this._tessellationUseCurvatureOptionModel,
                _tessellationMaximumStitchLengthOptionModel,
                this._tessellationGridAlignedOptionModel
            };

            // Stitch length is the only option gated by the grid-aligned flag.
            this._tessellationGridAlignedOptionModel.Dependencies = new List<OptionModel>
            {
                // Enable / disable based on value of TessellationGridAligned option
                _tessellationMaximumStitchLengthOptionModel
            };

            // Set initial enabled states
            this._tessellationGridAlignedOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value && this._accurateTessellationOptionModel.Value;
            // The starting states repeat the retain rule from UpdateDependencies, but based on the
            // loaded Value of the retain, accurate and grid-aligned options, so the controls open
            // consistent with the stored settings.
            _tessellationMaximumStitchLengthOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value && this._tessellationGridAlignedOptionModel.Value;
            _tessellationLevelOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value;
            this._tessellationAngleToleranceOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value;
            _tessellationChordLimitTypeOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value;
            // The chord fields here read the chord limit type's NewValue, as UpdateDependencies
            // does.
            _tessellationChordHeightRatioOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value && _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Ratio;
            _tessellationChordHeightLimitOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value && _tessellationChordLimitTypeOptionModel.NewValue == TessellationChordLimit.Height;
            this._accurateTessellationOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value;
            // The curvature field starts enabled only when the level is not retained and accurate
            // tessellation is on.
            this._tessellationUseCurvatureOptionModel.IsEnabled = !_retainCurrentTessellationLevelOptionModel.Value && this._accurateTessellationOptionModel.NewValue;
        }
    }
}
