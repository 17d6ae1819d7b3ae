using System;
using System.Collections.Generic;
using System.Linq;
using HPS;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;

namespace SpinFire.Graphics.Utilities
{
    public static partial class Math3DUtilities
    {
        /// <summary>
        /// The angle in radians (-PI..PI) that turns this vector onto the other one, positive when
        /// the turn is counterclockwise seen from the tip of the normal.
        /// </summary>
        public static double SignedAngleWith(this Vector3D vector, ref Vector3D other, ref Vector3D normal)
            => Math.Atan2(vector.Cross(other).Dot(normal.Normalize()), vector.Dot(other));

        public static bool LessOrEqual(this float value1, float value2) => ((double)value1).LessOrEqual(value2);

        public static bool GreaterOrEqual(this float value1, float value2) => ((double)value1).GreaterOrEqual(value2);

        /// <summary>The count items from start on.</summary>
        public static T[] Extract<T>(this T[] items, int start, int count)
        {
            var part = new T[count];
            Array.Copy(items, start, part, 0, count);
            return part;
        }

        /// <summary>Whether the points lie in one plane, within the tolerance (collinear points do).</summary>
        public static bool AreCoplanar(this Point3D[] points, double tolerance)
            => points.Length < 4 || points.TryGetFittingPlane(out _, tolerance) || AreCollinear(points.ToHpsPoints(), tolerance);

        /// <summary>
        /// Whether the points are the corners of one axis-aligned box (each coordinate at the
        /// box's least or greatest value, spanning all three axes), as a box's outline is;
        /// box gets the least and greatest corners.
        /// </summary>
        public static bool IsValidRectangularPrizm(this Point[] points, out Point[] box)
        {
            box = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(points, ref box);
            Point min = box[0], max = box[1];
            bool OnBound(float value, float low, float high) => Equal(value, low, CoordinateEpsilon) || Equal(value, high, CoordinateEpsilon);
            return points.Length >= 8
                && !Equal(min.x, max.x, CoordinateEpsilon) && !Equal(min.y, max.y, CoordinateEpsilon) && !Equal(min.z, max.z, CoordinateEpsilon)
                && points.All(p => OnBound(p.x, min.x, max.x) && OnBound(p.y, min.y, max.y) && OnBound(p.z, min.z, max.z));
        }
    }
}
