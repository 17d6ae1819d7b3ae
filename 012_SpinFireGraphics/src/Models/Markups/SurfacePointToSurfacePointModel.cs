/*
 * Builds a distance markup between two surface points. Create packs the two anchors, the label
 * position and the distance type, and all calculation and drawing are left to DistanceModel.
 */
using SpinFire.IO.Data.Markups.Linear;

namespace SpinFire.Graphics.Models.Markups
{
    public class SurfacePointToSurfacePointModel : DistanceModel
    {
        #region Methods

        public static SurfacePointToSurfacePointModel Create(
            GraphicsModel graphicsModel, 
            in SpinFire.LinearAlgebra.Primitives.Point3D anchorPoint1, 
            in SpinFire.LinearAlgebra.Primitives.Point3D anchorPoint2, 
            in SpinFire.LinearAlgebra.Primitives.Point3D insertPoint, 
            DistanceType distanceType)
        {
            var data = new SurfacePointToSurfacePointData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                InsertPoint = insertPoint,
                DistanceType = distanceType
            };

            // Initialize runs right after construction; no geometry scale is set.
            var markupModel = new SurfacePointToSurfacePointModel(graphicsModel, data);
            markupModel.Initialize();
            return markupModel;
        }


        #endregion

        #region Constructor

        /// <summary>
        /// No typed data reference is kept, since nothing in this class reads the data after
        /// construction.
        /// </summary>
        public SurfacePointToSurfacePointModel(GraphicsModel graphicsModel, SurfacePointToSurfacePointData surfacePointToSurfacePointData) 
            : base(MarkupType.SurfacePointToSurfacePoint, graphicsModel, surfacePointToSurfacePointData, true)
        {
        }

        #endregion
    }
}
