using Caliburn.Micro;
using System.Linq;
using HPS;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using ICommand = System.Windows.Input.ICommand;
using OfType = System.Linq.Enumerable;

namespace SpinFire.Graphics.Models.Markups
{
    /// <summary>
    /// A distance markup between the closest (minimum) distance of two surfaces.
    /// </summary>
    public class DistanceBetweenTwoSurfacesModel : DistanceModel
    {
        private readonly DistanceBetweenTwoSurfacesData _distanceBetweenTwoSurfacesData;

        /// <summary>
        /// Gets the <see cref="DistanceBetweenTwoSurfacesData"/> of the markup.
        /// </summary>
        public DistanceBetweenTwoSurfacesData DistanceBetweenTwoSurfacesData => _distanceBetweenTwoSurfacesData;

        /// <inheritdoc />
        protected override MarkupGraphicsModel CreateMarkupGraphicsModel(GraphicsView graphicsView)
        {
            // The edge point becomes the second pre-anchor point, mapped into the relative
            // coordinate system when there is one. This is set before the base builds the graphics
            // so the base can use it.
            RelativePreAnchorPoint2 = RelativeCoordinateSystem != null
                ? new HPS.Point(RelativeCoordinateSystem.TransformPointFromGlobalToRelativeCoordinateSystem(
                    new HPS.Vector(_distanceBetweenTwoSurfacesData.EdgePoint.ToHpsPoint())))
                : _distanceBetweenTwoSurfacesData.EdgePoint.ToHpsPoint();

            return base.CreateMarkupGraphicsModel(graphicsView);
        }

        /// <summary>
        /// Creates a <see cref="DistanceBetweenTwoSurfacesModel"/> and initializes it.
        /// </summary>
        /// <param name="graphicsModel"><see cref="GraphicsModel"/> containing the markup.</param>
        /// <param name="anchorPoint1">First anchor point.</param>
        /// <param name="anchorPoint2">Second anchor point.</param>
        /// <param name="edgePoint">Point on edge, typically perpendicular to one of the anchor points.</param>
        /// <param name="insertPoint">The position of the markup.</param>
        /// <param name="distanceType"></param>
        /// <returns></returns>
        public static DistanceBetweenTwoSurfacesModel Create(GraphicsModel graphicsModel, in Point3D anchorPoint1,
            in Point3D anchorPoint2, in Point3D edgePoint, in Point3D insertPoint, DistanceType distanceType)
        {
            // The edge point is stored with the anchors so CreateMarkupGraphicsModel can draw from
            // it later.
            var distanceBetweenTwoSurfacesData = new DistanceBetweenTwoSurfacesData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                EdgePoint = edgePoint,
                InsertPoint = insertPoint,
                DistanceType = distanceType
            };

            // Initialize runs after construction so the markup is fully set up before it is
            // returned; the public constructor alone does not call it.
            var distanceBetweenTwoSurfacesModel =
                new DistanceBetweenTwoSurfacesModel(graphicsModel, distanceBetweenTwoSurfacesData);
            distanceBetweenTwoSurfacesModel.Initialize();
            return distanceBetweenTwoSurfacesModel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DistanceBetweenTwoSurfacesModel"/> class based on the specified arguments.
        /// </summary>
        /// <param name="graphicsModel">Containing graphics model.</param>
        /// <param name="distanceBetweenTwoSurfacesData"><see cref="DistanceBetweenTwoSurfacesData"/> containing the dimension information.</param>
        public DistanceBetweenTwoSurfacesModel(GraphicsModel graphicsModel,
            DistanceBetweenTwoSurfacesData distanceBetweenTwoSurfacesData)
            : base(MarkupType.DistanceBetweenTwoSurfaces, graphicsModel,
                distanceBetweenTwoSurfacesData, true)
        {
            // The data is kept in its own field so the EdgePoint, which the base distance data
            // does not hold, stays reachable.
            _distanceBetweenTwoSurfacesData = distanceBetweenTwoSurfacesData;
        }
    }
}
