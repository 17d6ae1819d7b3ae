using SpinFire.LinearAlgebra.Primitives;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// Represents the section cut edges profile.
/// </summary>
/// <remarks>
/// The profile contains all the lines along with points created from the cut made by the section planes.
/// Each of the sets belong to a section plane, thus resulting in a total of 3 sets.
/// </remarks>
public sealed class SectionCutEdgesProfile
{
    /// <summary>
    /// Gets the section cut plane edges.
    /// </summary>
    public SectionCutPlaneEdges[]? CutPlaneEdges { get; }

    /// <summary>
    /// Gets the operation error message.
    /// </summary>
    public string? ErrorMessage { get; }

    /// <inheritdoc />
    public override string ToString() => CutPlaneEdges != null ? string.Join(Environment.NewLine, (object[])CutPlaneEdges) : this.ErrorMessage ?? string.Empty;

    /// <summary>
    /// The array is null when the manager returned no points. The message may then explain why.
    /// </summary>
    internal SectionCutEdgesProfile(SectionCutPlaneEdges[]? array, string? message)
    {
        this.ErrorMessage = message;
        this.CutPlaneEdges = array;
    }
}
