/*
 * Exposes the stored performance-mode option unchanged under a second type, using the same
 * PerformanceMode option name.
 */
using SpinFire.Graphics.Interfaces;
using System.Drawing;

namespace SpinFire.Graphics.Models.Options;

public class GraphicsSettingsPresetOptionModel : PerformanceModeOptionModel {

    public GraphicsSettingsPresetOptionModel(IImportExportModel importExportModel)
    : base(importExportModel) 
    { }
}
