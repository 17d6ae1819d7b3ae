using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

using System.ComponentModel;
using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// Exports a loaded 3D model to an STL file, translating either a preset or a custom
    /// tessellation into the Exchange kit.
    /// </summary>
    public class STLExportModel : ExchangeExportModel
    {
        #region Properties

        private string _SaveFilePath;
        private STLOptions _Options;

        /// <summary>
        /// Gets or sets the STL export options.
        /// </summary>
        public STLOptions Options
        {
            get { return _Options; }
            protected set { _Options = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether only visible elements are exported.
        /// </summary>
        /// <remarks>Set this property to <see langword="true"/> to export only elements that are visible,
        /// or <see langword="false"/> to include both visible and hidden elements. The default value may depend on the
        /// export format's configuration.</remarks>
        public override bool OnlyVisible
        {
            // Passes through to Options.
            get { return Options.OnlyVisible; }
            set { Options.OnlyVisible = value; }
        }

        /// <summary>
        /// Gets or sets the file path where the model will be saved.
        /// </summary>
        /// <remarks>This property specifies the location of the export file. Ensure that the path is
        /// valid and accessible before attempting to save the model. If the specified path is invalid, an exception may
        /// be thrown during the save operation.</remarks>
        public override string SaveFilePath
        {
            get { return _SaveFilePath; }
            set { _SaveFilePath = value; }
        }
        #endregion

        #region ExchangeExportModel implementation

        /// <summary>
        /// Exports the specified 3D graphics model to an STL file with the configured options.
        /// </summary>
        /// <remarks>This method supports cancellation through the <paramref name="cancellationToken"/> 
        /// parameter. If cancellation is requested, the export operation will stop, and the method will return <see
        /// langword="false"/>.</remarks>
        /// <param name="graphics3DModel">The 3D graphics model to export. Must not be <c>null</c>.</param>
        /// <param name="errorMessage">When this method returns, contains a string describing the error if the export fails, or an
        /// empty string if the export is successful.</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation of the export operation.</param>
        /// <returns><c>true</c> if the model was successfully exported; otherwise, <c>false</c> if the export operation was
        /// canceled or an error occurred.</returns>
        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;
            var exportStlOptions = ExportSTLOptionsKit.GetDefault();
            exportStlOptions.SetBinary(Options.Binary);
            exportStlOptions.SetCurrentTessellationRetention(Options.CurrentTessellationRetention);
            // A preset level is passed as is; only Custom uses the chord and angle values below.
            if (Options.TessellationLevel != SpinFire.IO.Options.TessellationLevel.Custom)
            {
                exportStlOptions.SetTessellationLevel(Options.TessellationLevel);
            }
            else
            {
                // The chord value sent depends on the limit type: Limit sends the absolute height
                // limit, any other type sends the height ratio. The value not selected is ignored.
                exportStlOptions.SetTessellationLevel(Options.TessellationChordLimitType, Options.TessellationChordLimitType == SpinFire.IO.Options.TessellationChordLimit.Height ? Options.TessellationChordHeightLimit : Options.TessellationChordHeightRatio, Options.TessellationAngleTolerance);
            }
            // Accuracy is set after the level, whichever branch ran, so it applies to both preset
            // and custom tessellation.
            exportStlOptions.SetTessellationAccuracy(Options.AccurateTessellation ? Tessellation.Accuracy.Accurate : Tessellation.Accuracy.Standard);
            // Checked once after the kit is built; the export itself is not cancellable.
            if (cancellationToken.IsCancellationRequested)
                return false;
            try
            {
                File.ExportSTL(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, exportStlOptions);
            }
            catch (HPS.IOException ioException)
            {
                errorMessage = ioException.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Updates the current options model based on changes made to a specified option model.
        /// </summary>
        /// <remarks>This method overrides the base implementation to ensure that changes to the option
        /// model are reflected in the derived class's options. Call this method whenever the option model is updated to
        /// maintain consistency between the two.</remarks>
        /// <param name="changedOptionModel">The option model that triggered the change. This parameter must not be <see langword="null"/>.</param>
        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);
            UpdateOptions(Options);
        }

        #endregion

        #region Constructor

        public STLExportModel(string filePath, STLOptions stlOptions) :
            base("STL", new ImportExportOptionsModel("STL",
                GetSettings(stlOptions ?? new STLOptions())))
        {
            Options = stlOptions ?? new STLOptions();
            _SaveFilePath = filePath;
            this.DisplayName = "Stereo Lithography (STL)";
            ExportModelType = Common.Interfaces.ExportModelType.STL;
        }
        #endregion
    }
}
