using SpinFire.Common.Converters;
using System.ComponentModel;

namespace SpinFire.Common.Transactions;

/// <summary>
/// Enum of all different <see cref="Transactions.Transaction"/> types
/// </summary>
[TypeConverter(typeof(EnumToStringTypeConverter))]
public enum TransactionType
{
    /// <summary>
    /// Change in camera position
    /// </summary>
    ChangeCamera,

    /// <summary>
    /// Change in color
    /// </summary>
    ChangeColor,

    /// <summary>
    /// Change in transform
    /// </summary>
    ChangeTransform,

    /// <summary>
    /// Change in transparency mapping
    /// </summary>
    ChangeTransparency,

    /// <summary>
    /// Change in render mode
    /// </summary>
    ChangeRenderMode,

    /// <summary>
    /// Change in calibration factor
    /// </summary>
    ChangeCalibrationFactor,

    /// <summary>
    /// A creation of a markup object
    /// </summary>
    CreateMarkup,

    /// <summary>
    /// Change in an individual assembly item in the VAD
    /// </summary>
    ChangeAssemblyItemVisibility,

    /// <summary>
    /// Change in an individual drawing item in the VAD
    /// </summary>
    ChangeDrawingItemVisibility,

    /// <summary>
    /// A move of a markup object
    /// </summary>
    MoveMarkup,

    /// <summary>
    /// Deletion of a markup object
    /// </summary>
    DeleteMarkup,

    /// <summary>
    /// Pasting of a markup object
    /// </summary>
    PasteMarkups,

    /// <summary>
    /// Alignment of a model to an auto note
    /// </summary>
    AutoNote,

    /// <summary>
    /// Alignment of multiple selected VAD items
    /// </summary>
    AlignItems,

    /// <summary>
    /// Explosion of an assembly
    /// </summary>
    ExplodedAssembly,

    /// <summary>
    /// Change of number of decimal places in measurement tools
    /// </summary>
    DecimalPlaces,

    /// <summary>
    /// Change of value in the measurement tool dropdown settings for length
    /// </summary>
    LengthUnits,

    /// <summary>
    /// change of value in the measurement tool dropdown settings for angles
    /// </summary>
    AngularUnits,

    /// <summary>
    /// change of value in the measurement tool dropdown settings for weight
    /// </summary>
    WeightUnits,

    /// <summary>
    /// change of values in the properties panel for markups
    /// </summary>
    MarkupProperties,

    /// <summary>
    /// Transactions that creates a list of all the properties set to the default values
    /// </summary>
    ResetToDefault,

    /// <summary>
    /// Transactions that represents a camera change to default (like a smart view)
    /// </summary>
    ResetToDefaultView,
    /// <summary>
    /// Transactions that set several values of the selected markups at once (like their units)
    /// </summary>
    SetValues
}
