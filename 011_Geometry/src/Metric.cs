using SpinFire.LinearAlgebra.Primitives;

internal readonly partial struct Metric : System.IEquatable<Metric>
{
    public readonly Point3D Origin;
	public readonly Vector3D Direction;

    public override bool Equals(object obj)
    {
        // Null or non-Metric objects give false; matches defer to typed Equals.
        return obj is Metric key && Equals(key);
    }

    public bool Equals(Metric other) => Origin == other.Origin && Direction == other.Direction;

    public override int GetHashCode() => Origin.GetHashCode() * 397 ^ Direction.GetHashCode();

    /// <summary>Squared distance from the point to the axis line through Origin along Direction.</summary>
    public double DistanceSquared(in Point3D point) => (point - Origin).Cross(Direction).LengthSquared() / Direction.LengthSquared();

    /// <summary>
    /// True when the two oriented points do not face each other: the other point is not in front
    /// of the first (along its normal), or the first is not in front of the other.
    /// </summary>
    public static bool FacesAway(in Point3D point, in Vector3D normal, in Point3D otherPoint, in Vector3D otherNormal) =>
        (otherPoint - point).Dot(normal) <= 0.0 || (point - otherPoint).Dot(otherNormal) <= 0.0;

    public Metric(in Point3D origin, in Vector3D axisDirection)
    {
        Origin = origin;
        Direction = axisDirection;
    }
}
