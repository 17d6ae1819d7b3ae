using SpinFire.UI.Graphics.Models.Geometry;
using System.Runtime.ExceptionServices;

namespace SpinFire.Scripting.API.Geometry;

/// <summary>
/// The coordinate system rotation parameters.
/// </summary>
public sealed class CSRotationParams
{
    /// <summary>
    /// Gets the coordinate system rotation axis.
    /// </summary>
    public AxisType Axis { get; }

    /// <summary>
    /// Gets the angle degrees of rotation.
    /// </summary>
    public int Angle { get; }

    /// <summary>
    /// Explicit conversion into <seealso cref="UI.Graphics.Models.Geometry.CSRotationParams"/>.
    /// </summary>
    /// <param name="value">The value.</param>
    public static explicit operator UI.Graphics.Models.Geometry.CSRotationParams(CSRotationParams value)
    {
        // The angle stays in whole degrees, and no range check is done; for example, 450 is passed
        // on unchanged.
        return new((UI.Graphics.Models.Geometry.AxisType)value.Axis, value.Angle);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CSRotationParams" /> class.
    /// </summary>
    /// <param name="axis">The axis.</param>
    /// <param name="angle">The angle degrees of rotation.</param>
    public CSRotationParams(AxisType axis = AxisType.X, int angle = 0)
    {
        this.Axis = axis;
        this.Angle = angle;
    }
}
