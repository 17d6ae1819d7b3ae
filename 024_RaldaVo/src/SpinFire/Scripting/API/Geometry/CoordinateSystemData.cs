using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Graphics;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The coordinate system data.
/// </summary>
public sealed class CoordinateSystemData
{
    /// <summary>
    /// The coordinate system model;
    /// </summary>
    public CoordinateSystemDataModel? CoordinateSystem { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        // A present model wins over the message, and a missing both gives an empty string.
        return (CoordinateSystem != null ? CoordinateSystem.ToString() : Message) ?? string.Empty;
    }

    internal CoordinateSystemData(CoordinateSystemDataModel? value, string message)
    {
        this.CoordinateSystem = value;
        this.Message = message;
    }
}
