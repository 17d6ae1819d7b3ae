using System;
using SpinFire.LinearAlgebra.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows;
using HPS;
using MathNet.Numerics.LinearAlgebra.Double;
using SpinFire.Controls.MessageBox;
using SpinFire.Core.Linq;
using SpinFire.Exchange;
using SpinFire.Graphics.Extensions;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups;
using SpinFire.Visualize.ExtendedHPS;
using SpinFire.Visualize.Utilities;
using Point = HPS.Point;
using Vector = HPS.Vector;

namespace SpinFire.Graphics.Utilities
{
    public static partial class Math3DUtilities
    {
        /// <summary>
        /// The value of epsilon. Floating point numbers must be less than
        /// this value in order to be considered equal to zero.
        /// </summary>
        public const double Epsilon = 1.0e-9f;

        private const double EpsilonSquared = Epsilon * Epsilon;

        /// <summary>
        /// The value of coordinate epsilon.
        /// </summary>
        public const double CoordinateEpsilon = 1.0e-7f;

        /// <summary>
        /// The value of the collinear epsilon.
        /// </summary>
        public const double CollinearEpsilon = 1.0e-6;

        /// <summary>
        /// The coplanar epsilon.
        /// </summary>
        public const double CoplanarEpsilon = 1.0e-5f;

        /// <summary>
        /// The perpendicular epsilon.
        /// </summary>
        public const double PerpendicularEpsilon = 1.0e-5f;

        /// <summary>
        /// The relative epsilon.
        /// </summary>
        public const double RelativeEpsilon = 1.0e-5;

        /// <summary>
        /// The corner angle threshold
        /// </summary>
        public const float CornerAngleThreshold = 0.9f;

        /// <summary>
        /// The polyline arc radius ratio
        /// </summary>
        public const double PolylineArcRadiusRatio = 0.12f;

        // The two lines are almost collinear. A value close to 0 represents
        // that they are exactly collinear, and a value close to 1 represents
        // the two lines are exactly perpendicular.
        private const double CollinearPerpendicularTolerance = 1.0e-6;

        // Arc Segment Detection threshold angles.
        private const double MinAngleLimit = 40d * System.Math.PI / 180;
        private const double MaxAngleLimit = 120 * System.Math.PI / 180;

        private static double Clamp(double value, double min, double max)
        {
            if (value < min)
            {
                value = min;
            }

            if (value > max)
            {
                value = max;
            }
            return value;
        }

        /// <summary>
        /// Returns the maximum value out of the two. 
        /// </summary>
        /// <param name="x">The float value to be compared against</param>
        /// <param name="y">The other float value to be compared against</param>
        /// <returns>The maximum value out of the two</returns>
        public static float MaxAbs(float x, float y)
        {
            return System.Math.Abs(x) >= System.Math.Abs(y) ? x : y;
        }

        /// <summary>
        /// Sets the values. 
        /// </summary>
        /// <param name="vector">The vector to be set</param>
        /// <param name="array">The array containing the values</param>
        /// <param name="index">The index in the warray at which the value will be stored</param>
        public static void SetValues(ref Vector vector, float[] array, int index)
        {
            vector.x = array[index];
            vector.y = array[index + 1];
            vector.z = array[index + 2];
        }

        /// <summary>
        /// Sets the values using the specified point.
        /// </summary>
        /// <param name="point">The point</param>
        /// <param name="array">The array.</param>
        /// <param name="index">The index.</param>
        public static void SetValues(ref Point point, float[] array, int index)
        {
            point.x = array[index];
            point.y = array[index + 1];
            point.z = array[index + 2];
        }

        /// <summary>
        /// A function that determines whether the given float numbers are almost equal.
        /// </summary>
        /// <param name="value1">The float to be checked</param>
        /// <param name="value2">Float number to check against</param>
        /// <param name="maxDiff">Representation of how much uncertainty can or cannot be tolerated</param>
        /// <returns>
        /// <c>true</c> if the float numbers are almost equal; <c>false</c> if they aren't
        /// </returns>
        public static bool Equal(this float value1, float value2, double maxDiff = Epsilon)
        {
            return AlmostEqualRelativeOrAbsolute(value1, value2, maxDiff);
        }

        /// <summary>
        /// Equals the specified value1.
        /// </summary>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        /// <param name="maxDiff">The maximum difference.</param>
        /// <returns></returns>
        public static bool Equal(this double value1, double value2, double maxDiff = Epsilon)
        {
            return AlmostEqualRelativeOrAbsolute(value1, value2, maxDiff);
        }

        /// <summary>
        /// Whether two points lie within maxDiff of each other.
        /// </summary>
        public static bool Equal(this Point point1, Point point2, double maxDiff = Epsilon)
        {
            return (point1 - point2).Length() <= maxDiff;
        }

        /// <summary>
        /// Determines if one double is less than or equal to another
        /// </summary>
        /// <param name="value1">The first double.</param>
        /// <param name="value2">The second double.</param>
        /// <returns>
        /// true if value1 is less than or equal to value2. false otherwise.
        /// </returns>
        public static bool LessOrEqual(this double value1, double value2)
        {
            if (value1 <= value2)
            {
                return true;
            }

            var absDiff = System.Math.Abs(value1 - value2);
            if (absDiff <= Epsilon)
            {
                return true;
            }

            // Counts as equal within the same absolute or relative tolerance as
            // AlmostEqualRelativeOrAbsolute.
            return absDiff <= RelativeEpsilon * System.Math.Max(System.Math.Abs(value1), System.Math.Abs(value2));
        }

        /// <summary>
        /// Determines if one double is less than another
        /// </summary>
        /// <param name="value1">The first double.</param>
        /// <param name="value2">The second double.</param>
        /// <returns>
        /// true if value1 is less than value2. false otherwise.
        /// </returns>
        public static bool Less(this double value1, double value2)
        {
            if (value1 >= value2)
            {
                return false;
            }

            var absDiff = System.Math.Abs(value1 - value2);
            if (absDiff <= Epsilon)
            {
                return false;
            }

            // Strict only when the gap exceeds both tolerances, so Less is never true for values
            // that Equal treats as equal.
            return absDiff > RelativeEpsilon * System.Math.Max(System.Math.Abs(value1), System.Math.Abs(value2));
        }

        /// <summary>
        /// Determines if one double is greater than or equal to another
        /// </summary>
        /// <param name="value1">The first double.</param>
        /// <param name="value2">The second double.</param>
        /// <returns>
        /// true if value1 is greater than or equal value2. false otherwise.
        /// </returns>
        public static bool GreaterOrEqual(this double value1, double value2)
        {
            if (value1 >= value2)
            {
                return true;
            }

            var absDiff = System.Math.Abs(value1 - value2);
            if (absDiff <= Epsilon)
            {
                return true;
            }

            return absDiff <= RelativeEpsilon * System.Math.Max(System.Math.Abs(value1), System.Math.Abs(value2));
        }

        /// <summary>
        /// Determines if one double is greater than another
        /// </summary>
        /// <param name="value1">The first double.</param>
        /// <param name="value2">The second double.</param>
        /// <returns>
        /// true if value1 is greater than value2. false otherwise.
        /// </returns>
        public static bool Greater(this double value1, double value2)
        {
            if (value1 <= value2)
            {
                return false;
            }

            var absDiff = System.Math.Abs(value1 - value2);
            if (absDiff <= Epsilon)
            {
                return false;
            }

            return absDiff > RelativeEpsilon * System.Math.Max(System.Math.Abs(value1), System.Math.Abs(value2));
        }

        /// <summary>
        /// Determines if two vectors are equal.
        /// </summary>
        internal static bool EqualVectors(Vector v1, Vector v2)
        {
            return AlmostEqualRelativeOrAbsolute(v1.x, v2.x, Epsilon) &&
                   AlmostEqualRelativeOrAbsolute(v1.y, v2.y, Epsilon) &&
                   AlmostEqualRelativeOrAbsolute(v1.z, v2.z, Epsilon);
        }

        /// <summary>
        /// Determines if two points are equal.
        /// </summary>
        internal static bool EqualPoints(Point p1, Point p2, double epsilon = RelativeEpsilon)
        {
            return AlmostEqualRelativeOrAbsolute(p1.x, p2.x, epsilon) &&
                   AlmostEqualRelativeOrAbsolute(p1.y, p2.y, epsilon) &&
                   AlmostEqualRelativeOrAbsolute(p1.z, p2.z, epsilon);
        }

