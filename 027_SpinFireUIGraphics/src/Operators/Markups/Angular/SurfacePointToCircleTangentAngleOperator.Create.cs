using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    public partial class SurfacePointToCircleTangentAngleOperator
    {
        /// <summary>
        /// The angle at the surface point between the surface normal and the circle's tangent, taken
        /// where the circle comes nearest the surface point (the tangent lies in the circle's plane,
        /// across the radius towards that point). Null until the point, its normal and a circle are
        /// picked, or when the surface point sits on the circle's axis (no nearest point).
        /// </summary>
        public static SurfacePointToCircleTangentAngleModel CreateSurfacePointToCircleTangentAngleModel(Graphics3DModel graphics3DModel, in Point3D initialPoint,
            SelectedItemOnSurfaceModel selectedSurfacePointModel, SelectedCircleModel<Interactive3DCanvas, Interactive3DView> selectedCircleModel)
        {
            selectedCircleModel.GetEdgePoints(out var edgePoints);
            if (!selectedSurfacePointModel.SelectionPoint.HasValue || !selectedSurfacePointModel.Normal.HasValue || !(selectedCircleModel.CircleArc is { } circle))
            {
                return null;
            }

            var surfacePoint = selectedSurfacePointModel.SelectionPoint.Value.ToPoint3D();
            var circleNormal = Point3D.CalculateNormal(circle.Center, edgePoints.ToPoint3Ds());
            var towardsPoint = surfacePoint - circle.Center;
            var radial = towardsPoint - circleNormal * towardsPoint.Dot(circleNormal);
            if (circleNormal.LengthSquared() == 0 || radial.LengthSquared() == 0)
            {
                return null;
            }

            var tangent = circleNormal.Cross(radial.Normalize());
            var offNormalPoint = surfacePoint + selectedSurfacePointModel.Normal.Value.ToVector3D();
            return SurfacePointToCircleTangentAngleModel.Create(graphics3DModel, offNormalPoint, surfacePoint, surfacePoint + tangent, circle.Center, circleNormal, initialPoint);
        }
    }
}
