/*
 * Exports a 3D model's CAD data to JT through HPS Exchange, with content, PMI, version and
 * visibility taken from JTOptions. OnlyVisible is stored in the options and sets both the CAD
 * model requested and the hidden-objects flag.
 */
using System.Threading;
using static HPS.Exchange;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Options.Export;
using JTVersion = SpinFire.IO.Options.Export.JTVersion;

namespace SpinFire.Graphics.Models.Export;

public class JTExportModel : ExchangeExportModel
{
    #region Private

#region Properties

    private string _saveFilePath;

    private JTOptions _jtOptions;

#endregion

#region Methods

#endregion

#endregion

    #region Public

#region Properties

    public JTOptions Options { get => _jtOptions; protected set => _jtOptions = value; }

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

        // Starts from the default kit with four overrides; hidden objects are written only when
        // OnlyVisible is false.
        ExportJTOptionsKit options = ExportJTOptionsKit.GetDefault();
        options.SetContent(Options.Content)
            .SetHiddenObjects(!Options.OnlyVisible)
            .SetPMI(Options.PMI)
            .SetVersion(Options.JTVersion);

        // Cancellation is checked once, before the export call; the export itself is not
        // interrupted.
        if (cancellationToken.IsCancellationRequested)
        {
            return false;
        }

        try
        {
            // An HPS IOException becomes errorMessage and a false result; success returns true
            // with an empty message.
            HPS.Exchange.File.ExportJT(graphics3DModel.GetExchangeCADModel(Options.OnlyVisible), SaveFilePath, options);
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

        this.UpdateOptions(Options);
    }

#endregion

    /// <summary>
    /// A null jtOptions means defaults for both the settings and Options.
    /// </summary>
    public JTExportModel(string filePath, JTOptions jtOptions)
        : base("JT", new ImportExportOptionsModel("JT", GetSettings(jtOptions ?? new JTOptions())))
    {
        Options = jtOptions ?? new JTOptions();
        _saveFilePath = filePath;

        DisplayName = JTName;

        ExportModelType = ExportModelType.JT;
    }

#endregion
}
