using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Models.Geometry;
using SpinFire.UI.Graphics.Models.Sectioning;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The projection area data.
/// </summary>
public sealed class ProjectionAreaData
{
    /// <summary>
    /// The projection area.
    /// </summary>
    public ProjectionAreaModel? AreaModel { get; }

    /// <summary>
    /// The operation message.
    /// </summary>
    public string? Message { get; }

    /// <inheritdoc />
    public override string ToString() => Message ?? AreaModel?.ToString() ?? string.Empty;

    /// <summary>
    /// Here the message takes priority over the model in ToString, unlike CoordinateSystemData.
    /// </summary>
    internal ProjectionAreaData(ProjectionAreaModel? value, string message)
    {
        this.AreaModel = value;
        this.Message = message;
    }
}
