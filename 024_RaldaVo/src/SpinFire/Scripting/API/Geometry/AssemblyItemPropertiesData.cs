/*
 * Holds an assembly properties query result for scripts: an optional property array and the
 * operation message, which ToString shows only when the array is null or empty.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Assembly;
using SpinFire.UI.Graphics.Models.Geometry;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The assembly properties data.
/// </summary>
public sealed class AssemblyItemPropertiesData
{
    /// <summary>
    /// The assembly properties.
    /// </summary>
    public AssemblyItemPropertiesModel[]? Properties { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        // Each property goes on its own line; with no properties, a null message prints as an
        // empty string.
        return Properties != null && Properties.Length != 0 ? string.Join(Environment.NewLine, (object[])Properties) : Message ?? string.Empty;
    }

    internal AssemblyItemPropertiesData(AssemblyItemPropertiesModel[]? array, string message)
    {
        this.Properties = array;
        this.Message = message;
    }
}
