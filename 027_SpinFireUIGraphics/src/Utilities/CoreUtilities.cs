using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Core
{
    /// <summary>
    /// Plain geometry helpers the operators share.
    /// </summary>
    public static class CoreUtilities
    {
        /// <summary>
        /// Sets <paramref name="closestPoint"/> to the point of the polyline nearest <paramref name="point"/>
        /// (each segment clamped to its ends); a single point is its own nearest point.
        /// </summary>
        public static void FindClosestPointOnLine(ref Point3D point, Point3D[] polyline, ref Point3D closestPoint)
        {
            if (polyline == null || polyline.Length == 0)
                return;
            closestPoint = polyline[0];
            double best = (point - closestPoint).Length();
            for (int i = 1; i < polyline.Length; i++)
            {
                Vector3D segment = polyline[i] - polyline[i - 1];
                double lengthSquared = segment.Dot(segment);
                double t = lengthSquared > 0 ? System.Math.Max(0, System.Math.Min(1, (point - polyline[i - 1]).Dot(segment) / lengthSquared)) : 0;
                Point3D candidate = polyline[i - 1] + segment * t;
                double distance = (point - candidate).Length();
                if (distance < best)
                {
                    best = distance;
                    closestPoint = candidate;
                }
            }
        }
    }
}
