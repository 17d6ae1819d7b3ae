/*
 * Holds a physical properties query result for scripts: an optional array of physical property
 * models and the operation message, which ToString shows when the array is null or empty.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The physical properties data.
/// </summary>
public sealed class PhysicalPropertiesData
{
    /// <summary>
    /// The physical properties.
    /// </summary>
    public AssemblyItemPhysicalPropertiesModel[]? PhysicalProperties { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        // Casting to object[] picks the Join overload that formats each model by ToString, one per
        // line; a null message yields empty text.
        return PhysicalProperties != null && PhysicalProperties.Length != 0 ? string.Join(Environment.NewLine, (object[])PhysicalProperties) : Message ?? string.Empty;
    }

    internal PhysicalPropertiesData(AssemblyItemPhysicalPropertiesModel[]? array, string message)
    {
        this.PhysicalProperties = array;
        this.Message = message;
    }
}
