/*
 * The import actions; members take implicit values from Add = 0 through AddToScene = 5.
 */
using System.ComponentModel;
using Converters = SpinFire.Common.Converters;

namespace SpinFire.Graphics.Models.Import
{
    /// <summary>
    /// Ties the enum to this converter for component-model type conversion.
    /// </summary>
    [TypeConverter(typeof(Converters.EnumToStringTypeConverter))]
    public enum ImportAction
    {
        Add,
        Import,
        ImportSubassembly,
        LoadMissingPart,
        None,
        AddToScene,
    }
}
