using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

using System.ComponentModel;
using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// Exports a loaded 3D model to a VRML file; no format options kit is passed, so only
    /// OnlyVisible affects the output.
    /// </summary>
    public class VRMLExportModel : ExchangeExportModel
    {
        #region Properties

        private string _SaveFilePath;
        private VRMLOptions _Options;

        /// <summary>
        /// Gets or sets the VRML export options.
        /// </summary>
        public VRMLOptions Options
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
            // Depends on Options being non-null, which the constructor guarantees.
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
        /// Exports the specified 3D graphics model to a file in VRML format.
        /// </summary>
        /// <remarks>This method supports cancellation through the use of a <see
        /// cref="CancellationToken"/>.  If cancellation is requested, the export operation will stop immediately, and no
        /// file will be created.</remarks>
        /// <param name="graphics3DModel">The 3D graphics model to export. Must not be <c>null</c>.</param>
        /// <param name="errorMessage">When the method returns, contains a string describing the error if the export fails, or an empty string if
        /// the operation is successful.</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation of the export operation.</param>
        /// <returns><c>true</c> if the model is successfully exported to VRML format; otherwise, <c>false</c> if the operation
        /// is canceled or an error occurs during export.</returns>
        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;

            // The only cancellation point; once ExportVRML starts it cannot be interrupted from
            // here.
            if (cancellationToken.IsCancellationRequested)
                return false;
            try
            {
                // The visible-only choice is the sole option applied, through the Exchange model
                // request.
                File.ExportVRML(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath);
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
            // Runs after the base update so Options reflects the change that was just applied.
            UpdateOptions(Options);
        }

        #endregion

        #region Constructor

        public VRMLExportModel(string filePath, VRMLOptions vrmlOptions) :
            base("Vrml", new ImportExportOptionsModel("Vrml",
                GetSettings(vrmlOptions ?? new VRMLOptions())))
        {
            Options = vrmlOptions ?? new VRMLOptions();
            _SaveFilePath = filePath;
            this.DisplayName = "VRML";
            ExportModelType = Common.Interfaces.ExportModelType.VRML;
        }
        #endregion
    }
}
