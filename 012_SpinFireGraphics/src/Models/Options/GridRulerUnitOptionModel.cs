using SpinFire.Graphics.Interfaces;
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Graphics.Models.Options;

/// <summary>
/// Model for Engineering mode preference grid and ruler option settings
/// </summary>
public class GridRulerUnitOptionModel : EnumOptionModel<LengthUnit> {
    /// <summary>
    /// This overload always uses the stored option "GridRulerUnit".
    /// </summary>
    public GridRulerUnitOptionModel(ImportExportModel importExportModel) : base(importExportModel, "GridRulerUnit") { }
    
    /// <summary>
    /// Lets a caller pick the option name and whether it is stored.
    /// </summary>
    public GridRulerUnitOptionModel(IImportExportModel importExportModel, string optionName, bool isStored = true, LengthUnit defaultNotStoredOptionValue = default) : base(importExportModel, optionName, isStored, defaultNotStoredOptionValue) { }
}
