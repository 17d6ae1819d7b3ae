/*
 * Exports a 3D model's CAD data to IGES through HPS Exchange, configured from IGESOptions.
 * OnlyVisible is stored in the options and decides both which CAD model is requested and whether
 * hidden objects are written.
 */
using System.Threading;
using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;

namespace SpinFire.Graphics.Models.Export;

public class IGESExportModel : ExchangeExportModel
{
    #region Private

#region Properties

    private string _saveFilePath;

    private IGESOptions _iGESOptions;

#endregion

#region Methods

#endregion

#endregion

    #region Public

#region Properties

    public IGESOptions Options { get => _iGESOptions; protected set => _iGESOptions = value; }

    /// <summary>
    /// Reads and writes Options directly, so Options must be set before this property is used.
    /// </summary>
    public override bool OnlyVisible { get => Options.OnlyVisible; set => Options.OnlyVisible = value; }

    public override string SaveFilePath
    {
        get => _saveFilePath;
        set => _saveFilePath = value;
    }

#endregion

#region Methods

    public override bool ExportFile(Graphics3DModel graphics3DModel, out string errorMessage, CancellationToken cancellationToken = default)
    {
        errorMessage = string.Empty;

        // Starts from the kit defaults and overrides the values below. Hidden objects are included
        // exactly when OnlyVisible is false, and the version string comes from the application
        // version.
        ExportIGESOptionsKit options = ExportIGESOptionsKit.GetDefault();

        options.SetAnalyticsAsNURBS(Options.AnalyticsAsNURBS)
            .SetApplication("SpinFire Insight")
            .SetFacetedAsWireframe(Options.FacetedAsWireframe)
            .SetHiddenObjects(!Options.OnlyVisible)
            .SetSolidsAsFaces(Options.SolidsAsFaces)
            .SetTessellation(Options.Tessellation)
            .SetVersion(ApplicationProperties.Version.ToString());

        // Cancellation is checked only before the export call; the export itself is not
        // interrupted.
        if (cancellationToken.IsCancellationRequested)
        {
            return false;
        }

        try
        {
            // An HPS IOException becomes errorMessage and a false result; other exceptions are not
            // caught here.
            HPS.Exchange.File.ExportIGES(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, options);
        }
        catch (HPS.IOException exc)
        {
            errorMessage = exc.Message;
            return false;
        }

        return true;
    }

    /// <summary>
    /// The base handling runs first, then Options is passed to UpdateOptions.
    /// </summary>
    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);

        UpdateOptions(Options);
    }

#endregion

    /// <summary>
    /// A null igesOptions means defaults for both the settings and Options.
    /// </summary>
    public IGESExportModel(string filePath, IGESOptions igesOptions)
        : base("IGES", new ImportExportOptionsModel("IGES", GetSettings(igesOptions ?? new IGESOptions())))
    {
        Options = igesOptions ?? new IGESOptions();
        _saveFilePath = filePath;

        DisplayName = IGESName;

        ExportModelType = ExportModelType.IGES;
    }

#endregion
}
