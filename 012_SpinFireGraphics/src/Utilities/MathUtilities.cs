using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Utilities
{
    /// <summary>
    /// A circle in space: its center, radius and the normal of its plane.
    /// </summary>
    public struct CircleParameters
    {
        public Point3D Center;
        public double Radius;
        public Vector3D Normal;
    }

    public static partial class MathUtilities
    {
        /// <summary>
        /// The circle through three points (their circumcircle). Returns false when the points
        /// are (nearly) collinear, as no circle passes through them then.
        /// </summary>
        public static bool CreateCircleByThreePoints(in Point3D first, in Point3D second, in Point3D third, out CircleParameters circle)
        {
            circle = default;
            Vector3D a = first - third, b = second - third;
            Vector3D normal = a.Cross(b);
            double normalLengthSquared = normal.LengthSquared();
            if (normalLengthSquared <= Math3DUtilities.Epsilon * a.LengthSquared() * b.LengthSquared())
                return false;

            circle.Center = third + (b * a.LengthSquared() - a * b.LengthSquared()).Cross(normal) / (2 * normalLengthSquared);
            circle.Radius = circle.Center.DistanceTo(third);
            circle.Normal = normal.Normalize();
            return true;
        }

        /// <summary>
        /// The circle through this point and two more, or null when they are collinear.
        /// </summary>
        public static void CircleThroughThreePoints(this Point3D first, Point3D second, Point3D third, out CircleParameters? circle)
            => circle = CreateCircleByThreePoints(first, second, third, out var found) ? found : null;

        public static double GetCircumference(double radius) => CircularGeometry.CircumferenceOf(radius);
    }
}
