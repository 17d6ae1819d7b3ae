using System;

namespace SpinFire.LinearAlgebra.Primitives;

/// <summary>
/// A dictionary key for a direction: the vector's components rounded to whole multiples of the
/// tolerance, so vectors that round alike share a key. Vectors within the tolerance of each other
/// but on both sides of a rounding step get different keys.
/// </summary>
public readonly struct ToleranceKey : IEquatable<ToleranceKey>
{
    private readonly long x;
    private readonly long y;
    private readonly long z;

    public ToleranceKey(ref Vector3D vector, float tolerance)
    {
        x = (long)Math.Round(vector.X / tolerance);
        y = (long)Math.Round(vector.Y / tolerance);
        z = (long)Math.Round(vector.Z / tolerance);
    }

    public bool Equals(ToleranceKey other) => x == other.x && y == other.y && z == other.z;

    public override bool Equals(object obj) => obj is ToleranceKey other && Equals(other);

    public override int GetHashCode()
    {
        unchecked
        {
            return (x.GetHashCode() * 397 ^ y.GetHashCode()) * 397 ^ z.GetHashCode();
        }
    }
}
