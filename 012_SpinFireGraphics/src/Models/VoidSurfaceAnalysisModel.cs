using HPS;
using System.Collections.Generic;

namespace SpinFire.Graphics.Models
{
    /// <summary>
    /// Describes one void-surface boundary in one of two forms, chosen by the constructor used;
    /// fields of the other form stay null.
    /// </summary>
    public class VoidSurfaceAnalysisModel
	{
		/// <summary>
		/// Defines types of void surface boundaries.
		/// </summary>
		public enum VoidSurfaceBoundaryType
		{
			/// <summary>
			/// The boundary is represented by the series of planes.
			/// </summary>
			MultiPlane,
			/// <summary>
			/// The boundary is represented by a polyline with outer cut normals.
			/// </summary>
			Smooth
		}

		/// <summary>
		/// Defines the type of the boundary.
		/// </summary>
		public VoidSurfaceBoundaryType BoundaryType { get; private set; }

		/// <summary>
		/// Contains all vertices of this boundary.
		/// </summary>
		public Point[] Points { get; private set; }

		/// <summary>
		/// If BoundaryType is Smooth, contains normals for each vertex in Points array.
		/// </summary>
		public Vector[] OutercutNormals { get; private set; }

		/// <summary>
		/// If BoundaryType is Smooth, defines whether order of points in Points is flipped.
		/// </summary>
		public bool DirectionFlipped { get; private set; }

		/// <summary>
		/// If BoundaryType is MultiPlane, contains all planes which constitute the boundary.
		/// </summary>
		public Plane[] Planes { get; private set; }

		/// <summary>
		/// If BoundaryType is MultiPlane, contains indices of planes for the points in array Points.
		/// </summary>
		public List<int>[] EdgePlanes { get; private set; }

		/// <summary>
		/// Gets the epsilon to compare points closeness.
		/// </summary>
		public double Epsilon { get; private set; }

		/// <summary>
		/// Constructs a new void surface analysis model.
		/// </summary>
		/// <param name="points">Points for the boundary polyline.</param>
		/// <param name="outercutNormals">Directions normals for each point in polyline.</param>
		/// <param name="directionFlipped">Whether order of points flipped.</param>
		/// <param name="epsilon">Epsilon to compare points closeness.</param>
		public VoidSurfaceAnalysisModel(Point[] points, Vector[] outercutNormals, bool directionFlipped, double epsilon)
		{
			// Smooth form: OutercutNormals is expected to hold one normal per entry in Points,
			// though the lengths are not checked.
			BoundaryType = VoidSurfaceBoundaryType.Smooth;
			Points = points;
			OutercutNormals = outercutNormals;
			DirectionFlipped = directionFlipped;
			Epsilon = epsilon;
		}

		/// <summary>
		/// Constructs a new void surface analysis model.
		/// </summary>
		/// <param name="points">Points for polyline planes.</param>
		/// <param name="planes">All boundary planes.</param>
		/// <param name="edgePlanes">All indices of planes constituted boundary.</param>
		/// <param name="epsilon">Epsilon to compare points closeness.</param>
		public VoidSurfaceAnalysisModel(Point[] points, Plane[] planes, List<int>[] edgePlanes, double epsilon)
		{
			Points = points;
			// MultiPlane form: each EdgePlanes entry lists indices into Planes, and
			// OutercutNormals stays null.
			BoundaryType = VoidSurfaceBoundaryType.MultiPlane;
			Planes = planes;
			EdgePlanes = edgePlanes;
			Epsilon = epsilon;
		}
	}
}
