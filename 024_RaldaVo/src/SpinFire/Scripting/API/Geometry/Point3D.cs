/*
 * Wraps an optional linear algebra point with text already formatted for it, so scripts get the
 * point and ToString returns that text unchanged.
 */
using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The point data.
/// </summary>
public sealed class Point3D
{
    private readonly string _pointText;

    /// <summary>
    /// Gets the point.
    /// </summary>
    public LinearAlgebra.Primitives.Point3D? Point { get; }

    /// <inheritdoc />
    public override string ToString()
    {
        return _pointText;
    }

    internal Point3D(LinearAlgebra.Primitives.Point3D? point, string text)
    {
        this._pointText = text;
        this.Point = point;
    }
}
