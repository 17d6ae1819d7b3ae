/*
 * Models a distance markup between a vertex and an edge. Before the base builds its graphics, the
 * edge point is converted to the relative coordinate system when there is one and stored as the
 * second pre-anchor point. Create fills the data and copies edgePoints only when they are given,
 * then sets the geometry scale and calls Initialize.
 */
using HPS;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public class VertexToEdgeModel : DistanceModel
    {
        private readonly VertexToEdgeData _vertexToEdgeData;

        public VertexToEdgeData VertexToEdgeData => this._vertexToEdgeData;

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            // This runs before the base call so that the base builds its graphics from the edge
            // point in the current coordinate system.
            if (RelativeCoordinateSystem != null)
                RelativePreAnchorPoint2 = RelativeCoordinateSystem
                    .TransformPointFromGlobalToRelativeCoordinateSystem(this._vertexToEdgeData.EdgePoint.ToHpsPoint());
            else
                RelativePreAnchorPoint2 = this._vertexToEdgeData.EdgePoint.ToHpsPoint();
            return base.CreateMarkupGraphicsModel(graphicsView);
        }

        #region Create Methods
        public static VertexToEdgeModel Create(GraphicsModel graphicsModel, in Point3D anchorPoint1,
            in Point3D anchorPoint2, in Point3D edgePoint, in Point3D insertPoint, DistanceType distanceType, Point3D[] edgePoints = null,
           double geometryScale = 1)
        {
            var vertexToEdgeData = new VertexToEdgeData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                EdgePoint = edgePoint,
                InsertPoint = insertPoint,
                DistanceType = distanceType
            };

            // When edgePoints is null, EdgePoints keeps whatever value the data object holds by
            // default.
            if (edgePoints != null)
                vertexToEdgeData.EdgePoints = edgePoints;
            var vertexToEdgeModel = new VertexToEdgeModel(graphicsModel, vertexToEdgeData);
            vertexToEdgeModel.SetMarkupGeometryScale(geometryScale);
            vertexToEdgeModel.Initialize();
            return vertexToEdgeModel;
        }
        #endregion
        public VertexToEdgeModel(GraphicsModel graphicsModel,
            VertexToEdgeData vertexToEdgeData) : base(MarkupModel.MarkupType.VertexToEdge, graphicsModel, vertexToEdgeData)
        {
            this._vertexToEdgeData = vertexToEdgeData;
        }
    }
}
