using SpinFire.LinearAlgebra.Primitives;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// Represents the section cut plane edges
/// </summary>
public sealed class SectionCutPlaneEdges
{
    /// <summary>
    /// Gets the set of edges.
    /// </summary>
    public CutEdge[]? CutEdges { get; }

    /// <inheritdoc />
    public override string ToString() => CutEdges != null ? string.Join(", ", (object[])CutEdges) : string.Empty;

    /// <summary>
    /// A null edges array prints as an empty string.
    /// </summary>
    internal SectionCutPlaneEdges(CutEdge[]? edges)
    {
        this.CutEdges = edges;
    }
}
