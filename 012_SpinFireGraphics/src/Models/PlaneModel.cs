using System;
using System.Linq;
using System.Collections.Generic;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models
{
	/// <summary>
	/// Represents a plane, such as a model bounding plane, that can be used to clip models and labels.
	/// </summary>
	public class PlaneModel
	{
		/// <summary>
		/// Specifies the radius of the area where a point is deemed to be hovering over a plane.
		/// A point at a position that is within <see cref="PointPlaneClassificationEpsilon"/> of a plane is
		/// considered to be classified over the plane even if it's located slightly below the plane.
		/// </summary>
		public const double PointPlaneClassificationEpsilon = 0.001f;

		/// <summary>
		/// Specifies a point that's located at the center of a plane
		/// </summary>
		private readonly HPS.Point mCenterPoint;

		/// <summary>
		/// Vector normal to the plane
		/// </summary>
		private HPS.Vector mNormal;

		/// <summary>
		/// Enumerates axis aligned planes at the 0 depth
		/// </summary>
		public enum AxisAlignedPlane
		{
			/// <summary>
			/// YZ Plane located at X=0
			/// </summary>
			YZ,

			/// <summary>
			/// XZ Plane located at Y=0
			/// </summary>
			XZ,

			/// <summary>
			/// XY Plane located at Z=0
			/// </summary>
			XY
		}

		/// <summary>
		/// Enumerates possible axes that a plane can align across.
		/// </summary>
		public enum PlaneAxis
		{
			/// <summary>
			/// X axis
			/// </summary>
			X,

			/// <summary>
			/// Y axis
			/// </summary>
			Y
		}

		/// <summary>
		/// Determines if points can be trimmed by a given plane and additional planes.
		/// </summary>
		/// <param name="points">Array of points.</param>
		/// <param name="classifications">Array of true/false classifications for each point in the array in terms of whether it is clipped by a given plane.</param>
		/// <param name="additionalPlanes">Additional clipping planes to take into account.</param>
		/// <returns>True if points can be trimmed by a given plane and additional planes; false otherwise.</returns>
		public static bool PointsTrimmedByPlanes(HPS.Point[] points, bool[] classifications, List<PlaneModel> additionalPlanes)
		{
			// The caller's classification array is copied so that OR-ing in the extra planes
			// leaves the original untouched.
			var combinedClassifications = new bool[classifications.Length];

			Array.Copy(classifications, combinedClassifications, classifications.Length);
			foreach (var additionalPlane in additionalPlanes)
			{
				// Only the first points.Length entries are combined, so classifications must be at
				// least as long as points; the extra planes can only turn a point to true, never
				// back to false.
				for (var pointIndex = 0; pointIndex < points.Length; pointIndex++)
				{
					combinedClassifications[pointIndex] |= additionalPlane.ClassifyPoint(points[pointIndex]);
				}
			}

			// True only when the combined flags are mixed; all true or all false means nothing to
			// trim. An empty array throws here because index 0 is read.
			return !combinedClassifications.All(c => c == combinedClassifications[0]);
		}

		/// <summary>
		/// Classifies a point relative to a plane.
		/// </summary>
		/// <param name="point">Point to test against a plane.</param>
		/// <returns>True if a point is classified above a plane</returns>
		public bool ClassifyPoint(HPS.Point point)
		{
			// The vector runs from the point to the center, so a point on the side the normal
			// faces gives a negative dot product and is classified false.
			var vectorToPoint = mCenterPoint - point;
			var dotVectorNormal = mNormal.Dot(vectorToPoint);
			// A point within the epsilon of the plane counts as true, so points lying on the plane
			// are never split off by rounding. The distance is only exact when the normal has unit
			// length.
			var pointClassification = dotVectorNormal >= -PointPlaneClassificationEpsilon;

			return pointClassification;
		}

		/// <summary>
		/// Classifies points relative to a plane.
		/// </summary>
		/// <param name="points">Points to classify.</param>
		/// <param name="classifications">Classification results</param>
		/// <returns>
		/// True if at least one point is above, and one point is below a plane.
		/// False if all points are either above, or below a plane.
		/// </returns>
		public bool ClassifyPoints(HPS.Point[] points, out bool[] classifications)
		{
			classifications = points.Select(ClassifyPoint).ToArray();

			// Empty input returns false before index 0 is read.
			if (classifications.Length == 0)
			{
				return false;
			}

			var c = classifications[0];
			return !classifications.All(cl => cl == c);
		}

		/// <summary>
		/// Intersects a segment defined by points <paramref name="p1"/> and <paramref name="p2"/> with this plane
		/// </summary>
		/// <param name="p1">First point of a line segment.</param>
		/// <param name="p2">Second point of a line segment.</param>
		/// <returns>An intersection.</returns>
		public HPS.Point IntersectWithSegment(HPS.Point p1, HPS.Point p2)
		{
			// The direction runs from p2 toward p1, while the offset below is measured from p1.
			var line = p1 - p2;
			var lineLength = line.Length();
			var lineDir = line.Normalize();

			HPS.Point intersection;
			var rayPlaneIntersection = (float)lineDir.Dot(mNormal);
			// A segment parallel to the plane has no single crossing, so p2 is returned unchanged.
			if (Math3DUtilities.Equal(rayPlaneIntersection, 0.0f))
			{
				intersection = p2;
			}
			else
			{
				var rayPlaneOffset = (mCenterPoint - p1).Dot(mNormal) / rayPlaneIntersection;
				// The offset is capped at the segment length but not floored at zero, so the
				// result can still lie outside the segment on the p1 side.
				if (rayPlaneOffset > lineLength)
				{
					rayPlaneOffset = lineLength;
				}
				intersection = p1 + (float)rayPlaneOffset * lineDir;
			}

			return intersection;
		}

		/// <summary>
		/// Determines if a box intersects this plane.
		/// </summary>
		/// <param name="box">A box to test.</param>
		/// <returns>True if a box intersects the plane.</returns>
		public bool IntersectsBox(HPS.Point[] box)
		{
			if (box == null)
				return false;

			// The eight corners of the axis-aligned box are classified, so the test is true when
			// the box straddles the plane even if the points passed in do not.
			var axisAlignedBox = BoundingBoxUtilities.GetEightPointAxisAlignedBoundingBox(box);
			return ClassifyPoints(axisAlignedBox, out var classification);
		}

		/// <summary>
		/// Trims points
		/// </summary>
		/// <param name="classifications">Collection of classifications for each point in the points array.</param>
		/// <param name="points">Array of points to test the classifications against.</param>
		/// <returns>True if the points were trimmed</returns>
		public bool TrimEdgePoints(bool[] classifications, ref HPS.Point[] points)
		{
			var nPoints = points.Length;

			// For a closed loop (first point equals last) that starts on the kept side, the arrays
			// are rotated in place so the walk starts at the last dropped point. Both arrays are
			// changed for the caller, and there must be at least one false entry, or LastIndexOf
			// returns -1 and the copies fail.
			if (Equals(points[0], points[nPoints - 1]) && classifications[0])
			{
				// Example: with 6 points and the last false at index 4, the tail [4..5] moves to
				// the front and [0..3] shifts right by 2.
				var lastBad = Array.LastIndexOf(classifications, false);
				var lenFront = nPoints - lastBad;
				var lenBack = lastBad;

				var tempClassFront = new bool[lenFront];
				Array.Copy(classifications, lastBad, tempClassFront, 0, lenFront);
				Array.Copy(classifications, 0, classifications, lenFront, lenBack);
				Array.Copy(tempClassFront, 0, classifications, 0, lenFront);

				var tempPointsFront = new HPS.Point[lenFront];
				Array.Copy(points, lastBad, tempPointsFront, 0, lenFront);
				Array.Copy(points, 0, points, lenFront, lenBack);
				Array.Copy(tempPointsFront, 0, points, 0, lenFront);
			}

			var trimmedPoints = new List<HPS.Point>();
			var lastClass = classifications[0];
			var lastPoint = points[0];

			// The walk keeps only the first run of true points. Each change of side adds the
			// crossing point, and the walk stops at the first crossing from true to false.
			for (var i = 0; i < nPoints; i++)
			{
				var curClass = classifications[i];
				var curPoint = points[i];

				if (curClass == lastClass)
				{
					if (curClass)
						trimmedPoints.Add(curPoint);
				}
				else
				{
					var interPoint = IntersectWithSegment(lastPoint, curPoint);
					trimmedPoints.Add(interPoint);

					// Once the points leave the kept side, later points are dropped even if they
					// come back.
					if (curClass == false)
						break;

					trimmedPoints.Add(curPoint);
				}

				lastClass = curClass;
				lastPoint = curPoint;
			}

			// Fewer than two points cannot form an edge, so points is left as the caller passed it
			// (apart from any rotation above).
			if (trimmedPoints.Count < 2)
				return false;

			points = trimmedPoints.ToArray();
			return true;
		}

		public PlaneModel(HPS.Plane plane)
		{
			//HPS.Plane.Equation: {A,B,C} is the normal,
			//Plane.d is the negative distance from the origin to the plane, therefore the 4th coordinate
			//of a point on the plane must be the negative of the inner product of the normal and the point.
			//Center of plane is (0,0,0) - distance*normal
			mNormal = new HPS.Vector(plane.a, plane.b, plane.c);
			// With plane (0,0,1,-5) the center is origin - (0,0,1)*(-5) = (0,0,5), which satisfies
			// z - 5 = 0.
			mCenterPoint = HPS.Point.Origin() - mNormal * plane.d;
		}
	}
}
