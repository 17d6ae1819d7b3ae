using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// Exports a loaded 3D model to a U3D file, passing only the compression and version settings
    /// to the Exchange kit.
    /// </summary>
    public class U3DExportModel : ExchangeExportModel
    {
        #region Properties

        private string _SaveFilePath;
        private U3DOptions _Options;

        /// <summary>
        /// Gets or sets the U3D export options.
        /// </summary>
        public U3DOptions Options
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
            // Delegates to Options.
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
        /// Exports the specified 3D graphics model to the U3D format at the configured file path.
        /// </summary>
        /// <remarks>This method supports cancellation through the <paramref name="cancellationToken"/>
        /// parameter.  If cancellation is requested, the export operation will stop, and no changes will be made to the
        /// file system. The method does not throw exceptions for U3D-related errors;  instead, it returns <see
        /// langword="false"/> and provides an error message via the <paramref name="errorMessage"/> parameter.</remarks>
        /// <param name="graphics3DModel">The 3D graphics model to export. Must not be <c>null</c>.</param>
        /// <param name="errorMessage">When this method returns, contains a string describing the error if the export fails, or an
        /// empty string if the export is successful.</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation of the export operation.</param>
        /// <returns><c>true</c> if the model is successfully exported to the U3D format;  otherwise, <c>false</c> if the operation
        /// is canceled or an error occurs during export.</returns>
        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;
            // Built with a new kit rather than GetDefault, so any setting not set here keeps the
            // kit's constructed value.
            var exportU3dOptions = new ExportU3DOptionsKit();
            exportU3dOptions.SetCompression(Options.Compression);
            exportU3dOptions.SetVersion(Options.Version);
            // Cancellation is checked once before writing; a request made during the export has no
            // effect on it.
            if (cancellationToken.IsCancellationRequested)
                return false;
            try
            {
                // The visibility filter is applied when the Exchange model is fetched, not by the
                // options kit.
                File.ExportU3D(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, exportU3dOptions);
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
            // Keeps Options in step with the shared option model after the base class has applied
            // the change.
            UpdateOptions(Options);
        }

        #endregion

        #region Constructor

        public U3DExportModel(string filePath, U3DOptions u3dOptions) :
            base("U3D", new ImportExportOptionsModel("U3D",
                GetSettings(u3dOptions ?? new U3DOptions())))
        {
            Options = u3dOptions ?? new U3DOptions();
            _SaveFilePath = filePath;
            this.DisplayName = "Universal 3D (U3D)";
            ExportModelType = Common.Interfaces.ExportModelType.U3D;
        }
        #endregion
    }
}
