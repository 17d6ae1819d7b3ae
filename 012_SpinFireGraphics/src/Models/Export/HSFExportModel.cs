/*
 * Writes the model segment to an HSF stream file, using compression settings taken from
 * HSFOptions. The constructor builds the option model from the same options type and sets the
 * export type. UpdateOptionModel keeps Options in step after the base class handles a change.
 */
using System.Threading;
using static HPS.Stream;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

namespace SpinFire.Graphics.Models.Export;

public class HSFExportModel : ExportModel
{
    #region Private

#region Fields

#endregion

#region Methods

#endregion

#endregion

    #region Public

#region Properties

    private string _saveFilePath;

    private HSFOptions _hsfOptions;

    public HSFOptions Options { get => _hsfOptions; protected set => _hsfOptions = value; }

    public override string SaveFilePath
    {
        get => _saveFilePath;
        set => _saveFilePath = value;
    }

#endregion

#region Methods

    public override bool ExportFile(GraphicsModel graphicsModel, out string errorMessage, CancellationToken cancellationToken = default)
    {
        errorMessage = string.Empty;

        // Each compression kind is copied as an enabled flag plus, where the kit accepts one, a
        // level from Options.
        ExportOptionsKit options = new ExportOptionsKit();

        options.SetColorCompression(Options.ColorCompressionEnabled, Options.ColorCompression);
        options.SetConnectivityCompression(Options.ConnectivityCompressionEnabled);
        options.SetImageCompression(Options.ImageCompressionEnabled, Options.ImageCompression);
        options.SetIndexCompression(Options.IndexCompressionEnabled, Options.IndexCompression);
        options.SetNormalCompression(Options.NormalCompressionEnabled, Options.NormalCompression);
        options.SetParameterCompression(Options.ParameterCompressionEnabled, Options.ParameterCompression);
        options.SetVertexCompression(Options.VertexCompressionEnabled, Options.VertexCompression);

        // Cancellation is checked once, before the export starts; once Export is called it runs to
        // completion.
        if (cancellationToken.IsCancellationRequested)
        {
            return false;
        }

        try
        {
            // Export returns a notifier, and Wait blocks until the file is written, so true is
            // returned only after completion. An HPS IOException becomes errorMessage and a false
            // result.
            HPS.IONotifier notifier = HPS.Stream.File.Export(SaveFilePath, graphicsModel.ModelSegmentKey, options);
            notifier.Wait();
        }
        catch (HPS.IOException exc)
        {
            errorMessage = exc.Message;
            return false;
        }

        return true;
    }

    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        // The base handling runs first, then Options is passed to UpdateOptions.
        base.UpdateOptionModel(changedOptionModel);

        UpdateOptions(Options);
    }

#endregion

    /// <summary>
    /// A null hsfOptions yields default options for both the settings and Options.
    /// </summary>
    public HSFExportModel(string filePath, HSFOptions hsfOptions)
        : base("HSF", new ImportExportOptionsModel("HSF", GetSettings(hsfOptions ?? new HSFOptions())))
    {
        Options = hsfOptions ?? new HSFOptions();
        _saveFilePath = filePath;

        DisplayName = HSFName;

        ExportModelType = ExportModelType.HSF;
    }

#endregion
}
