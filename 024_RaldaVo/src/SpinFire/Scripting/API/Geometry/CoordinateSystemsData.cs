/*
 * Holds a coordinate systems query result for scripts: an optional array of coordinate system
 * models and the message returned with it, both kept even when the array is filled.
 */
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The coordinate systems data.
/// </summary>
public sealed class CoordinateSystemsData
{
    /// <summary>
    /// The coordinate systems.
    /// </summary>
    public CoordinateSystemDataModel[]? CoordinateSystems { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        // Each model is formatted by its ToString, one per line; a null or empty array shows the
        // message, or empty text.
        return CoordinateSystems != null && CoordinateSystems.Length != 0 ? string.Join<CoordinateSystemDataModel>(Environment.NewLine, CoordinateSystems) : Message ?? string.Empty;
    }

    internal CoordinateSystemsData(CoordinateSystemDataModel[]? value, string message)
    {
        this.CoordinateSystems = value;
        this.Message = message;
    }
}