        /// <summary>
        /// Determines if two arrays of points are equal.
        /// </summary>
        internal static bool EqualPoints(Point[] a, Point[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }

            for (var i = 0; i < a.Length; i++)
            {
                if (!EqualPoints(a[i], b[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks if the given subline is contained in the given line.
        /// Also checks if the points in the sublines are exactly the same and in order
        /// relative to each other.
        /// </summary>
        /// <param name="subline">The subline.</param>
        /// <param name="line">The line.</param>
        /// <returns></returns>
        public static bool IsSubline(Point[] subline, Point[] line)
        {
            // Each subline point must match some line point whose index differs by one from the
            // previous match. This allows either direction, but the first match found fixes the
            // index.
            int lineStartIndex = int.MaxValue;
            bool isSubset = false;
            foreach (var point in subline)
            {
                for (int i = 0; i < line.Length; i++)
                {
                    if (EqualPoints(point, line[i]))
                    {
                        if (lineStartIndex == int.MaxValue || System.Math.Abs(lineStartIndex - i) == 1)
                        {
                            lineStartIndex = i;
                            isSubset = true;
                            break;
                        }
                    }
                    // Reset on every point that fails, so a match counts only if the loop breaks
                    // on it.
                    isSubset = false;

                }

                if (!isSubset)
                {
                    break;
                }
            }

            return isSubset;
        }
        private static bool IsSamePoint(Point p1, Point p2)
        {
            // Absolute per-axis test with no relative part, unlike EqualPoints.
            return System.Math.Abs(p1.x - p2.x) < RelativeEpsilon &&
                  System.Math.Abs(p1.y - p2.y) < RelativeEpsilon &&
                  System.Math.Abs(p1.z - p2.z) < RelativeEpsilon;
        }

        private static bool ContainsPoint(Point[] line, Point point)
        {
            foreach (var comparisonPoint in line)
            {
                if (IsSamePoint(comparisonPoint, point))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Radii count as the same arc when both lie within 12% of their mean. For example, 10 and
        /// 11 have a mean of 10.5 and a tolerance of 1.26, so they match. Two zeros never match,
        /// because 0 &lt; 0 is false.
        /// </summary>
        private static bool IsCoincident(float radiusA, float radiusB)
        {
            var averageRadii = (radiusA + radiusB) / 2;
            var coincidentRadiusTolerance = averageRadii * PolylineArcRadiusRatio;

            return System.Math.Abs(averageRadii - radiusA) < coincidentRadiusTolerance &&
                   System.Math.Abs(averageRadii - radiusB) < coincidentRadiusTolerance;
        }
        private static void ExplodeLinePoints(Point[] line, float[] curveRadii, int firstPoint,
            int lastPoint, ref bool[] explodePoints)
        {
            // line does not have three consecutive points, skip
            if (lastPoint - firstPoint - 1 < 3)
            {
                return;
            }
            // Skip first three and last three
            for (int k = firstPoint + 3; k < lastPoint; k++)
            {
                // An arc is found when three consecutive radii match. A split is marked before it,
                // the run is extended while radii still match the first one, and a split is marked
                // where the run ends.
                var radiusAtCurrentPoint = curveRadii[k - 2];
                var radiusAtNextPoint = curveRadii[k - 1];
                var radiusAtNextNextPoint = curveRadii[k];
                if (IsCoincident(radiusAtCurrentPoint, radiusAtNextPoint) &&
                   IsCoincident(radiusAtCurrentPoint, radiusAtNextNextPoint)) //curve detected
                {
                    var currentPointIndex = k - 3;
                    explodePoints[currentPointIndex] = true;// explode
                    k++;
                    while (k < lastPoint)
                    {
                        if (!IsCoincident(radiusAtCurrentPoint, curveRadii[k]))
                        {
                            break;
                        }
                        k++;
                    }
                    var beforeLastPointIndex = k;
                    explodePoints[beforeLastPointIndex] = true; //explode
                    k = k + 2;
                }
            }
        }
        public static List<Point> EliminateDuplicateAndCollinearPoints(Point[] points)
        {
            var pointList = new List<Point>(points);
            if (pointList.Count < 2)
            {
                return pointList;
            }
            // Drops consecutive duplicates first, so that the collinear test never sees a
            // zero-length vector.
            pointList = pointList.Where((p, ind) => ind == 0 || !EqualPoints(pointList[ind], pointList[ind - 1])).ToList();
            if (pointList.Count > 2)
            {
                var previous = pointList[pointList.Count - 1];
                var current = pointList[pointList.Count - 2];
                var currentVector = (current - previous);
                // Scans backwards, keeping 'previous' as the last kept point. A middle point is
                // removed when the segments on either side of it are collinear.
                for (int ind = pointList.Count - 3; ind >= 0; ind--)
                {
                    var next = pointList[ind];
                    var nextVector = (next - current);
                    if (IsCollinear(currentVector, nextVector, CollinearEpsilon))
                    {
                        pointList.RemoveAt(ind + 1);
                        // The path went out and came straight back (A-B-A), so the returning point
                        // is removed too and the scan resumes from the point before it.
                        if (EqualPoints(previous, next))
                        {
                            pointList.RemoveAt(ind);
                            if (ind > 0)
                            {
                                next = pointList[ind - 1];
                                currentVector = (next - previous);
                                ind--;
                            }
                        }
                    }
                    else
                    {
                        previous = current;
                        currentVector = nextVector;
                    }
                    current = next;
                }
                //Check if last and first points are collinear
                if (pointList.Count > 2 && EqualPoints(pointList.First(), pointList.Last()))
                {
                    previous = pointList[0];
                    current = pointList[pointList.Count - 2];
                    currentVector = current - previous;
                    var nextVector = pointList[1] - current;

                    if (IsCollinear(currentVector, nextVector, CollinearEpsilon))
                    {
                        pointList[0] = current;
                        pointList.RemoveAt(pointList.Count - 1);
                    }
                }
            }
            return pointList;
        }

        private static bool ExplodeBSplineLine(Point[] line, SegmentKey segmentKey)
        {
            var lineList = EliminateDuplicateAndCollinearPoints(line);
            line = lineList.ToArray();
            // Fewer than four points after cleanup is not split, and false tells the caller to
            // keep the original line.
            if (line.Length < 4)
            {
                return false;
            }
            if (line.IsValidRectangularPrizm(out _))
            {
                return false;
            }
            var curveRadii = new float[line.Length];

            //First calculate the curvatures on first form through third from the end
            //Skip first and last point. 
            var lastIndex = line.Length - 1;
            // curveRadii[k] is the radius of the circle through points k-1, k and k+1. Collinear
            // triples give 0, and the end points keep 0 unless the line is closed.
            for (int k = 1; k < lastIndex; k++)
            {
                var firstPoint = line[k - 1].ToPoint3D();
                var secondPoint = line[k].ToPoint3D();
                var thirdPoint = line[k + 1].ToPoint3D();
                firstPoint.CircleThroughThreePoints(secondPoint, thirdPoint, out var geometryCircle3D);
                curveRadii[k] = (float)(geometryCircle3D?.Radius ?? 0);
            }

            if (EqualPoints(line[0], line[lastIndex]))
            {
                var lastPoint = line[lastIndex - 1].ToPoint3D();
                var firstPoint = line[0].ToPoint3D();
                var secondPoint = line[1].ToPoint3D();
                lastPoint.CircleThroughThreePoints(firstPoint, secondPoint, out var geometryCircle3D);
                var radius = (float)(geometryCircle3D?.Radius ?? 0);
                curveRadii[0] = radius;
                curveRadii[lastIndex] = radius;
                // Check if the curve exist in last two points or first two points
                if (IsCoincident(curveRadii[lastIndex - 1], curveRadii[lastIndex])
                    || IsCoincident(curveRadii[0], curveRadii[1]))
                {
                    for (int ind = 1; ind < lastIndex; ind++)
                    {
                        //Remove explode point at the end if curve detected from end, truncate the line array.
                        if (!IsCoincident(curveRadii[ind - 1], curveRadii[ind]))
                        {
                            var pointIndex = ind;
                            lineList.RemoveAt(lastIndex);
                            lineList = lineList.Skip(pointIndex)
                                                  .Concat(lineList.Take(pointIndex))
                                                  .ToList();
                            lineList.Add(lineList.First());
                            line = lineList.ToArray();
                            var curveRadiiList = new List<float>(curveRadii);
                            curveRadiiList.RemoveAt(lastIndex);
                            curveRadiiList = curveRadiiList.Skip(pointIndex)
                                                 .Concat(curveRadiiList.Take(pointIndex))
                                                 .ToList();
                            curveRadiiList.Add(curveRadiiList.First());
                            curveRadii = curveRadiiList.ToArray();
                            break;
                        }
                    }
                }
            }
            var explodePoints = new bool[line.Length];
            var firstExplodePoint = (line[1] - line[0]).Normalize(false);
            var segmentStart = 0;
            for (int k = 1; k < line.Length - 1; k++)
            {
                var secondExplodePoint = (line[k + 1] - line[k]).Normalize(false);
                // A |dot| below 0.9 between successive unit directions, about 26 degrees or more
                // either way, is a corner. Reversals with a dot near -1 are not corners.
                if (System.Math.Abs(firstExplodePoint.Dot(secondExplodePoint)) < CornerAngleThreshold) //Corner detected
                {
                    explodePoints[k] = true;
                    ExplodeLinePoints(line, curveRadii, segmentStart, k, ref explodePoints);
                    segmentStart = k;
                }
                firstExplodePoint = secondExplodePoint;
            }

            // Check if curve exist between first and last two points
            ExplodeLinePoints(line, curveRadii, segmentStart, line.Length - 1, ref explodePoints);
            explodePoints[line.Length - 1] = true;
            // All the points with explodePoint = true are exploded.
            segmentStart = 0;
            // Emits one line per pair of consecutive split points. Neighbouring pieces share their
            // end point.
            for (int k = 1; k < line.Length; k++)
            {
                if (explodePoints[k])
                {
                    int count = k - segmentStart + 1;
                    segmentKey.InsertLine(line.Extract(segmentStart, count));
                    segmentStart = k;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks whether every point of the second array exists in the first array.
        /// </summary>
        /// <param name="points1">The list of points to check against</param>
        /// <param name="points2">The list of points to look for in the first array</param>
        /// <returns>
        ///   <c>true</c> if all points of the second array exist in the first
        /// </returns>
        public static bool SubsetOf(Point[] points1, Point[] points2)
        {
            foreach (var point in points2)
            {
                if (!ContainsPoint(points1, point))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether [is almost equal relative or absolute] [the specified value1].
        /// </summary>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        /// <param name="maxDiff">The maximum difference.</param>
        /// <param name="maxRelDiff">The maximum relative difference.</param>
        /// <returns>
        /// <c>true</c> if [is almost equal relative or absolute] [the specified value1]; otherwise, <c>false</c>.
        /// </returns>
        public static bool AlmostEqualRelativeOrAbsolute(double value1, double value2, double maxDiff = Epsilon, double maxRelDiff = RelativeEpsilon)
        {
            // Check if the numbers are really close -- needed when comparing numbers near zero.
            double diff = System.Math.Abs(value1 - value2);
            // An absolute check near zero, then a relative one. For example, 1000 and 1000.005
            // differ by 0.005, which is at most 1e-5 * 1000 = 0.01, so they are equal.
            if (diff <= maxDiff)
            {
                return true;
            }

            // Otherwise fall back to Knuth's algorithm
            return diff <= maxRelDiff * System.Math.Max(System.Math.Abs(value1), System.Math.Abs(value2));
        }

        /// <summary>
        /// Creates a matrix that rotates about the given axis through the given origin.
        /// </summary>
        /// <param name="axis">The rotation axis.</param>
        /// <param name="origin">The point the axis passes through.</param>
        /// <param name="degrees">The rotation angle in degrees.</param>
        /// <returns></returns>
        public static HPS.MatrixKit RotateOffAxis(Vector axis, Point origin, float degrees)
        {
            return HPS.MatrixKit.GetDefault()
                        .Translate(-origin.x, -origin.y, -origin.z)
                        .RotateOffAxis(axis, degrees)
                        .Translate(origin.x, origin.y, origin.z);
        }

        /// <summary>
        /// Signeds the distance.
        /// </summary>
        /// <param name="a">Point a from start point.</param>
        /// <param name="b">Point b.</param>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        public static float SignedDistance(Point a, Point b, Vector direction)
        {
            return (b - a).Dot(direction);
        }

        /// <summary>
        /// Determines whether the specified first edge points is neighbor.
        /// </summary>
        /// <param name="firstEdgePoints">The first edge points.</param>
        /// <param name="secondEdgepoints">The second edgepoints.</param>
        /// <returns></returns>
        public static bool IsNeighbor(Point[] firstEdgePoints, Point[] secondEdgepoints, out Point[] edgeEndPoints)
        {
            if (EqualPoints(firstEdgePoints[0], secondEdgepoints[0]))
            {
                edgeEndPoints = new[] { firstEdgePoints[firstEdgePoints.Length - 1], firstEdgePoints[0], secondEdgepoints[secondEdgepoints.Length - 1] };
                return true;
            }

            if (EqualPoints(firstEdgePoints[firstEdgePoints.Length - 1], secondEdgepoints[0]))
            {
                edgeEndPoints = new[] { firstEdgePoints[0], firstEdgePoints[firstEdgePoints.Length - 1], secondEdgepoints[secondEdgepoints.Length - 1] };
                return true;
            }
            if (EqualPoints(firstEdgePoints[0], secondEdgepoints[secondEdgepoints.Length - 1]))
            {
                edgeEndPoints = new[] { firstEdgePoints[firstEdgePoints.Length - 1], firstEdgePoints[0], secondEdgepoints[0] };
                return true;
            }

            if (EqualPoints(firstEdgePoints[firstEdgePoints.Length - 1], secondEdgepoints[secondEdgepoints.Length - 1]))
            {
                edgeEndPoints = new[] { firstEdgePoints[0], firstEdgePoints[firstEdgePoints.Length - 1], secondEdgepoints[0] };
                return true;
            }

            edgeEndPoints = null;
            return false;
        }

        /// <summary>
        /// Determines whether a point is on a singly infinite line.
        /// </summary>
        /// <param name="point">The point to be checked</param>
        /// <param name="line">The start point and a second point giving the direction of the line</param>
        /// <param name="epsilonSquared">The uncertainty squared</param>
        /// <returns>
        ///   <c>true</c> if the point is on a the line; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsPointOnSinglyInfiniteLine(Point point, Point[] line, double epsilonSquared = EpsilonSquared)
        {
            var linek = line[0];
            var direction = line[1] - linek;
            var orig = point - linek;

            double distance2;
            // Behind the start point, the distance is to the start point itself, so this is a ray
            // rather than an infinite line.
            if (direction.Dot(orig) < 0)
            {
                // Degenerate case of linear portion
                distance2 = orig.LengthSquared();
            }
            else
            {
                var vecInner = orig - direction * orig.Dot(direction) / (float)direction.LengthSquared();
                distance2 = vecInner.LengthSquared();
            }

            return distance2 <= epsilonSquared;
        }

        /// <summary>
        /// Determines which point on the line segment is closest to another point.
        /// </summary>
        /// <param name="targetPoint">The point from which the distance is calculated.</param>
        /// <param name="linePoints">The point on the line of which the closest.</param>
        /// <param name="closestPoint">Location on the line that is closest to the <paramref name="targetPoint"/>/</param>
        /// <returns>
        /// <c>true</c> if successful; <c>false</c> otherwise.
        /// </returns>
        public static bool PointToClosestLine(Point targetPoint, Point[] linePoints, out Point closestPoint)
        {
            if (linePoints.Length != 2)
            {
                closestPoint = Point.Origin();
                return false;
            }
            var lineVector = linePoints[1] - linePoints[0];
            var linePointTotargetPoint = targetPoint - linePoints[0];
            // Projects onto the infinite line; the closest point is not clamped to the segment
            // ends.
            var test = linePointTotargetPoint - lineVector * (float)(linePointTotargetPoint.Dot(lineVector) / lineVector.LengthSquared());
            closestPoint = targetPoint - test;
            return true;
        }

        public static bool AutoCompletePolygon(Key componentKey, List<Point> visitedPoints, GraphicsModel graphicsModel, GraphicsView graphicsView)
        {
            if (visitedPoints.Count < 3)
            {
                return false;
            }

            if (graphicsModel.Type == GraphicsModel.GraphicsModelType.Markup)
            {
                var trimmedMarkupResult = new List<Point[]>();
                var trimSuccess = TrimMarkup(visitedPoints, trimmedMarkupResult, graphicsView, 0);
                if (trimSuccess)
                {
                    visitedPoints.Clear();
                    visitedPoints.AddRange(trimmedMarkupResult[0]);
                    return true;
                }
                return false;
            }

            // Line edges are searched two levels above the component.
            componentKey.Owner().Owner().Find(Search.Type.Line, Search.Space.SegmentAndAllSubsegments, out var searchResults);

            using (var searchResultsIt = searchResults.GetIterator())
            {

                var alreadyVisitedPoints = new List<Point>();
                foreach (var visitedPoint in visitedPoints)
                {
                    alreadyVisitedPoints.Add(visitedPoint);
                }
                var unvisitedEdges = new List<Point[]>();

                var component = graphicsModel.GetComponentFromKey(componentKey);
                var netModelMatrix = MatrixKit.GetDefault();
                if (component != null)
                {
                    HPS.Component.GetKeyPath(component)[0].ShowNetModellingMatrix(out netModelMatrix);
                }

                while (searchResultsIt.IsValid())
                {
                    var key = searchResultsIt.GetItem();
                    if (key.Type() != HPS.Type.LineKey)
                    {
                        searchResultsIt.Next();
                        continue;
                    }
                    var lineKey = new LineKey(key);
                    lineKey.ShowPoints(out var candidateEdgePoints);
                    candidateEdgePoints = netModelMatrix.Transform(candidateEdgePoints);
                    alreadyVisitedPoints.AddRange(candidateEdgePoints);
                    // Edges not coplanar with the points already picked are ignored.
                    var combinedPoints = alreadyVisitedPoints.ToPoint3Ds();

                    foreach (var p in candidateEdgePoints)
                    {
                        alreadyVisitedPoints.RemoveAt(alreadyVisitedPoints.Count - 1);
                    }
                    if (!combinedPoints.AreCoplanar(RelativeEpsilon))
                    {
                        searchResultsIt.Next();
                        continue;
                    }

                    if (!IsSubline(candidateEdgePoints, alreadyVisitedPoints.ToArray()))
                    {
                        bool isDuplicateRing = false;
                        foreach (var comparisonEdge in unvisitedEdges)
                        {
                            if (EqualPoints(comparisonEdge[0], candidateEdgePoints[0])
                                && EqualPoints(comparisonEdge[comparisonEdge.Length - 1], candidateEdgePoints[candidateEdgePoints.Length - 1])
                                || EqualPoints(comparisonEdge[0], candidateEdgePoints[candidateEdgePoints.Length - 1])
                                && EqualPoints(comparisonEdge[comparisonEdge.Length - 1], candidateEdgePoints[0]))
                            {
                                isDuplicateRing = true;
                                break;
                            }
                        }

                        if (!isDuplicateRing)
                        {
                            unvisitedEdges.Add(candidateEdgePoints);
                        }
                    }
                    searchResultsIt.Next();
                }
                var alreadyCheckedEdges = new List<Point[]>();
                foreach (var visitedPoint in unvisitedEdges)
                {
                    alreadyCheckedEdges.Add(visitedPoint);
                }
                // Edges that are sublines of another edge are dropped, keeping the longer one.
                for (int i = 0; i < alreadyCheckedEdges.Count; i++)
                {
                    for (int k = i + 1; k < alreadyCheckedEdges.Count; k++)
                    {
                        if (IsSubline(alreadyCheckedEdges[i], alreadyCheckedEdges[k]))
                        {
                            unvisitedEdges.Remove(alreadyCheckedEdges[i]);
                        }
                        else if (IsSubline(alreadyCheckedEdges[k], alreadyCheckedEdges[i]))
                        {
                            unvisitedEdges.Remove(alreadyCheckedEdges[k]);
                        }
                    }
                }
                var indexTrack = new List<int>();
                if (PolygonSearch(alreadyVisitedPoints[0], alreadyVisitedPoints[alreadyVisitedPoints.Count - 1], alreadyVisitedPoints, unvisitedEdges, indexTrack) == 1)
                {
                    visitedPoints.Clear();
                    visitedPoints.AddRange(alreadyVisitedPoints);
                    return true;
                }
            }
            return false;
        }
        private static bool TrimMarkup(List<Point> visitedPointsList, List<Point[]> visitedEdges, GraphicsView graphicsView, int iterationCount)
        {
            iterationCount++;

            // The recursion depth is capped at 10 and stops once one closed outline is found.
            if (visitedEdges.Count > 1 || iterationCount > 10)
            {
                // does not provide stable trim edges based on HPS point selction
                return false;
            }

            var edgeStartPoint = visitedPointsList[0];
            var edgeEndPoint = visitedPointsList[visitedPointsList.Count - 1];

            var selectionOptionsKit = new SelectionOptionsKit();
            selectionOptionsKit.SetRelatedLimit(int.MaxValue)
                               .SetInternalLimit(int.MaxValue)
                               .SetSorting(Selection.Sorting.Default)
                               .SetLevel(Selection.Level.Entity)
                               .SetAlgorithm(Selection.Algorithm.Analytic);

            graphicsView.WindowKey.GetSelectionControl().SelectByPoint(
                                    graphicsView.GetWindowPointFromObjectPoint(new HPS.ObjectPoint(edgeEndPoint)),
                                    selectionOptionsKit, out var selectionResults);

            using (var selectionResultsIterator = selectionResults.GetIterator())
            {
                while (selectionResultsIterator.IsValid())
                {
                    using (var selectionItem = selectionResultsIterator.GetItem())
                    {
                        if (selectionItem.ShowSelectedItem(out var selectedItem))
                        {
                            Point edgeStartPointFromClickPoint;
                            Point edgeEndPointFromClickPoint;

                            if (selectedItem.Type() != HPS.Type.LineKey)
                            {
                                selectionResultsIterator.Next();
                                continue;
                            }

                            new LineKey(selectedItem).ShowPoints(out var candidateEdgePoints);
                            edgeStartPointFromClickPoint = candidateEdgePoints[0];
                            edgeEndPointFromClickPoint = candidateEdgePoints[candidateEdgePoints.Length - 1];

                            //if clicked end point is equal to annotation start point and edge first point is equal to annotation end point
                            if (EqualPoints(edgeEndPoint, edgeStartPointFromClickPoint) && EqualPoints(edgeStartPoint, edgeEndPointFromClickPoint))
                            {
                                for (var i = 1; i < candidateEdgePoints.Length; i++)
                                {
                                    visitedPointsList.Add(candidateEdgePoints[i]);
                                }
                            }
                            //if clicked end point is equal to annotation start point and edge end point is equal to annotation end point
                            else if (EqualPoints(edgeEndPoint, edgeEndPointFromClickPoint) && EqualPoints(edgeStartPoint, edgeStartPointFromClickPoint))
                            {
                                for (int i = candidateEdgePoints.Length - 2; i >= 0; i--)
                                {
                                    visitedPointsList.Add(candidateEdgePoints[i]);
                                }
                            }
                            //if clicked end point is equal to annotation start point, check if started from same point
                            else if (EqualPoints(edgeEndPoint, edgeStartPointFromClickPoint))
                            {
                                //if line has not been visited yet
                                if (!visitedPointsList.Any(a => EqualPoints(a, edgeEndPointFromClickPoint)))
                                {
                                    for (var i = 1; i < candidateEdgePoints.Length; i++)
                                    {
                                        visitedPointsList.Add(candidateEdgePoints[i]);
                                    }
                                }
                                else//if visited, skip
                                {
                                    selectionResultsIterator.Next();
                                    continue;
                                }
                            }
                            //if clicked end point is equal to annotation start point, check if started from same point
                            else if (EqualPoints(edgeEndPoint, edgeEndPointFromClickPoint))
                            {
                                //if line has not been visited yet
                                if (!visitedPointsList.Any(a => EqualPoints(a, edgeStartPointFromClickPoint)))
                                {
                                    for (int i = candidateEdgePoints.Length - 2; i >= 0; i--)
                                    {
                                        visitedPointsList.Add(candidateEdgePoints[i]);
                                    }
                                }
                                else // skip
                                {
                                    selectionResultsIterator.Next();
                                    continue;
                                }
                            }
                            else
                            {
                                selectionResultsIterator.Next();
                                continue;
                            }

                            // if start and end positions are same, 
                            // means that it is reached an end of a surface,
                            // then add edge to edge list and continue next point, otherwise recursively call this method
                            if (EqualPoints(visitedPointsList[0], visitedPointsList[visitedPointsList.Count - 1]))
                            {
                                visitedEdges.Add(visitedPointsList.ToArray());
                                // After a closed loop is recorded, the points just appended are
                                // removed again, so the caller's list is restored.
                                visitedPointsList.RemoveRange(visitedPointsList.Count - candidateEdgePoints.Length + 1, candidateEdgePoints.Length - 1);
                            }
                            else
                            {
                                TrimMarkup(visitedPointsList, visitedEdges, graphicsView, iterationCount);
                                visitedPointsList.RemoveRange(visitedPointsList.Count - candidateEdgePoints.Length + 1, candidateEdgePoints.Length - 1);

                            }
                        }
                    }
                    selectionResultsIterator.Next();
                }
            }
            selectionResults.Dispose();
            return visitedEdges.Count == 1;
        }

        /// <summary>
        /// Depth-first search for edges that close the path from end back to start. indexTrack
        /// stops edge reuse, and on failure the appended points are removed.
        /// </summary>
        public static int PolygonSearch(Point start, Point end, List<Point> currentPath, List<Point[]> unvisitedEdges, List<int> indexTrack)
        {
            int result = 0;
            if (EqualPoints(start, end))
            {
                return result + 1;
            }

            for (int i = 0; i < unvisitedEdges.Count; i++)
            {
                if (indexTrack.Contains(i))
                {
                    continue;
                }

                var edgePoints = unvisitedEdges[i];
                // An edge running directly between start and end closes the polygon.
                if (EqualPoints(edgePoints[0], start) && EqualPoints(edgePoints[edgePoints.Length - 1], end))
                {
                    indexTrack.Add(i);
                    for (int k = edgePoints.Length - 2; k >= 0; k--)
                    {
                        currentPath.Add(edgePoints[k]);
                    }
                    return result + 1;
                }
                else if (EqualPoints(edgePoints[edgePoints.Length - 1], start) && EqualPoints(edgePoints[0], end))
                {
                    indexTrack.Add(i);
                    for (int k = 1; k < edgePoints.Length; k++)
                    {
                        currentPath.Add(edgePoints[k]);
                    }
                    return result + 1;
                }

                if (EqualPoints(end, edgePoints[0]))
                {
                    indexTrack.Add(i);
                    // Remember the path length before adding the edgePoints
                    int prevCount = currentPath.Count;
                    // Add edgePoints from 1 to n
                    for (int k = 1; k < edgePoints.Length; k++)
                    {
                        currentPath.Add(edgePoints[k]);
                    }
                    result += PolygonSearch(start, edgePoints[edgePoints.Length - 1], currentPath, unvisitedEdges, indexTrack);
                    // Success is a result of exactly 1, so several partial successes summed would
                    // count as failure.
                    if (result != 1)
                    {
                        for (int k = currentPath.Count - 1; k > prevCount - 1; k--)
                        {
                            currentPath.RemoveAt(k);
                        }
                    }
                    else
                    {
                        return result;
                    }
                }
                else if (EqualPoints(end, edgePoints[edgePoints.Length - 1]))
                {
                    indexTrack.Add(i);
                    // Remember the path length before adding the edgePoints
                    int prevCount = currentPath.Count;
                    for (int k = edgePoints.Length - 2; k >= 0; k--)
                    {
                        currentPath.Add(edgePoints[k]);
                    }
                    result += PolygonSearch(start, edgePoints[0], currentPath, unvisitedEdges, indexTrack);
                    if (result != 1)
                    {
                        for (int k = currentPath.Count - 1; k > prevCount - 1; k--)
                        {
                            currentPath.RemoveAt(k);
                        }
                    }
                    else
                    {
                        return result;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the unitized triangle normal.
        /// </summary>
        /// <returns>Unitized triangle normal.</returns>
        /// <param name="point1">first point.</param>
        /// <param name="point2">second point.</param>
        /// <param name="point3">third point.</param>
        public static Vector TriangleNormal(Point point1, Point point2, Point point3)
        {
            // Built from edges p2-p1 and p3-p2; the winding gives the same direction as (p2-p1) x
            // (p3-p1).
            Vector qpCrossrs = point2 - point1;
            qpCrossrs = qpCrossrs.Cross(point3 - point2);
            return qpCrossrs.Normalize(false);
        }

        /// <summary>
        /// Normal from the first three points only.
        /// </summary>
        public static Vector TriangleNormal(Point[] triangle)
        {
            return TriangleNormal(triangle[0], triangle[1], triangle[2]);
        }

        public static double TriangleArea(Point[] triangle)
        {
            return TriangleArea(triangle[0], triangle[1], triangle[2]);
        }

        /// <summary>
        /// Determines the area of the given triangle. The points are passed in different parameters.
        /// </summary>
        /// <returns>The triangle area.</returns>
        /// <param name="point1">first point.</param>
        /// <param name="point2">second point.</param>
        /// <param name="point3">third point.</param>
        public static double TriangleArea(Point point1, Point point2, Point point3)
        {
            const double half = 0.5;
            Vector qpCrossrs = point2 - point1;
            qpCrossrs = qpCrossrs.Cross(point3 - point1);
            return half * qpCrossrs.Length();
        }

        /// <summary>
        /// Checks if the given array of points are collinear.
        /// </summary>
        /// <param name="edgePoints">The array of points.</param>
        /// <param name="epsilon">The epsilon.</param>
        /// <returns></returns>
        public static bool AreCollinear(Point[] edgePoints, double epsilon = CoordinateEpsilon)
        {
            if (edgePoints.Length < 3)
            {
                return true;
            }

            var epsilonSquared = epsilon * epsilon;

            // Picks the point farthest from the first point, then the point farthest from that
            // one. Together they set the direction used to measure every point's offset from the
            // centroid.
            var maxFirstVector = ArgMinMax.ArgMax(edgePoints.Skip(1), a => (a - edgePoints[0]).LengthSquared());
            var secondVector = ArgMinMax.ArgMax(edgePoints, a => (a - maxFirstVector).LengthSquared()) - maxFirstVector;
            if (secondVector.LengthSquared() < epsilonSquared)
            {
                return true;
            }

            var dir = secondVector.Normalize(false);

            var center = ExtendedLinq.Sum(edgePoints) / edgePoints.Length;

            foreach (var pointi in edgePoints)
            {
                var vec = center - pointi;
                var vecproj = vec.Dot(dir) * dir;
                var vecInn = vec - vecproj;

                if (vecInn.LengthSquared() > epsilonSquared)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tries to determine if the two vectors are collinear or not.
        /// </summary>
        /// <param name="v1">Vector 1</param>
        /// <param name="v2">Vector 2</param>
        /// <param name="epsilon">The value from 0 to 1 to represent the extent of
        /// the collinear or perpendicular tolerance. A value closer to 0
        /// represents exactly collinear, and a value closed to 1 represents
        /// the two vectors are exactly perpendicular.</param>
        /// <returns><c>true</c> if the vectors are almost collinear (rather than almost
        /// perpendicular), <c>false</c> otherwise.</returns>
        public static bool IsCollinear(this Vector v1, Vector v2, double epsilon = CollinearPerpendicularTolerance)
        {
            var cp1 = new Vector(v1).Normalize(false);
            var cp2 = new Vector(v2).Normalize(false);

            // The absolute dot product makes opposite directions count as collinear. A zero-length
            // vector normalises to zero, and the test then fails.
            return System.Math.Abs(System.Math.Abs(cp1.Dot(cp2)) - 1) < epsilon;
        }

        /// <summary>
        /// Returns the surface area of the mesh given the lists of points and face lists.
        /// </summary>
        /// <param name="pointList">The point list.</param>
        /// <param name="faceList">The face list.</param>
        /// <returns></returns>
        public static double SurfaceArea(Point[] pointList, int[] faceList)
        {
            double result = 0;
            for (int i = 0; i < faceList.Length;)
            {
                long numPoints = faceList[i++];

                // Triangles use the cross product, and other faces use the vector-area sum. The
                // face list layout is a count followed by that many indices.
                if (numPoints == 3)
                {
                    result += TriangleArea(new[]{pointList[faceList[i + 0]],
                                  pointList[faceList[i + 1]], pointList[faceList[i + 2]]});
                }
                else
                {
                    result += PolygonArea2D(Enumerable.Range(i, (int)numPoints).Select(idx => pointList[faceList[idx]]).ToArray());
                }

                i += (int)numPoints;
            }

            return result;
        }

        public static void GetPointAndFaceLists(AssemblyItemModel assemblyItem,
                                                         out List<Point[]> pointLists, out List<int[]> faceLists)
        {
            pointLists = new List<Point[]>();
            faceLists = new List<int[]>();
            MatrixKit matrix = assemblyItem.NetModellingMatrix;
            using (SearchResultsIterator it = assemblyItem.ShellIterator)
            {
                while (it.IsValid())
                {
                    var shellKey = new ShellKey(it.GetItem());
                    shellKey.ShowPoints(out Point[] shellPoints);
                    shellPoints = matrix.Transform(shellPoints);
                    shellKey.ShowFacelist(out var shellFacelist);

                    pointLists.Add(shellPoints);
                    faceLists.Add(shellFacelist);
                    it.Next();
                }
            }
        }

        public static IEnumerable<Point[]> GetAllFaces(AssemblyItemModel assemblyItem)
        {
            GetPointAndFaceLists(assemblyItem, out var pointLists, out var faceLists);
            for (int i = 0; i < pointLists.Count; ++i)
            {
                var pointList = pointLists[i];
                var faceList = faceLists[i];
                for (int j = 0; j < faceList.Length;)
                {
                    var faceSize = faceList[j];
                    yield return faceList.Skip(j + 1).Take(faceSize).Select(idx => pointList[idx]).ToArray();

                    j += faceSize + 1;
                }
            }
        }

        public static Point GetCenterOfSurfaceByArea(AssemblyItemModel assemblyItem)
        {
            var weightedCenterPoint = Point.Origin();
            double totalArea = 0;
            foreach (var tri in GetAllFaces(assemblyItem))
            {
                var triArea = Math3DUtilities.TriangleArea(tri);
                totalArea += triArea;
                weightedCenterPoint += new Vector(ExtendedLinq.Sum(tri) * (float)triArea);
            }
            // Each face adds area times the sum of its three vertices, and dividing by 3 turns
            // that sum into a centroid. This is correct only for triangle faces.
            return weightedCenterPoint / (3 * (float)totalArea);
        }

        /// <summary>
        /// Returns the center point, surface area, volume of the given part or assembly.
        /// </summary>
        /// <param name="assemblyItem"></param>
        /// <param name="checkVolume"></param>
        /// <param name="centerPoint"></param>
        /// <param name="surfaceArea"></param>
        /// <param name="volume"></param>
        /// <param name="closedVolume"></param>
        public static void GetPhysicalProperties(AssemblyItemModel assemblyItem, bool checkVolume, out Point centerPoint,
                     out double surfaceArea, out double volume, out bool closedVolume)
        {
            GetPointAndFaceLists(assemblyItem, out var pointLists, out var faceLists);
            GetPhysicalProperties(pointLists, faceLists, checkVolume, out centerPoint, out surfaceArea, out volume, out closedVolume);
        }

        /// <summary>
        /// Surface area, enclosed volume and centre of meshes given as point and face lists (each
        /// face a count followed by that many indices, fanned into triangles). With checkVolume the
        /// volume and its centre of mass are worked out, and closedVolume tells whether the surface
        /// encloses any; otherwise the centre is the area-weighted centre of the surface (NaN
        /// when there is no area).
        /// </summary>
        public static void GetPhysicalProperties(List<Point[]> pointLists, List<int[]> faceLists, bool checkVolume,
                     out Point centerPoint, out double surfaceArea, out double volume, out bool closedVolume)
        {
            surfaceArea = 0;
            volume = 0;
            double[] areaSum = new double[3], volumeSum = new double[3];
            for (int i = 0; i < pointLists.Count; i++)
            {
                Point[] points = pointLists[i];
                int[] faces = faceLists[i];
                for (int j = 0; j < faces.Length; j += faces[j] + 1)
                {
                    for (int t = 1; t < faces[j] - 1; t++)
                    {
                        Point p0 = points[faces[j + 1]], p1 = points[faces[j + 1 + t]], p2 = points[faces[j + 2 + t]];
                        double area = TriangleArea(p0, p1, p2);
                        double signedVolume = checkVolume ? new Vector(p0).Dot(new Vector(p1).Cross(new Vector(p2))) / 6.0 : 0;
                        surfaceArea += area;
                        volume += signedVolume;
                        double[] sum = { (double)p0.x + p1.x + p2.x, (double)p0.y + p1.y + p2.y, (double)p0.z + p1.z + p2.z };
                        for (int c = 0; c < 3; c++)
                        {
                            areaSum[c] += area * sum[c] / 3.0;
                            volumeSum[c] += signedVolume * sum[c] / 4.0;
                        }
                    }
                }
            }

            closedVolume = checkVolume && System.Math.Abs(volume) > Epsilon;
            double[] center = closedVolume ? volumeSum : areaSum;
            double weight = closedVolume ? volume : surfaceArea;
            centerPoint = new Point((float)(center[0] / weight), (float)(center[1] / weight), (float)(center[2] / weight));
            volume = System.Math.Abs(volume);
        }

        /// <summary>
        /// Returns the area of the 2D closed polygon composed of the given 3D points.
        /// </summary>
        /// <returns></returns>
        public static float PolygonArea2D(Point[] points)
        {
            // The sum of vi x vi+1 over a closed loop equals twice the vector area. Its length is
            // the area of a planar polygon in any orientation, for example 1 for the unit square.
            var total = new Vector(0, 0, 0);
            for (var i = 0; i < points.Length; i++)
            {
                var vi = new Vector(points[i]);
                var vi1 = new Vector(points[(i + 1) % points.Length]);
                total += vi.Cross(vi1);
            }

            return (float)(0.5 * total.Length());
        }

        /// <summary>
        /// Splits the polylines of the given segment into separate lines at corners and arc boundaries.
        /// </summary>
        /// <param name="segmentKey">The segment containing the polylines.</param>
        public static void ExplodePolylines(SegmentKey segmentKey)
        {
            segmentKey.Find(Search.Type.Line, Search.Space.SegmentAndAllSubsegments, out SearchResults searchResults);

            using (var searchResultsIt = searchResults.GetIterator())
            {
                while (searchResultsIt.IsValid())
                {
                    using (var lineKey = new LineKey(searchResultsIt.GetItem()))
                    {
                        if (!lineKey.Empty() && lineKey.ShowPoints(out var edgePoints) && ExplodeBSplineLine(edgePoints, segmentKey))
                        {
                            lineKey.Delete();
                        }
                    }
                    searchResultsIt.Next();
                }
            }
            searchResults.Dispose();
        }

        /// <summary>
        /// Calculates the transformed midpoint.
        /// </summary>
        /// <param name="axisPoint1">The axis point1.</param>
        /// <param name="axisPoint2">The axis point2.</param>
        /// <param name="transformDirectionPoint">A point transform in the direction of the point.</param>
        /// <returns></returns>
        public static Point TransformedMidpoint(Point axisPoint1, Point axisPoint2, Point transformDirectionPoint)
        {
            // The offset is 10% of the axis length, pointing from transformDirectionPoint towards
            // axisPoint1.
            var directionVector = (axisPoint1 - transformDirectionPoint).Normalize(false);
            // If the arrow length is changed afterwards, you should change the value (0.1) below.
            directionVector *= (float)((axisPoint1 - axisPoint2).Length() * 0.1);
            return Point.Midpoint(axisPoint1, axisPoint2) + directionVector;
        }

        /// <summary>
        /// Determines the signed distance between a point and plane, where the plane is described by an origin and normal.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="planeOrigin"></param>
        /// <param name="planeNormal"></param>
        /// <returns></returns>
        public static float SignedDistanceToPlane(Point point, Point planeOrigin, Vector planeNormal)
        {
            // Positive when the point is on the side opposite the normal, because the vector runs
            // from the point to the origin.
            return (planeOrigin - point).Dot(planeNormal);
        }

        public static float DistanceToPlane(Point point, Point planeOrigin, Vector planeNormal)
        {
            return System.Math.Abs(SignedDistanceToPlane(point, planeOrigin, planeNormal));
        }

        public static Point[] MinimumThickness(AssemblyItemModel assemblyItem, double normalsTolerance, double distanceNoiseTolerance, CancellationToken cancellationToken,
            out TriangleModel minimumTriangle1, out TriangleModel minimumTriangle2)
        {
            distanceNoiseTolerance = ScaleModelingTolerance(assemblyItem is SurfaceItemModel ? assemblyItem.Parent : assemblyItem, distanceNoiseTolerance);
            var matrix = assemblyItem.NetModellingMatrix;

            var isSurfaceStartingPoint = assemblyItem.IsSurface();

            // A surface is compared against all surfaces of its parent. Otherwise the item is
            // compared with itself.
            var assemblies = isSurfaceStartingPoint
            ? assemblyItem.Parent.GetAllAssemblyItemsByBaseType<SurfaceItemModel>(AssemblyItemModel.AssemblyItemType.Surface)
            : assemblyItem.GetAllAssemblyItemsByBaseType<SurfaceItemModel>(AssemblyItemModel.AssemblyItemType.Surface);

            List<ValueTuple<Point[], int[]>> startAssembly;
            var comparisonAssembly = new List<ValueTuple<Point[], int[]>>();
            foreach (var solidItemModel in assemblies)
            {
                var shellKey = new ShellKey(solidItemModel.Key);
                comparisonAssembly.AddRange(SingleShellMath.ShowPolygons(shellKey, matrix));
            }

            if (isSurfaceStartingPoint)
            {
                var shellKey = new ShellKey(assemblyItem.Key);
                startAssembly = SingleShellMath.ShowPolygons(shellKey, matrix);
            }
            else
            {
                startAssembly = comparisonAssembly;
            }

            var minimumCcPoints = ExtendedCc.MinimumThickness(startAssembly, comparisonAssembly, isSurfaceStartingPoint, normalsTolerance, distanceNoiseTolerance, cancellationToken,
                                                                            out var minimumCcTriangle1, out var minimumCcTriangle2);
            var p1 = minimumCcTriangle1[0];
            var p2 = minimumCcTriangle1[1];
            var p3 = minimumCcTriangle1[2];
            minimumTriangle1 = new TriangleModel(p1, p2, p3, true);

            var q1 = minimumCcTriangle2[0];
            var q2 = minimumCcTriangle2[1];
            var q3 = minimumCcTriangle2[2];
            minimumTriangle2 = new TriangleModel(q1, q2, q3, true);

            return minimumCcPoints;
        }

        public static Point[] MinimumThicknessAssemblyList(AssemblyItemModel[] assemblyList, double normalsTolerance, double modTolerance,
                                     CancellationToken cancellationToken, out double angleBetweenNormalsInDegrees)
        {
            var transformedAssemblyList = new List<AssemblyItemModel>();
            foreach (var assemblyItem in assemblyList)
            {
                if (assemblyItem.Type == AssemblyItemModel.AssemblyItemType.ProductOccurrence)
                {
                    transformedAssemblyList.AddRange(
                        assemblyItem.GetAllAssemblyItemsByBaseType<SolidItemModel>(AssemblyItemModel.AssemblyItemType.Solid));
                }

                else
                {
                    transformedAssemblyList.Add(assemblyItem);
                }
            }

            assemblyList = transformedAssemblyList.ToArray();

            var point1 = Point.Origin();
            var point2 = Point.Origin();
            angleBetweenNormalsInDegrees = 0;
            var minimumDistance = double.MaxValue;
            foreach (var assemblyItem in assemblyList)
            {
                var minimumThickness = MinimumThickness(assemblyItem, normalsTolerance, modTolerance, cancellationToken, out var item1, out var item2);

                if (cancellationToken.IsCancellationRequested)
                {
                    return null;
                }

                // Squared lengths are compared; this is enough to rank them.
                var length = (minimumThickness[1] - minimumThickness[0]).LengthSquared();
                if (length < minimumDistance)
                {
                    minimumDistance = length;
                    point1 = minimumThickness[0];
                    point2 = minimumThickness[1];
                    angleBetweenNormalsInDegrees = AngleBetweenVectors(item1.Normal, item2.Normal) * (180 / System.Math.PI);
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }

            // Coincident points mean no usable pair was found, so the user is warned and null is
            // returned.
            if (EqualPoints(point1, point2))
            {
                SpinFire.Controls.MessageBox.MessageBox.Show(
                string.Format("{0}\n{1}", Application.Current.TryFindResource("NoThicknessResult"), Application.Current.TryFindResource("AdjustAndTryAgain")),
                                Application.Current.TryFindResource("ThicknessFailed").ToString(), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

                return null;
            }
            return new[] { point1, point2 };
        }

        public static double ScaleModelingTolerance(AssemblyItemModel assemblyItem, double modelingTolerance)
        {
            var tmpAssemblyItemList = new List<AssemblyItemModel> { assemblyItem };
            // The tolerance is scaled as (t * 100)^2 times the mean box edge times 1e-6. For
            // example, t = 0.01 and a mean edge of 100 give 1 * 100 * 1e-6 = 1e-4.
            modelingTolerance = System.Math.Pow(modelingTolerance * 100, 2);
            var boundingBox = AssemblyItemModel.CalculateAxisAlignedBoundingBox(assemblyItem.Graphics3DModel, tmpAssemblyItemList, out _);
            // Corners 1, 2 and 4 are taken as the three edges leaving corner 0 of the eight-point
            // box.
            var bboxVec1 = (boundingBox[1] - boundingBox[0]).Length();
            var bboxVec2 = (boundingBox[2] - boundingBox[0]).Length();
            var bboxVec3 = (boundingBox[4] - boundingBox[0]).Length();
            var averageValue = (bboxVec1 + bboxVec2 + bboxVec3) / 3;
            return averageValue * CollinearEpsilon * modelingTolerance;
        }

        public static int ClosestPoint(Point startPoint, Point[] comparisonPoints)
        {
            var distance = (double)float.MaxValue;
            var index = int.MaxValue;
            for (int i = 0; i < comparisonPoints.Length; ++i)
            {
                var temp = (comparisonPoints[i] - startPoint).LengthSquared();
                if (temp < distance)
                {
                    distance = temp;
                    index = i;
                }
            }
            return index;
        }

        public static bool BoundingSphereDistanceGreaterThan(SimpleSphere sphere1, SimpleSphere sphere2, double minimumDistance)
        {
            var vector = sphere1.center - sphere2.center;
            return vector.Length() - sphere1.radius - sphere2.radius >= minimumDistance;
        }

        public static bool BoundingBoxDistanceGreaterThan(Point[] bbox1, Point[] bbox2, double minimumDistance)
        {
            bool greaterThan = false;
            // True when the boxes are separated by at least minimumDistance along any one axis.
            // bbox[0] is the minimum and bbox[1] the maximum.
            if (bbox1[0].x - bbox2[1].x >= minimumDistance)
            {
                greaterThan = true;
            }
            if (bbox1[0].y - bbox2[1].y >= minimumDistance)
            {
                greaterThan = true;
            }
            if (bbox1[0].z - bbox2[1].z >= minimumDistance)
            {
                greaterThan = true;
            }
            if (bbox2[0].x - bbox1[1].x >= minimumDistance)
            {
                greaterThan = true;
            }
            if (bbox2[0].y - bbox1[1].y >= minimumDistance)
            {
                greaterThan = true;
            }
            if (bbox2[0].z - bbox1[1].z >= minimumDistance)
            {
                greaterThan = true;
            }
            return greaterThan;
        }

        public static double SignedAngleFromThreePoints(Point firstPoint, Point secondPoint, Point thirdPoint, Vector normal)
        {
            var firstVector = firstPoint - secondPoint;
            var secondVector = thirdPoint - secondPoint;
            var d1 = firstVector.ToVector3D();
            var d2 = secondVector.ToVector3D();
            var n = normal.ToVector3D();
            return d1.SignedAngleWith(ref d2, ref n);
        }

        public static double AngleBetweenVectors(Vector firstVector, Vector secondVector)
        {
            // atan2 of |a x b| and a·b gives 0 to pi and stays accurate near 0 and pi, where acos
            // loses precision.
            double y = firstVector.Cross(secondVector).Length();
            float x = firstVector.Dot(secondVector);
            return System.Math.Atan2(y, x);
        }

        public static HPS.CameraKit FocusOnBox(Point[] bbox, Vector direction)
        {
            // Assumes bbox holds two corners, min and max. The camera stands back from the centre
            // by the box diagonal along -direction.
            var center = Point.Midpoint(bbox[0], bbox[1]);
            var pos = center - (bbox[0] - bbox[1]).Length() * direction;
            var points = BoundingBoxUtilities.GetEightPointAxisAlignedBoundingBox(bbox);
            // Picks the helper axis least aligned with direction, so the cross product cannot
            // vanish. r1 and r2 then span the view plane.
            var r1 = direction.Cross(System.Math.Abs(direction.x) < System.Math.Abs(direction.y)
                                                                                   ? Vector.XAxis()
                                                                                   : Vector.YAxis()).Normalize(false);
            var r2 = r1.Cross(direction).Normalize(false);

            // Projects the box corners onto the view plane to get the field width and height that
            // exactly enclose the box.
            var translatedPoints = points.Select(a =>
            {
                var p = new Vector(a);
                return new Point(r2.Dot(p), r1.Dot(p), 0);
            }).ToArray();

            var temp = BoundingBoxUtilities.InitializeAxisAlignedBoundingBox();
            BoundingBoxUtilities.AccumulateAxisAlignedBoundingBox(translatedPoints.ToArray(), ref temp);
            var width = temp[1].x - temp[0].x;
            var height = temp[1].y - temp[0].y;
            var cameraKit = new CameraKit().SetTarget(center)
                    .SetPosition(pos)
                    .SetUpVector(r1)
                    .SetField(width, height)
                    .SetProjection(Camera.Projection.Orthographic);
            return cameraKit;
        }

        public static double ComputeProjectionArea(Point[] worldBoundingBox2Point, SegmentKey modelSegmentKey, HPS.Window.Driver graphicsDriver,
                                                   string viewCondition, Vector direction, uint resolution,
                                                   out ImageKit markupImageKit, out double width, out double height, out Point centerPoint)
        {
            // Fit camera to point bbox
            var camera = FocusOnBox(worldBoundingBox2Point, direction);

            camera.ShowPosition(out centerPoint);
            camera.ShowField(out var widthf, out var heightf);
            width = widthf;
            height = heightf;

            //adjust window res so that pixel are squares
            var fullWidth = width < height;
            // vertical image needed if height length>= width length
            double unitLength = fullWidth ? height : width;

            double scale = unitLength / resolution;

            uint newResX, newResY;
            if (fullWidth)
            {
                // Rounding up makes the field slightly wider, so width is recomputed from whole
                // pixels. This keeps width * height equal to newResX * newResY pixels of size
                // scale squared.
                newResX = (uint)System.Math.Ceiling(width / scale);
                newResY = resolution;
                width = scale * newResX;
            }
            else
            {
                newResX = resolution;
                newResY = (uint)System.Math.Ceiling(height / scale);
                height = scale * newResY;
            }
            camera.SetField((float)width, (float)height);

            //compose view with white faces
            var hpsViewModel = HpsViewFactory.Create();
            var renderView = hpsViewModel.GetSegmentKey().Subsegment();
            renderView.IncludeSegment(modelSegmentKey);

            renderView.GetConditionControl().AddCondition(viewCondition);

            using (var offScreenModel = new KeyPath())
            {
                offScreenModel.PushBack(renderView).PushBack(hpsViewModel.GetSegmentKey());
                renderView.GetVisibilityControl().SetGeometry(false)
                          .SetFaces(true).SetCuttingSections(true).SetCutFaces(true);

                renderView.GetMaterialMappingControl().SetFaceColor(RGBAColor.White()).SetCutFaceColor(RGBAColor.White());
                // Visibility and camera are locked so that included subsegments cannot override
                // the faces-only white render or the fitted camera. Conditions, filtering and
                // selectability stay unlocked.
                var attrLk = new AttributeLockKit().SetLock(AttributeLock.Type.Visibility, true).SetSubsegmentLockOverride(AttributeLock.Type.Visibility, true)
                                                    .SetLock(AttributeLock.Type.Conditions, false).SetSubsegmentLockOverride(AttributeLock.Type.Conditions, false)
                                                    .SetLock(AttributeLock.Type.Filtering, false).SetSubsegmentLockOverride(AttributeLock.Type.Filtering, false)
                                                    .SetLock(AttributeLock.Type.Selectability, false).SetSubsegmentLockOverride(AttributeLock.Type.Selectability, false)
                                                    .SetLock(AttributeLock.Type.Camera, true).SetSubsegmentLockOverride(AttributeLock.Type.Camera, true);

                renderView.SetAttributeLock(attrLk);
                renderView.SetCamera(camera);

                //render
                var offScreenWindow = new OffScreenWindowOptionsKit();
                offScreenWindow.SetDriver(graphicsDriver);
                offScreenWindow.SetAntiAliasCapable(true, Common.Properties.Viewer3DSettings.Default.AntiAliasingLevel);

                using (var offScreenWinKey = Database.CreateOffScreenWindow(newResX, newResY, offScreenWindow))
                {
                    // A black background against white faces makes the covered area the only
                    // non-zero pixels in the image.
                    offScreenWinKey.GetMaterialMappingControl().SetWindowContrastColor(RGBAColor.Black()).SetWindowColor(RGBAColor.Black());
                    offScreenWinKey.IncludeSegment(renderView);
                    offScreenModel.PushBack(offScreenWinKey);

                    // The render must finish before the image is read, otherwise the pixel data
                    // would be incomplete.
                    offScreenWinKey.UpdateWithNotifier().Wait();
                    offScreenWinKey.GetWindowOptionsControl().ShowImage(HPS.Image.Format.ARGB32, out var monoImgKit);
                    offScreenWinKey.Delete();
                    hpsViewModel.Delete();
                    monoImgKit.ShowData(out var monoData);
                    // white pixels: alpha != 0, monoData = {blue, green, red, alpha, blue, green, red, alpha, .... }
                    // pixels less than 255/255 alpha are aliased 
                    // use approximation as sum(alpha)/255 if black image is used
                    double countUnits = 0;

                    // Walks the byte at offset 2 of each 4-byte pixel; the comment above describes
                    // alpha at offset 3, so this reads the third channel of each pixel as the
                    // coverage value.
                    for (int i = 2; i < monoData.Length; i += 4)
                    {
                        var alpha = monoData[i];
                        // Coverage is counted in pixel units: 255 is one full pixel, 0 is none,
                        // and the bands at 63/64, 127/128 and 191/192 snap to exactly one quarter,
                        // one half and three quarters. For example, values 255, 128 and 0 add up
                        // to 1.5 pixels.
                        switch (alpha)
                        {
                            case 0: continue;
                            // native HPS aliased pixels handling
                            // When rendering an image with aa on for the first time, 
                            // it will generate aliased pixel colors when transitioning
                            // (e.g. from black to white) and subsequently store these 
                            // colors in render buffers. When you disable aa and render
                            // again, these stored colors are used for non-aliased
                            // pixels, but aliased pixels are not rendered again if they
                            // don't need it (target is black, so the aliased color is just black),
                            // leading to aliased pixles still being stored in the render buffers. 
                            // protected interval is centered at 64, 128, 192
                            case 63:
                            case 64:
                                countUnits += (double)1 / 4;
                                continue;
                            case 127:
                            case 128:
                                countUnits += (double)1 / 2;
                                continue;
                            case 191:
                            case 192:
                                countUnits += (double)3 / 4;
                                continue;
                            // non-aliased pixels
                            case 255:
                                countUnits++;
                                continue;
                            //workaround to account for aliased data outside of the vicinity of protected intervals
                            default:
                                // Any other value counts in proportion, so 51 adds 51/255 = 0.2 of
                                // a pixel.
                                countUnits += (double)alpha / 255;
                                continue;
                        }
                    }
                    // Fraction of the image that is covered. For example, 2500 units in a 100 x
                    // 100 image gives 0.25.
                    double area = countUnits / (newResX * newResY);
                    // Turns the pixel fraction into model units using the camera field. A 0.25
                    // fraction of a 40 x 20 field gives an area of 200.
                    double actualArea = width * height * area;

                    markupImageKit = new ImageKit();
                    markupImageKit.Convert(monoImgKit, HPS.Image.Format.ARGB32I);
                    markupImageKit.ShowData(out var imgData);

                    var stream = new System.IO.MemoryStream(imgData);

                    // Resize bitmap to a standard 500 removes streaching effects when changing the aspect ratio.
                    // Also gurantees a small markup image size.
                    var normalizedBitmap = ImageUtilities.ResizeBitmap(new Bitmap(System.Drawing.Image.FromStream(stream)), new System.Drawing.Size(500, 500));

                    stream = new System.IO.MemoryStream();
                    normalizedBitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    var bytes = stream.ToArray();
                    markupImageKit = new ImageKit();
                    markupImageKit.SetData(bytes);
                    markupImageKit.SetFormat(HPS.Image.Format.ARGB32I);
                    markupImageKit.SetSize(500, 500);
                    markupImageKit.Convert(markupImageKit, HPS.Image.Format.ARGB32);
                    markupImageKit.ShowData(out bytes);
                    // Recolours the resized image: any non-black pixel becomes black with alpha
                    // 100, and black pixels become fully transparent. This produces a translucent
                    // overlay for the markup.
                    for (var i = 3; i < bytes.Length; i += 4)
                    {
                        if (bytes[i - 3] != 0 || bytes[i - 2] != 0 || bytes[i - 1] != 0)
                        {
                            bytes[i - 3] = 0;
                            bytes[i - 2] = 0;
                            bytes[i - 1] = 0;
                            bytes[i] = 100;
                        }
                        else
                        {
                            bytes[i] = 0;
                        }
                    }
                    markupImageKit.SetData(bytes);
                    offScreenWinKey.Delete();
                    hpsViewModel.Delete();
                    return actualArea;
                }
            }
        }

        /// <summary>
        /// Calculate the edge length from a cad component based on the pre-selected edge points.
        /// Without a suitable component the arc length is computed manually from the points.
        /// </summary>
        public static double CalculateEdgeLengthFromComponent( HPS.Component component, Point[] edgePoints, bool isTrimmed ,out bool isBRepUsed )
        {
            if ( component != null && component.Type() == HPS.Type.ExchangeComponent )
                return EdgeLengthModel.CalculateEdgeLength(new HPS.Exchange.Component(component), edgePoints, isTrimmed, out isBRepUsed);

          isBRepUsed = false;
          return edgePoints.ToPoint3Ds().PathLength();
        }
        // Möller-Trumbore intersection algorithm

        /// <summary>
        /// Calculates ray intersection with a triangle. View more detail in https://en.wikipedia.org/wiki/M%C3%B6ller%E2%80%93Trumbore_intersection_algorithm
        /// </summary>
        /// <param name="rayOrigin">The ray origin.</param>
        /// <param name="rayDirection">The ray direction.</param>
        /// <param name="trianglePoint0">The triangle point0.</param>
        /// <param name="trianglePoint1">The triangle point1.</param>
        /// <param name="trianglePoint2">The triangle point2.</param>
        /// <returns></returns>
        public static double? RayIntersectTriangle(Point rayOrigin, Vector rayDirection,
                                                   Point trianglePoint0, Point trianglePoint1, Point trianglePoint2)
        {
            var e1 = trianglePoint1 - trianglePoint0;
            var e2 = trianglePoint2 - trianglePoint0;
            var p = rayDirection.Cross(e2);
            var det = e1.Dot(p);
            // A determinant near zero means the ray is parallel to the triangle plane, so there is
            // no single hit.
            if (System.Math.Abs(det) < Epsilon)
            {
                return null;
            }

            var t = rayOrigin - trianglePoint0;
            var invDet = 1.0 / det;
            var u = t.Dot(p) * invDet;
            // u and v are barycentric coordinates, and a hit needs u >= 0, v >= 0 and u + v <= 1.
            if (u < 0 || u > 1)
            {
                return null;
            }

            var q = t.Cross(e1);
            var v = rayDirection.Dot(q) * invDet;
            if (v < 0 || u + v > 1)
            {
                return null;
            }

            // Distance along rayDirection, in units of its length. It can be negative when the
            // triangle lies behind the origin, and callers depend on that sign.
            return e2.Dot(q) * invDet;
        }

        /// <summary>
        /// Calculates the closest ray intersection based on the absolute value of the distance to the closest triangle.
        /// If the closest triangle is on the opposite side of the relative origin it is considered negative.
        /// </summary>
        /// <param name="rayOrigin"></param>
        /// <param name="rayDirection"></param>
        /// <param name="shellKey"></param>
        /// <param name="keyPath"></param>
        /// <param name="excludedFaceIndex"></param>
        /// <returns></returns>
        public static double? RayIntersectShell(Point rayOrigin, Vector rayDirection, ShellKey shellKey, KeyPath keyPath, ulong? excludedFaceIndex)
        {
            shellKey.ShowPoints(out var shellPoints);
            shellKey.ShowFacelist(out var shellFacelist);
            keyPath.ShowNetModellingMatrix(out var matrix);
            shellPoints = matrix.Transform(shellPoints);
            var faceIndex = 0;
            double? minDistance = null;
            ulong localfaceIndex = 0;
            // The face list is a sequence of [count, i0, i1, ...] blocks. Each face is fanned into
            // triangles (p0, p[k-1], p[k]), and localfaceIndex numbers the faces so that
            // excludedFaceIndex can skip one of them.
            while (faceIndex < shellFacelist.Length)
            {
                var polySize = shellFacelist[faceIndex];
                var isSurfaceIntercept = false;
                double? shortestDistance = null;
                if (!excludedFaceIndex.HasValue || excludedFaceIndex.Value != localfaceIndex)
                {
                    var polygonPoint0 = shellPoints[shellFacelist[faceIndex + 1]];
                    for (var i = faceIndex + 3; i < faceIndex + polySize + 1; i++)
                    {
                        var polygonPoint1 = shellPoints[shellFacelist[i - 1]];
                        var polygonPoint2 = shellPoints[shellFacelist[i]];

                        var distance = RayIntersectTriangle(rayOrigin, rayDirection,
                                                            polygonPoint0, polygonPoint1, polygonPoint2);

                        if (distance.HasValue)
                        {
                            // Toggles on each triangle hit within one face. With an even number of
                            // hits, for example a ray crossing a shared fan diagonal, the face
                            // counts as not hit.
                            isSurfaceIntercept = !isSurfaceIntercept; // boolean flow control for surface intersection tracking (ring edges)
                            shortestDistance = distance;
                        }

                    }

                    if (shortestDistance.HasValue && isSurfaceIntercept)
                    {
                        // Positive distances are preferred and the smallest positive one is kept.
                        // If none are positive, the negative value closest to zero is kept, and
                        // any positive hit replaces a negative minimum.
                        if ( !minDistance.HasValue ||
                            (minDistance.Value > Epsilon && shortestDistance.Value > Epsilon && shortestDistance.Value < minDistance.Value) ||
                            (minDistance.Value < Epsilon && shortestDistance.Value < Epsilon && shortestDistance.Value > minDistance.Value) ||
                            (minDistance.Value < Epsilon && shortestDistance.Value > Epsilon))
                        {
                            minDistance = shortestDistance;
                        }
                    }
                }
                faceIndex += polySize + 1;
                localfaceIndex++;
            }
            return minDistance;
        }

        /// <summary>
        /// Follows the chain only through vertices that have exactly two feature edges, so a branch
        /// or an end point stops it. It stops at an edge already taken, and where the turn from the
        /// previous segment leaves an angle of less than 120 degrees, meaning a corner.
        /// </summary>
        private static List<int> EdgeDfsWithinAngle(Point[] vertices, int startVertex, int currentVertex,
                                              Dictionary<int, HashSet<int>> edgeMap, Dictionary<int, HashSet<int>> doneEdges)
        {
            var path = new List<int>();
            var neighbours = edgeMap[currentVertex];
            if (neighbours.Count != 2)
            {
                return path;
            }

            // Throws if both neighbours equal startVertex; this cannot happen with HashSet
            // neighbours.
            var nextVertex = neighbours.First(a => a != startVertex);

            int lowerIndex;
            int higherIndex;
            if (currentVertex < nextVertex)
            {
                lowerIndex = currentVertex;
                higherIndex = nextVertex;
            }
            else
            {
                lowerIndex = nextVertex;
                higherIndex = currentVertex;
            }
            var alreadyDone = doneEdges.TryGetValue(lowerIndex, out var doneNeighbours) && doneNeighbours.Contains(higherIndex);
            if (alreadyDone)
            {
                return path;
            }
            // The angle is measured between the vectors back to the previous vertex and on to the
            // next. Nearly straight continuation gives close to 180 degrees, so smaller angles are
            // sharper turns.
            var startToStop = (vertices[startVertex] - vertices[currentVertex]).Normalize(false);
            var lineAngle = startToStop.Dot((vertices[nextVertex] - vertices[currentVertex]).Normalize(false));
            var angleBetweenLines = SpinFire.LinearAlgebra.Utilities.AngleUtilities.ProtectedAcos(lineAngle);
            if (angleBetweenLines >= MaxAngleLimit)
            {
                if (!alreadyDone)
                {
                    if (!doneEdges.TryGetValue(lowerIndex, out doneNeighbours))
                    {
                        doneNeighbours = doneEdges[lowerIndex] = new HashSet<int>();
                    }

                    doneNeighbours.Add(higherIndex);
                }
                path.Add(nextVertex);
                path.AddRange(EdgeDfsWithinAngle(vertices, currentVertex, nextVertex, edgeMap, doneEdges));
                return path;
            }
            return path;
        }
        /// <summary>
        /// Marks the seed edge as done, then extends it in both directions and joins the result
        /// into one ordered chain: backward part reversed, then vertex0, vertex1, then the forward
        /// part.
        /// </summary>
        private static List<int> ComputeDfs(Point[] vertices, int[] pair, Dictionary<int, HashSet<int>> edgeMap, Dictionary<int, HashSet<int>> doneEdges)
        {
            var vertex0 = pair[0];
            var vertex1 = pair[1];

            int lowerIndex;
            int higherIndex;
            if (vertex0 < vertex1)
            {
                lowerIndex = vertex0;
                higherIndex = vertex1;
            }
            else
            {
                lowerIndex = vertex1;
                higherIndex = vertex0;
            }

            if (doneEdges.TryGetValue(lowerIndex, out var doneEd) && doneEd.Contains(higherIndex))
            {
                return new List<int>();
            }
            if (!doneEdges.TryGetValue(lowerIndex, out doneEd))
            {
                doneEd = doneEdges[lowerIndex] = new HashSet<int>();
            }

            doneEd.Add(higherIndex);

            var path = EdgeDfsWithinAngle(vertices, vertex1, vertex0, edgeMap, doneEdges);
            path.Reverse();
            path.Add(vertex0);
            path.Add(vertex1);
            path.AddRange(EdgeDfsWithinAngle(vertices, vertex0, vertex1, edgeMap, doneEdges));
            return path;
        }
        /// <summary>
        /// Generates missing edges in a <seealso cref="AssemblyItemModel"/>
        /// </summary>
        /// <param name="cadModelItemModel">The cad model item model containing the shell.</param>
        /// <param name="generateAllEdgeKeys">If true, generates all edge keys, otherwise only keys where they currently do not exist</param>
        public static void GenerateMissingEdges(AssemblyItemModel cadModelItemModel, bool generateAllEdgeKeys = false)
        {
            // Surfaces sharing a key are processed only once.
            var shellIterator = cadModelItemModel.GetAllAssemblyItemsByBaseType<SurfaceItemModel>(AssemblyItemModel.AssemblyItemType.Surface)
                                                 .GroupBy(a => a.Key)
                                                 .Select(a => a.First())
                                                 .ToArray();

            Func<AssemblyItemModel, SegmentKey> findSegmentKey = null;
            // Walks up the parents to the nearest item that has a segment key. It recurses without
            // a stop if no ancestor has one.
            findSegmentKey = a => a.SegmentKey ?? findSegmentKey(a.Parent);
            var segmentKeys = shellIterator.Select(a => findSegmentKey(a)).ToArray();
            Dictionary<SegmentKey, bool> segmentKeyHasEdges = null;
            if (!generateAllEdgeKeys)
            {
                segmentKeyHasEdges = new Dictionary<SegmentKey, bool>();
                foreach (var segmentKey in segmentKeys.Distinct())
                {
                    segmentKeyHasEdges.Add(segmentKey,
                        segmentKey.Find(new[] { Search.Type.Line, Search.Type.InstanceCurve }, Search.Space.SubsegmentsOnly, out _) != 0);
                }
            }

            for (var s = 0; s < shellIterator.Length; ++s)
            {
                var surfaceItemModel = shellIterator[s];
                var segmentKey = segmentKeys[s];
                // Unless all edges are requested, segments that already contain lines or instance
                // curves under them are skipped.
                if (!generateAllEdgeKeys && segmentKeyHasEdges[segmentKey])
                {
                    continue;
                }
                new ShellKey(surfaceItemModel.Key).Show(out var shellKit);
                shellKit.ShowPoints(out var points);
                shellKit.ShowFacelist(out var faceList);

                shellKit = new ShellKit();
                shellKit.SetPoints(points);
                shellKit.SetFacelist(faceList);
                var bgkitOptimize = new ShellOptimizationOptionsKit();
                // Optimising merges coincident vertices within 1e-5 in object space, so
                // neighbouring faces share indices and their common edges are detected.
                bgkitOptimize.SetTolerance(1e-5F, Shell.ToleranceUnits.ObjectSpace);
                shellKit.Optimize(bgkitOptimize);
                shellKit.ShowPoints(out points);
                shellKit.ShowFacelist(out faceList);

                // Indexed by the lower vertex, then keyed by the higher vertex. Each edge gathers
                // the normals of every face that uses it, so an edge is stored once whatever its
                // winding.
                var edgeMap = new Dictionary<int, List<Vector>>[points.Length];
                for (int i = 0; i < faceList.Length; i += faceList[i] + 1)
                {
                    var faceSize = faceList[i];
                    var shellFacePoints = faceList.Skip(i + 1).Take(faceSize).ToArray();
                    var verticies = shellFacePoints.Select(j => points[j]).ToArray();
                    for (int j = 0; j < faceSize; j++)
                    {
                        var vertex1 = shellFacePoints[j];
                        var vertex2 = shellFacePoints[(j + 1) % faceSize];
                        // The normal comes from the first three vertices of the face, so
                        // non-planar faces use only that triangle.
                        var faceNormal = TriangleNormal(verticies);
                        var lowerVertexIndex = vertex1 < vertex2 ? vertex1 : vertex2;
                        var highVertexIndex = vertex1 < vertex2 ? vertex2 : vertex1;
                        var temp = edgeMap[lowerVertexIndex] ?? new Dictionary<int, List<Vector>>();
                        if (!temp.TryGetValue(highVertexIndex, out var normalList))
                        {
                            temp.Add(highVertexIndex, normalList = new List<Vector>());
                        }
                        normalList.Add(faceNormal);
                        edgeMap[lowerVertexIndex] = temp;
                    }
                }

                var freeEdgeIndices = new List<int[]>();
                var vertexAdjIndexMap = new Dictionary<int, HashSet<int>>();
                for (int i = 0; i < edgeMap.Length; ++i)
                {
                    var lowerMap = edgeMap[i];
                    if (lowerMap == null)
                    {
                        continue;
                    }

                    foreach (var higherIndex in lowerMap.Keys)
                    {
                        var normals = lowerMap[higherIndex];
                        // An edge with a single face is a boundary edge and always kept. Shared
                        // edges are kept when the angle between the first two normals lies
                        // strictly between 40 and 140 degrees.
                        var validEdge = normals.Count < 2;
                        // boundary edges, or faces meeting at an angle between 40 and 140 degrees, indicate an edge
                        if (!validEdge)
                        {
                            var angle = SpinFire.LinearAlgebra.Utilities.AngleUtilities.ProtectedAcos(normals[0].Dot(normals[1]));

                            validEdge = MinAngleLimit < angle && angle < 140 * System.Math.PI / 180;
                        }

                        if (!validEdge)
                        {
                            continue;
                        }

                        freeEdgeIndices.Add(new[] { i, higherIndex });
                        HashSet<int> temp1;
                        if (!vertexAdjIndexMap.TryGetValue(i, out temp1))
                        {
                            temp1 = new HashSet<int>();
                            vertexAdjIndexMap.Add(i, temp1);
                        }
                        temp1.Add(higherIndex);
                        if (!vertexAdjIndexMap.TryGetValue(higherIndex, out temp1))
                        {
                            temp1 = new HashSet<int>();
                            vertexAdjIndexMap.Add(higherIndex, temp1);
                        }
                        temp1.Add(i);
                    }
                }

                var doneEdgeMap = new Dictionary<int, HashSet<int>>();
                var freeEdges = new List<Point[]>();
                foreach (var edgePair in freeEdgeIndices)
                {
                    var edgeResult = ComputeDfs(points, edgePair, vertexAdjIndexMap, doneEdgeMap);

                    var temp = edgeResult.Select(a => points[a]).ToArray();
                    if (temp.Any())
                    {
                        freeEdges.Add(temp);
                    }
                }

                foreach (var edgePoints in freeEdges)
                {
                    segmentKey.InsertLine(edgePoints);
                }
            }
        }

        public static void LimitWithin( ref Rect rect, System.Windows.Point min, System.Windows.Point max )
        {
            rect.X = Clamp(rect.X, min.X, max.X);
            rect.Y = Clamp(rect.Y, min.Y, max.Y);
        }
    }
}
