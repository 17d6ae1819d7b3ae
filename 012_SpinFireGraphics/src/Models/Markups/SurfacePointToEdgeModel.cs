/*
 * Builds a distance markup from a surface point to an edge. Drawing is left to DistanceModel; this
 * class only sets the second pre-anchor point from the stored edge point before the base builds
 * each view's graphics. Create packs two anchor points, the edge point, the label position and the
 * distance type.
 */
using HPS;
using SpinFire.Drawing;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfacePointToEdgeModel : DistanceModel
    {
        #region Fields

        private readonly SurfacePointToEdgeData m_surfacePointToEdgeData;
        #endregion

        #region Methods

        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            // This must be assigned before the base call so the base draws with the current edge
            // point. With a relative coordinate system, EdgePoint is converted from global to
            // relative coordinates; without one, it is used as is.
            RelativePreAnchorPoint2 = RelativeCoordinateSystem!=null 
                ? new HPS.Point(RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(new HPS.Vector(m_surfacePointToEdgeData.EdgePoint.ToHpsPoint()))) 
                : m_surfacePointToEdgeData.EdgePoint.ToHpsPoint();

            return base.CreateMarkupGraphicsModel(graphicsView);
        }

        public static SurfacePointToEdgeModel Create(
            GraphicsModel graphicsModel, 
            in SpinFire.LinearAlgebra.Primitives.Point3D anchorPoint1, 
            in SpinFire.LinearAlgebra.Primitives.Point3D anchorPoint2, 
            in SpinFire.LinearAlgebra.Primitives.Point3D edgePoint, 
            in SpinFire.LinearAlgebra.Primitives.Point3D insertPoint, 
            DistanceType distanceType)
        {
            var data = new SurfacePointToEdgeData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                EdgePoint = edgePoint,
                InsertPoint = insertPoint,
                DistanceType = distanceType
            };

            // Initialize runs straight after construction, with no geometry scale set.
            var markupModel = new SurfacePointToEdgeModel(graphicsModel, data);
            markupModel.Initialize();
            return markupModel;
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Passes true as the base's last argument, where the angle models here pass false.
        /// </summary>
        public SurfacePointToEdgeModel(GraphicsModel graphicsModel, SurfacePointToEdgeData surfacePointToEdgeData) : base(MarkupType.SurfacePointToEdge, graphicsModel, surfacePointToEdgeData, true)
        {
            m_surfacePointToEdgeData = surfacePointToEdgeData;
        }

        #endregion
    }
}
