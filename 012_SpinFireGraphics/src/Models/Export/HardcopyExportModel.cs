/*
 * Exports the current window to a PDF or PostScript file through the HPS hardcopy driver. Setting
 * Options fills its Width and Height from the model size (2D, in the chosen units) or the window
 * size (3D). When WYSIWYG is off, ExportFile and the screenshot hooks refit the cameras through
 * the base helpers before output and restore them afterward. During export, display lists are
 * switched off and then restored in a finally block. A telemetry event records the format, the
 * elapsed time and the file size.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using HPS;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Data.Markups.Linear;

using SpinFire.IO.Options.Export;

using TelemetryManager = SpinFire.Common.Managers.TelemetryManager;

namespace SpinFire.Graphics.Models.Export;

public class HardcopyExportModel : ExportModel
{
    #region Public

#region Fields

    /// <summary>
    /// Compared case-insensitively with the end of SaveFilePath to pick the PDF driver; any other
    /// ending uses PostScript.
    /// </summary>
    public const string Extension = ".pdf";

#endregion

#region Properties

    public HardcopyOptions Options
    {
        get => _hardcopyOptions!;
        set => SetHardcopyOptions(value);
    }

    public override string SaveFilePath
    {
        get => _saveFilePath;
        set => _saveFilePath = value;
    }

#endregion

#endregion

    #region Private

#region Fields

    /// <summary>
    /// Page width and height for each paper size, in centimeters, since ExportFile passes them with
    /// SizeUnits.Centimeters. Custom has no entry and takes its size from Options.
    /// </summary>
    public static readonly Dictionary<HardcopySize, Size> SizeBySizeType = new()
    {
        { HardcopySize.P11x17, new Size(27.94, 43.18) },
        { HardcopySize.Tabloid, new Size(27.9, 43.2) },
        { HardcopySize.A3, new Size(29.7, 42.0) },
        { HardcopySize.A4, new Size(21.0, 29.7) },
        { HardcopySize.A5, new Size(14.8, 21.0) },
        { HardcopySize.B4JIS, new Size(25.7, 36.4) },
        { HardcopySize.B5JIS, new Size(18.2, 25.7) },
        { HardcopySize.B4ISO, new Size(25.0, 35.4) },
        { HardcopySize.B5ISO, new Size(17.6, 25.0) },
        { HardcopySize.Executive, new Size(18.42, 26.67) },
        { HardcopySize.Legal, new Size(21.6, 35.6) },
        { HardcopySize.Letter, new Size(21.6, 27.9) },
    };

    private readonly GraphicsModel _graphicsModel;

    private HardcopyOptions? _hardcopyOptions;

    private string _saveFilePath;

#endregion

    #region Methods

    /// <summary>
    /// Each assignment overwrites the options' Width and Height, so values set before assigning are
    /// replaced. A null value is stored with no size update.
    /// </summary>
    private void SetHardcopyOptions(HardcopyOptions? value)
    {
        _hardcopyOptions = value;
        
        if (_hardcopyOptions != null)
        {
            float width, height;

            // In 2D this uses the selected view's model size, converted from the model's default
            // unit into centimeters or inches to match Options.Units. In 3D it uses the window
            // size reported by the window info control.
            if (_graphicsModel is Graphics2DModel)
            {
                ((Graphics2DView)_graphicsModel.SelectedGraphicsView).GetModelSize(out width, out height);

                LengthUnit units = _hardcopyOptions.Units == HardcopyUnits.Centimeters ? LengthUnit.Centimeters : LengthUnit.Inches;
                
                height = (float)_graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(height,units);
                width = (float)_graphicsModel.ConvertLengthFromDefaultToSpecifiedUnit(width, units);
            }
            else
            {
                _graphicsModel.ViewControl.WindowKey.GetWindowInfoControl().ShowWindowSize(out width, out height);
            }

            _hardcopyOptions.Height = height;
            _hardcopyOptions.Width = width;
        }
    }

    public bool ExportFile(out string errorMessage)
    {
        errorMessage = string.Empty;

        // Cameras are refit only when WYSIWYG is off; WYSIWYG output uses the view as shown.
        if (!_hardcopyOptions!.WYSIWYG)
        {
            SetUpCameraForExport(_graphicsModel);
        }

        Hardcopy.File.ExportOptionsKit options = new Hardcopy.File.ExportOptionsKit().SetBackgroundPreference(Hardcopy.BackgroundPreference.Default)
            .SetWYSIWYG(_hardcopyOptions.WYSIWYG);

        // Custom sizes are always passed in centimeters, so inch values are converted first; for
        // example 8.5 in becomes 21.59 cm.
        if (_hardcopyOptions.SizeType == HardcopySize.Custom)
        {
            double width = _hardcopyOptions.Width;
            double height = _hardcopyOptions.Height;

            if (_hardcopyOptions.Units == HardcopyUnits.Inches)
            {
                width = UnitsNet.Length.FromInches(_hardcopyOptions.Width).Centimeters;
                height = UnitsNet.Length.FromInches(_hardcopyOptions.Height).Centimeters;
            }

            options.SetSize((float)width, (float)height, Hardcopy.SizeUnits.Centimeters);
        }
        else
        {
            Size size = SizeBySizeType[_hardcopyOptions.SizeType];

            options.SetSize((float)size.Width, (float)size.Height, Hardcopy.SizeUnits.Centimeters);
        }

        // The current display-list mode is saved so the finally block can restore it whatever the
        // outcome.
        _graphicsModel.ViewControl.WindowKey.GetPerformanceControl().ShowDisplayLists(out Performance.DisplayLists dls);

        try
        {
            _graphicsModel.ViewControl.WindowKey.GetPerformanceControl().SetDisplayLists(Performance.DisplayLists.NoDisplayLists);
            
            // Resolution units follow Options.Units: dots per centimeter for centimeters, dots per
            // inch otherwise.
            options.SetResolution(_hardcopyOptions.Resolution, _hardcopyOptions.Units == HardcopyUnits.Centimeters ? Hardcopy.ResolutionUnits.DPCM : Hardcopy.ResolutionUnits.DPI);

            Stopwatch sw = new();

            sw.Start();
            // The time sent to telemetry covers this call and the result check. A non-success
            // result is returned as its name in errorMessage.
            IOResult result = Hardcopy.File.Export(SaveFilePath, SaveFilePath.ToLowerInvariant().EndsWith(Extension) ? HPS.Hardcopy.File.Driver.PDF : HPS.Hardcopy.File.Driver.PS, _graphicsModel.ViewControl.WindowKey, options);
            
            if (result != IOResult.Success)
            {
                errorMessage = result.ToString();
                return false;
            }

            // Telemetry reports PDF or PS using the same extension test, plus the elapsed
            // milliseconds and the written file's length.
            TelemetryManager.TrackEvent(TelemetryManager.ExportFile, _graphicsModel.TelemetryId,
                new Dictionary<string, string>
                {
                    { TelemetryManager.Format, SaveFilePath.ToLowerInvariant().EndsWith(Extension) ? PDFName : "PS"  },
                }, new Dictionary<string, double>
                {
                    { TelemetryManager.Timing, sw.ElapsedMilliseconds },
                    { TelemetryManager.FileSize, ZetaLongPaths.ZlpIOHelper.GetFileLength(_saveFilePath) }
                }, false);
        }
        catch (HPS.IOException exc)
        {
            errorMessage = exc.Message;
            return false;
        }
        finally
        {
            _graphicsModel.ViewControl.WindowKey.GetPerformanceControl().SetDisplayLists(dls);
        }
        
        if (!_hardcopyOptions.WYSIWYG)
        {
            ResetCameraAfterExport(_graphicsModel);
        }

        return true;
    }

    /// <summary>
    /// Reports camera moves as enabled only in WYSIWYG mode; otherwise the cameras are refit for
    /// the screenshot.
    /// </summary>
    public override void SetUpCameraForScreenshot(GraphicsModel graphicsModel, out bool isCameraMovesEnabled)
    {
        isCameraMovesEnabled = _hardcopyOptions!.WYSIWYG;

        if (!_hardcopyOptions.WYSIWYG)
        {
            SetUpCameraForExport(_graphicsModel);
        }
    }

    /// <summary>
    /// Restores the cameras only when the matching setup refit them.
    /// </summary>
    public override void ResetCameraAfterScreenshot(GraphicsModel graphicsModel)
    {
        if (!_hardcopyOptions!.WYSIWYG)
        {
            ResetCameraAfterExport(_graphicsModel);
        }
    }

    #endregion

    #endregion

    #region Public

    #region Methods

    public override void UpdateOptionModel(OptionModel changedOptionModel)
    {
        base.UpdateOptionModel(changedOptionModel);

        UpdateOptions(Options);
    }

    /// <summary>
    /// Null options are replaced by defaults for the settings and for Options.
    /// </summary>
    public HardcopyExportModel(string saveFilePath, GraphicsModel graphicsModel, HardcopyOptions? hardcopyOptions)
        : base("Hardcopy", new ImportExportOptionsModel("Hardcopy", GetSettings(hardcopyOptions ?? new HardcopyOptions())))
    {
        // The extension is appended to the given path through IOUtilities.AppendFileExtension.
        _saveFilePath = IOUtilities.AppendFileExtension(saveFilePath, Extension);
        _graphicsModel = graphicsModel;

        DisplayName = HardcopyName;

        ExportModelType = ExportModelType.Hardcopy;
        CanOptionsBeUnlocked = false;
        // Assigned last, after _graphicsModel is set, because the setter reads the model to size
        // the options.
        Options = hardcopyOptions ?? new HardcopyOptions();
    }

    #endregion

    #endregion
}
