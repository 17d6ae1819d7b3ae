using SpinFire.UI.Graphics.Models.Geometry;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The coordinate system orientation parameters.
/// </summary>
public sealed class CSOrientationParams
{
    /// <summary>
    /// Gets the X coordinate of the orientation axis.
    /// </summary>
    public float X { get; }

    /// <summary>
    /// Gets the Y coordinate of the orientation axis.
    /// </summary>
    public float Y { get; }

    /// <summary>
    /// Gets the Z coordinate of the orientation axis.
    /// </summary>
    public float Z { get; }

    /// <summary>
    /// Gets the coordinate system axis.
    /// </summary>
    public AxisType Axis { get; }

    /// <summary>
    /// Gets the picking type for the orientation.
    /// </summary>
    public OrientationPickType PickType { get; }

    /// <summary>
    /// Explicit conversion into <seealso cref="UI.Graphics.Models.Geometry.CSOrientationParams"/>.
    /// </summary>
    /// <param name="value">The value.</param>
    public static explicit operator UI.Graphics.Models.Geometry.CSOrientationParams(CSOrientationParams value)
    {
        // The argument order differs from the property order: the axis comes first, then X, Y and
        // Z, then the pick type.
        return new((UI.Graphics.Models.Geometry.AxisType)value.Axis, value.X, value.Y, value.Z, (UI.Graphics.Models.Geometry.CSOrientationParams.OrientationPickType)value.PickType);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CSOrientationParams" /> class.
    /// </summary>
    /// <param name="axis">The coordinate system axis.</param>
    /// <param name="x">The coordinate x axis of orientation.</param>
    /// <param name="y">The coordinate y axis of orientation.</param>
    /// <param name="z">The coordinate z axis of orientation.</param>
    /// <param name="pickType">The picking type for the orientation.</param>
    public CSOrientationParams(AxisType axis = AxisType.X, float x = default, float y = default, float z = default, OrientationPickType pickType = OrientationPickType.None)
    {
        // The defaults give the X axis, a zero vector and no picking. Whether a zero vector is
        // accepted is left to the consumer.
        this.X = x;
        this.Y = y;
        this.Z = z;
        this.Axis = axis;
        this.PickType = pickType;
    }

    /// <summary>
    /// Represents the crientation picking type.
    /// </summary>
    public enum OrientationPickType
    {
        /// <summary>
        /// None selected.
        /// </summary>
        None,

        /// <summary>
        /// Select two points.
        /// </summary>
        Points2,

        /// <summary>
        /// Select three points.
        /// </summary>
        Points3,

        /// <summary>
        /// Select normal.
        /// </summary>
        Normal,

        /// <summary>
        /// Select edge.
        /// </summary>
        Edge,

        /// <summary>
        /// Select axis.
        /// </summary>
        Axis,
    }
}
