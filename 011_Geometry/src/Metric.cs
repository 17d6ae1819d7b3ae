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

    public Metric(in Point3D origin, in Vector3D axisDirection)
    {
        Origin = origin;
        Direction = axisDirection;
    }
}
