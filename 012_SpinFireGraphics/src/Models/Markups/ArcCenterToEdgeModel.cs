/*
 * Distance markup from an arc center to an edge that is given as a list of points.
 * ClosestSegmentFromCenterline finds the pair of points the dimension spans: one on the arc's
 * centerline and one on the edge. Create packs all inputs into the data object, then scales and
 * initializes the model.
 */
using System.Linq;

using SpinFire.Core.Linq;
using SpinFire.IO.Data.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Extensions;
using SpinFire.LinearAlgebra.Geometry;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class ArcCenterToEdgeModel : ArcCenterToItemModel<ArcCenterToEdgeData>
    {
        #region Protected Methods

        /// <summary>
        /// Returns a two-point array: the point on the centerline first, then the point on the
        /// edge. The centerline is the segment from arcCenter to arcCenterlinePoint. preAnchor is
        /// set only when the edge is straight and is null otherwise.
        /// </summary>
        protected override Point3D[] ClosestSegmentFromCenterline( ArcCenterToEdgeData arcCenterToEdgeData, in Point3D arcCenter,
                                                                   in Point3D arcCenterlinePoint, out Point3D? preAnchor )
        {
            Point3D[] points = arcCenterToEdgeData.EdgePoints;

            // When the points are collinear within 1e-7, they are handled as the single segment
            // between the first and last point.
            if( points.IsLinear( 1e-7 ) )
            {
                // Edge points are linear (degenerate case); therefore calculate the expansion points
                // on the centerline and on the segment through the first and last edge points.
                SegmentMath.GetClosestPoints( new[] { arcCenter, arcCenterlinePoint },
                                              new[] { points.First(), points.Last() },
                                              out Point3D expansionPoint, out Point3D edgeExpansionPoint, out _ );
                // The furthest edge point from the edge expansion point is used as the preAnchor.
                preAnchor = points.ArgMax( p => ( p - edgeExpansionPoint ).SquareMagnitude );

                return new[] { expansionPoint, edgeExpansionPoint };
            }

            preAnchor = null;

            // For an edge that is not straight, the closest intersection between the centerline
            // and the edge polyline gives both points; the third output is discarded.
            PolylineMath.GetClosestIntersectionPoint( new[] { arcCenter, arcCenterlinePoint }, arcCenterToEdgeData.EdgePoints,
                                                      out Point3D arcCenterLinePoint, out Point3D edgePoint, out _ );

            return new[] { arcCenterLinePoint, edgePoint };
        }

        #endregion // Protected Methods


        #region Public Methods

        public static ArcCenterToEdgeModel Create( GraphicsModel graphicsModel, 
                                                   in Point3D anchorPoint1, in Point3D anchorPoint2, in Point3D edgePoint,
                                                   in Vector3D perpendicularArc1Vector, Point3D[] edgePoints,
                                                   in Point3D insertPoint,
                                                   DistanceType distanceType, double geometryScale )
        {
            ArcCenterToEdgeData arcCenterToEdgeData = new ArcCenterToEdgeData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,

                EdgePoint = edgePoint,
                PerpendicularArc1Vector = perpendicularArc1Vector,

                EdgePoints = edgePoints,
                
                InsertPoint = insertPoint,

                DistanceType = distanceType
            };

            ArcCenterToEdgeModel arcCenterToEdgeModel = new ArcCenterToEdgeModel( graphicsModel, arcCenterToEdgeData );

            arcCenterToEdgeModel.SetMarkupGeometryScale( geometryScale, false );

            // The data and the scale are both in place before Initialize runs.
            arcCenterToEdgeModel.Initialize();

            return arcCenterToEdgeModel;
        }

        public ArcCenterToEdgeModel( GraphicsModel graphicsModel, ArcCenterToEdgeData arcCenterToEdgeData ) : 
            base(MarkupModel.MarkupType.ArcCenterToEdge, graphicsModel, arcCenterToEdgeData, true) {}

        #endregion // Public Methods
    }
}
