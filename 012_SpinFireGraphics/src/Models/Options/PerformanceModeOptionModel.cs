/*
 * Defines the stored performance mode option with four levels. Item texts come from resource keys
 * built with the PerformanceMode suffix, and the graphics preset option inherits this class
 * unchanged.
 */
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Options;

/// <summary>
/// 
/// <remarks>
/// see also this, and similar classes: <see cref="ImporterPerformancePresetOptionModel"/>
/// </remarks>
/// </summary>
public class PerformanceModeOptionModel : EnumOptionModel<PerformanceModeOptionModel.PerformanceMode> {
    
    #region | Property |

    protected override string EnumItemNameResourceKeyPattern => "{0}PerformanceMode";

    #endregion

    public enum PerformanceMode { Low, Default, High, Custom }

    /// <summary>
    /// nameof makes the option name the literal text PerformanceMode.
    /// </summary>
    public PerformanceModeOptionModel(IImportExportModel importExportModel)
    : base (
        importExportModel: importExportModel,
        optionName: nameof(PerformanceMode)) 
    { }
}
