using HPS;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Circular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using SpinFire.Graphics;
using SpinFire.IO;
using SpinFire.Visualize;
using Vector3D = SpinFire.LinearAlgebra.Primitives.Vector3D;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// Minimum distance ArcCenter To Surface
    /// </summary>
    public class MinimumDistanceArcCenterToSurfaceModel : ArcCenterToPointModel
    {
        /// <summary>
        /// Gets a boolean indicating whether the model supports centerline by checking if the PerpendicularArc1Vector is zero.
        /// </summary>
        public bool SupportsCenterline => !((MinimumDistanceArcCenterToSurfaceData)MarkupData).PerpendicularArc1Vector
            .IsZero;

        /// <summary>
        /// Create a MinimumDistanceArcCenterToSurfaceModel
        /// </summary>
        /// <param name="graphicsModel">The graphics model.</param>
        /// <param name="anchorPoint1">The first anchor point.</param>
        /// <param name="anchorPoint2">The second anchor point.</param>
        /// <param name="insertPoint">insertPoint</param>
        /// <param name="perpendicularArc1Vector">perpendicularArc1Vector</param>
        /// <param name="distanceType">Type of the distance.</param>
        /// <returns>
        /// Created MinimumDistanceArcCenterToSurfaceModel
        /// </returns>
        public static MinimumDistanceArcCenterToSurfaceModel Create(
            GraphicsModel graphicsModel, in Point3D anchorPoint1, in Point3D anchorPoint2, in Point3D insertPoint, in Vector3D perpendicularArc1Vector, DistanceType distanceType)
        {
            // A zero PerpendicularArc1Vector is allowed. It makes SupportsCenterline false, so no
            // centerline is offered for this markup.
            var minimumDistanceArcCenterToSurfaceData = new MinimumDistanceArcCenterToSurfaceData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                InsertPoint = insertPoint,
                PerpendicularArc1Vector = perpendicularArc1Vector,
                DistanceType = distanceType
            };

            // Initialize runs after construction so the returned markup is ready to use.
            var arcDimensionModel =
                new MinimumDistanceArcCenterToSurfaceModel(graphicsModel, minimumDistanceArcCenterToSurfaceData);
            arcDimensionModel.Initialize();
            return arcDimensionModel;
        }

        /// <summary>
        /// Create a MinimumDistanceArcCenterToSurfaceModel
        /// </summary>
        /// <param name="graphicsModel">The graphics model.</param>
        /// <param name="minimumDistanceArcCenterToSurfaceData">The arc dimension data.</param>
        public MinimumDistanceArcCenterToSurfaceModel(
            GraphicsModel graphicsModel,
            MinimumDistanceArcCenterToSurfaceData minimumDistanceArcCenterToSurfaceData)
            : base(
                MarkupType.MinimumDistanceArcCenterToSurface,
                graphicsModel,
                minimumDistanceArcCenterToSurfaceData)
        {
        }
    }
}
