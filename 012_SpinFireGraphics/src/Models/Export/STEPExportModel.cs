using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

using System.ComponentModel;
using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// Exports a loaded 3D model to a STEP file, copying the user's STEP options into an Exchange
    /// options kit on each export call.
    /// </summary>
    public class STEPExportModel : ExchangeExportModel
    {
        #region Properties

        private string _SaveFilePath;
        private STEPOptions _Options;

        /// <summary>
        /// Gets or sets the STEP export options.
        /// </summary>
        public STEPOptions Options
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
            // Reads and writes straight through to Options.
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
        /// Exports the specified 3D graphics model to the STEP file format.
        /// </summary>
        /// <remarks>This method supports cancellation through the <paramref name="cancellationToken"/>
        /// parameter.  If cancellation is requested, the operation will stop promptly and return <see
        /// langword="false"/>.</remarks>
        /// <param name="graphics3DModel">The 3D graphics model to export. Must not be <see langword="null"/>.</param>
        /// <param name="errorMessage">When this method returns, contains a string describing the error if the export fails, or an
        /// empty string if the export is successful.</param>
        /// <param name="cancellationToken">A token that can be used to request cancellation of the export operation.</param>
        /// <returns><see langword="true"/> if the model was successfully exported to the STEP file format; otherwise, <see
        /// langword="false"/>  if the operation was canceled or an error occurred.</returns>
        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;
            // The kit starts from the library defaults and is rebuilt on every call, so option
            // changes take effect on the next export without any reset.
            var exportStepOptions = ExportSTEPOptionsKit.GetDefault();
            exportStepOptions.SetAnalyticsAsNURBS(Options.AnalyticsAsNURBS);
            exportStepOptions.SetApplication("RaldaVo Insight");
            exportStepOptions.SetAttributes(Options.Attributes);
            exportStepOptions.SetCurves(Options.Curves);
            exportStepOptions.SetFacetedAsWireframe(Options.FacetedAsWireframe);
            exportStepOptions.SetFormat(Options.Format);
            exportStepOptions.SetNameShortening(Options.NameShortening);
            exportStepOptions.SetPMI(Options.PMI);
            exportStepOptions.SetPMIAsTessellated(Options.PMIAsTessellated);
            // The version written into the file comes from the running application, not from the
            // options model.
            exportStepOptions.SetVersion(ApplicationProperties.Version.ToString());
            // Cancellation is checked only once, after the kit is built; once the export call
            // starts it runs to completion.
            if (cancellationToken.IsCancellationRequested)
                return false;
            try
            {
                // Only HPS.IOException is turned into a false result with a message; any other
                // exception propagates to the caller.
                File.ExportSTEP(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, exportStepOptions);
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
            // Runs after the base update so the format's own options are synced after the shared
            // option model has changed.
            UpdateOptions(Options);
        }

        #endregion

        #region Constructor

        public STEPExportModel(string filePath, STEPOptions stepOptions) :
            base("STEP", new ImportExportOptionsModel("STEP",
                GetSettings(stepOptions ?? new STEPOptions())))
        {
            // Assigned after the base constructor, so nothing called from the base constructor can
            // see these options.
            Options = stepOptions ?? new STEPOptions();
            _SaveFilePath = filePath;
            this.DisplayName = STEPName;
            ExportModelType = Common.Interfaces.ExportModelType.STEP;
        }
        #endregion
    }
}
