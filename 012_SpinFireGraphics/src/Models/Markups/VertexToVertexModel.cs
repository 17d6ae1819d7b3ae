/*
 * Models a distance markup between two vertices. Create fills the data from the two anchor points,
 * the insert point and the distance type, sets the geometry scale and then calls Initialize.
 */
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.Graphics.Models.Markups
{
    public class VertexToVertexModel : DistanceModel
    {
        public static VertexToVertexModel Create(GraphicsModel graphicsModel, in Point3D anchorPoint1, in Point3D anchorPoint2,
            in Point3D insertPoint, DistanceType distanceType, double geometryScale)
        {
            var vertexToVertexData = new VertexToVertexData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                InsertPoint = insertPoint,
                DistanceType = distanceType
            };
            var vertexToVertexModel = new VertexToVertexModel(graphicsModel, vertexToVertexData);
            // The scale is set before Initialize so the first measured label already reflects it.
            vertexToVertexModel.SetMarkupGeometryScale(geometryScale);
            vertexToVertexModel.Initialize();
            return vertexToVertexModel;
        }

        public VertexToVertexModel(GraphicsModel graphicsModel,
            VertexToVertexData vertexToVertexData) : base(MarkupModel.MarkupType.VertexToVertex,
                graphicsModel, vertexToVertexData) { }
    }
}
