using Caliburn.Micro;
using HPS;
using SpinFire.Core;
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
    /// <see cref="MarkupModel"/> measuring the minimum distance between two <see cref="SurfaceModel"/>s.
    /// </summary>
    public class MinimumDistanceBetweenTwoSurfacesModel : DistanceModel
    {
        /// <summary>
        /// Creates a <see cref="MinimumDistanceBetweenTwoSurfacesModel"/> and initializes it.
        /// </summary>
        /// <param name="graphicsModel"><see cref="GraphicsModel"/> containing the markup.</param>
        /// <param name="anchorPoint1">First anchor point.</param>
        /// <param name="anchorPoint2">Second anchor point.</param>
        /// <param name="insertPoint">The position of the markup.</param>
        /// <param name="distanceType"></param>
        /// <returns></returns>
        public static MinimumDistanceBetweenTwoSurfacesModel Create(GraphicsModel graphicsModel,
            in Point3D anchorPoint1, in Point3D anchorPoint2, in Point3D insertPoint, DistanceType distanceType)
        {
            // Unlike the edge-point variant, only the two anchor points define this distance; no
            // extra edge point is stored.
            var minimumDistanceBetweenTwoSurfacesData = new MinimumDistanceBetweenTwoSurfacesData
            {
                AnchorPoint1 = anchorPoint1,
                AnchorPoint2 = anchorPoint2,
                InsertPoint = insertPoint,
                DistanceType = distanceType
            };

            // Initialize runs after construction so callers get a ready markup; code that uses the
            // public constructor directly must call Initialize itself.
            var minimumDistanceBetweenTwoSurfacesModel =
                new MinimumDistanceBetweenTwoSurfacesModel(graphicsModel, minimumDistanceBetweenTwoSurfacesData);
            minimumDistanceBetweenTwoSurfacesModel.Initialize();
            return minimumDistanceBetweenTwoSurfacesModel;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MinimumDistanceBetweenTwoSurfacesModel"/> class.
        /// </summary>
        /// <param name="graphicsModel">The graphics model.</param>
        /// <param name="minimumDistanceBetweenTwoSurfacesData">The minimum distance between two surfaces data.</param>
        public MinimumDistanceBetweenTwoSurfacesModel(GraphicsModel graphicsModel,
            MinimumDistanceBetweenTwoSurfacesData minimumDistanceBetweenTwoSurfacesData)
            : base(MarkupType.MinimumDistanceBetweenTwoSurfaces, graphicsModel,
                minimumDistanceBetweenTwoSurfacesData, true)
        {
        }
    }
}
