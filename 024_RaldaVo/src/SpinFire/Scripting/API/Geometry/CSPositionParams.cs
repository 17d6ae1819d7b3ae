using SpinFire.UI.Graphics.Models.Geometry;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The coordinate system position parameters.
/// </summary>
public sealed class CSPositionParams
{
    /// <summary>
    /// Gets the X coordinate.
    /// </summary>
    public float X { get; }

    /// <summary>
    /// Gets the Y coordinate.
    /// </summary>
    public float Y { get; }

    /// <summary>
    /// Gets the Z coordinate.
    /// </summary>
    public float Z { get; }

    /// <summary>
    /// Gets the picking type for the position.
    /// </summary>
    public PositionPickType PickType { get; }

    /// <summary>
    /// Explicit conversion into <seealso cref="UI.Graphics.Models.Geometry.CSPositionParams"/>.
    /// </summary>
    /// <param name="value">The value.</param>
    public static explicit operator UI.Graphics.Models.Geometry.CSPositionParams(CSPositionParams value)
    {
        // All values are copied as they are, and the pick type enum is passed through without
        // mapping.
        return new(value.X, value.Y, value.Z, (UI.Graphics.Models.Geometry.CSPositionParams.PositionPickType)value.PickType);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CSPositionParams" /> class.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="z">The z.</param>
    /// <param name="pickType">The picking type for the position.</param>
    public CSPositionParams(float x = default, float y = default, float z = default, PositionPickType pickType = PositionPickType.None)
    {
        // Defaults give the origin with no picking, that is (0, 0, 0, None).
        this.X = x;
        this.Y = y;
        this.Z = z;
        this.PickType = pickType;
    }
    /// <summary>
    /// Represents the position picking type.
    /// </summary>
    public enum PositionPickType
    {
        /// <summary>
        /// None selected.
        /// </summary>
        None,

        /// <summary>
        /// Select a point.
        /// </summary>
        Point,

        /// <summary>
        /// Select a circle.
        /// </summary>
        Circle
    }
}
