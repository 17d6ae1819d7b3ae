/*
 * Exports the model to a 3MF file. ExportFile first builds the export settings from Options:
 * metadata text, plus a tessellation setup whose level and accuracy come from Options, unless the
 * current tessellation is kept. It then checks for cancellation, starts the export and waits on
 * the returned notifier with the same token. A failed wait or an IOException yields false with an
 * error message.
 */
using HPS;
using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Exchange;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Export;
using System.ComponentModel;
using System.Threading;

namespace SpinFire.Graphics.Models.Export
{
    public class ThreeMFExportModel : ExchangeExportModel
    {
        private string _saveFilePath;

        private ThreeMFOptions _options;
        public ThreeMFOptions Options
        {
            get => _options;
            protected set => _options = value;
        }


        /// <summary>
        /// Stored in Options, which is where ExportFile reads it.
        /// </summary>
        public override bool OnlyVisible
        {
            get => Options.OnlyVisible;
            set => Options.OnlyVisible = value;
        }

        public override string SaveFilePath
        {
            get => _saveFilePath;
            set => _saveFilePath = value;
        }

        public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
        {
            errorMessage = string.Empty;
            var export3MFOptionsKit = Export3MFOptionsKit.GetDefault()
                .SetCopyright(Options.Copyright)
                .SetDescription(Options.Description)
                .SetLicenseTerms(Options.LicenseTerms);

            // When the current tessellation is retained, none of the tessellation fields below are
            // applied to the kit.
            if (!Options.RetainCurrentTessellationLevel)
            {
                var tessellationOptionsKit = TessellationOptionsKit.GetDefault();

                // Custom uses explicit limits; the second argument is the height limit when the
                // chord limit type is Height, and the height ratio otherwise.
                if (Options.TessellationLevel == TessellationLevel.Custom)
                {
                    tessellationOptionsKit.SetLevel(
                        Options.TessellationChordLimitType,
                        Options.TessellationChordLimitType == TessellationChordLimit.Height ? Options.TessellationChordHeightLimit : Options.TessellationChordHeightRatio,
                        Options.TessellationAngleTolerance);
                }
                else
                {
                    tessellationOptionsKit.SetLevel(Options.TessellationLevel);
                }

                // Grid alignment selects GridAccurate and passes the maximum stitch length;
                // without it, Accurate is used with a stitch length of 0. For example,
                // AccurateTessellation true with TessellationGridAligned false gives Accurate and
                // 0.
                if (Options.AccurateTessellation)
                {
                    tessellationOptionsKit.SetAccuracy(
                        Options.TessellationGridAligned ? Tessellation.Accuracy.GridAccurate : Tessellation.Accuracy.Accurate,
                        true, // emplace internal gaps
                        Options.TessellationUseCurvature,
                        Options.TessellationGridAligned ? Options.TessellationMaximumStitchLength : 0);
                }
                else
                {
                    tessellationOptionsKit.SetAccuracy(Tessellation.Accuracy.Standard);
                }

                // Turns retention off and attaches the tessellation kit built above.
                export3MFOptionsKit.SetCurrentTessellationRetention(false, tessellationOptionsKit);
            }

            // Checked after the settings are built and before the export begins; the same token is
            // also given to the notifier wait.
            if (cancellationToken.IsCancellationRequested)
                return false;

            try
            {
                // Waits on the notifier that Export3MF returns; when the wait reports failure,
                // errorMessage keeps whatever the wait wrote to it.
                if (!NotifierManager.WaitForNotifier(
                    File.Export3MF(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible),
                        SaveFilePath,
                        export3MFOptionsKit
                    ), cancellationToken, out errorMessage))
                    return false;

            }
            catch (IOException ex)
            {
                errorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public override void UpdateOptionModel(OptionModel changedOptionModel)
        {
            base.UpdateOptionModel(changedOptionModel);

            UpdateOptions(Options);
        }

        public ThreeMFExportModel(string saveFilePath, ThreeMFOptions threeMFOptions)
            : base("3MF", new ImportExportOptionsModel("3MF", GetSettings(threeMFOptions ?? new ThreeMFOptions())))
        {
            Options = threeMFOptions ?? new ThreeMFOptions();

            _saveFilePath = saveFilePath;

            DisplayName = ThreeMFName;

            ExportModelType = ExportModelType.ThreeMF;
        }
    }
}
