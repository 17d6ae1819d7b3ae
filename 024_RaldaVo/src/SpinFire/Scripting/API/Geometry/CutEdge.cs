using SpinFire.LinearAlgebra.Primitives;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// Represents the cut line.
/// </summary>
public sealed class CutEdge
{
    /// <summary>
    /// This is preformatted text shown in brackets, and it is kept apart from Points.
    /// </summary>
    private readonly string _pointsText;

    /// <summary>
    /// Gets the set of points. The points form a cut line where they are the ends of the lines.
    /// </summary>
    public LinearAlgebra.Primitives.Point3D[] Points { get; }

    /// <inheritdoc />
    public override string ToString() => "[" + _pointsText + "]";

    internal CutEdge(LinearAlgebra.Primitives.Point3D[] points, string pointsText)
    {
        this._pointsText = pointsText;
        this.Points = points;
    }
}
