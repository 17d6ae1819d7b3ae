/*
 * Declares several small enum options, each binding one enum to a fixed option name: selection
 * mode, ambient occlusion quality, angular unit and weight unit. Each constructor only forwards
 * the import/export model and that name to the shared enum option base.
 */
using System.Windows;
using SpinFire.Graphics.Interfaces;
using static SpinFire.Graphics.Models.Options.SelectionModeOptionModel;

namespace SpinFire.Graphics.Models.Options;

public class SelectionModeOptionModel : EnumOptionModel<SelectionMode> {
    public enum SelectionMode { Surface, Part, Drawing }

    public SelectionModeOptionModel(IImportExportModel importExportModel) : base(importExportModel, nameof(SelectionMode)) { }
}

public class AmbientOcclusionQualityOptionModel : EnumOptionModel<AmbientOcclusionQualityOptionModel.Quality>
{
    /// <summary>
    /// The uint backing type and the explicit values 0 and 1 fix the numbers of the two quality
    /// levels.
    /// </summary>
    public enum Quality : uint { Fastest = 0, Nicest = 1 }

    /// <summary>
    /// When isStored is false, the passed quality is used instead of a saved value; it is Fastest
    /// unless the caller gives another.
    /// </summary>
    public AmbientOcclusionQualityOptionModel(IImportExportModel importExportModel, bool isStored = true, Quality defaultNotStoredOptionValue = Quality.Fastest) : base(importExportModel, "AmbientOcclusionQuality", isStored, defaultNotStoredOptionValue) { }
}

public class AngularUnitOptionModel : EnumOptionModel<SpinFire.IO.Data.Markups.Angular.AngularUnit> {

    public AngularUnitOptionModel(IImportExportModel importExportModel) : base(importExportModel, "AngularUnit") { }
}

public class WeightUnitOptionModel : EnumOptionModel<WeightUnitOptionModel.WeightUnit> {
    /// <summary>
    /// Weight units carry explicit values that are not sequential, so their numbers do not follow
    /// declaration order.
    /// </summary>
    public enum WeightUnit { 
        Tonnes = 25 ,
        Kilograms = 8 , 
        Grams = 6 , 
        Milligrams = 16 , 
        ShortTons = 21 ,
        Pounds = 19 , 
        Ounces = 18 ,
        LongTons = 12 }

    /// <summary>
    /// nameof makes the option name the literal text WeightUnit.
    /// </summary>
    public WeightUnitOptionModel(IImportExportModel importExportModel) : base(importExportModel, nameof(WeightUnit)) { }
}
