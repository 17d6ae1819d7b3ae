/*
 * Builds an angle markup between two picked surfaces. CreateMarkup reads each surface's boundary
 * and inner points through its item's NetModellingMatrix and tests whether each boundary fits a
 * plane within NormalDeviation. If neither is flat, it warns and yields no markup. If both are
 * flat, it derives three points for a signed angle. If exactly one is flat, that surface and the
 * other surface go to CreateModelForInnerUnflatSelected. The two SelectedSurfaceModel fields,
 * created in the constructor with the shared highlighting segment, are the state every path reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using Plane = SpinFire.LinearAlgebra.Primitives.Plane;
#pragma warning disable CS0618

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    /// <summary>
    /// This operator represents the markup that can automatically measure two surfaces.
    /// </summary>
    public partial class TwoSurfacesAngleOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        /// <summary>
        /// Tolerance handed to TryGetFittingPlane when deciding whether a surface boundary counts
        /// as flat.
        /// </summary>
        private const double NormalDeviation = 0.001;
        private const double MinAngleVariance = 1e-7;
        private const double MinSqrDistance = 100;
        private const double MinAngle = 1e-7;

        private readonly SelectedSurfaceModel _firstSelectedSurfaceModel;
        private readonly SelectedSurfaceModel _secondSelectedSurfaceModel;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems() => new[] { _firstSelectedSurfaceModel, _secondSelectedSurfaceModel };

        /// <summary>
        /// Fits a plane to the inner points the boundary's convex hull filter accepts, then finds
        /// which axis (normal, X, Y) lies closest to direction, ignoring each axis's sign, and
        /// returns that axis's unnormalized length. direction should be unit length so the dot
        /// products stay within Acos's domain. Example: direction (0,0,1) and normal (0,0,2) give
        /// angles 0 and π, so the minimum is 0, index 0 wins and 2 is returned. On ties IndexOf
        /// takes the earliest, so the normal wins first, then X.
        /// </summary>
        private static double DistanceToClosestDirection(in (Point3D[] Boundary, Point3D[] InnerPoints) flatSurface, in Vector3D direction)
        {
            ConvexHull hull = new ConvexHull(flatSurface.Boundary.ToArray());
            PlaneUtilities.GetFittingPlane(PlaneUtilities.DefaultAccuracy, flatSurface.InnerPoints, new ConvexBoundaryPointFilter(hull),
                out Point3D centerOfMass, out Vector3D normal, out Vector3D axisX, out Vector3D axisY);
            Vector3D normalized = normal.Normalize();
            Vector3D normalizedX = axisX.Normalize();
            Vector3D normalizedY = axisY.Normalize();

            double[] angles = new double[3];
            angles[0] = Math.Min(Math.Acos(direction.Dot(in normalized)), Math.Acos(direction.Dot(-normalized)));
            angles[1] = Math.Min(Math.Acos(direction.Dot(in normalizedX)), Math.Acos(direction.Dot(-normalizedX)));
            angles[2] = Math.Min(Math.Acos(direction.Dot(in normalizedY)), Math.Acos(direction.Dot(-normalizedY)));
            int index = Array.IndexOf(angles, angles.Min());

            return index switch
            {
                0 => normal.Length(),
                1 => axisX.Length(),
                _ => axisY.Length()
            };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            (Point3D[] Boundary, Point3D[] InnerPoints) firstFlatSurface = _firstSelectedSurfaceModel.SelectedShellKey.GetBoundaryAndInnerPointsInRoundedPrecision(_firstSelectedSurfaceModel.AssemblyItemModel.NetModellingMatrix);
            (Point3D[] Boundary, Point3D[] InnerPoints) secondFlatSurface = _secondSelectedSurfaceModel.SelectedShellKey.GetBoundaryAndInnerPointsInRoundedPrecision(_secondSelectedSurfaceModel.AssemblyItemModel.NetModellingMatrix);
            Point3D[] firstBoundary = firstFlatSurface.Boundary;
            Point3D[] secondBoundary = secondFlatSurface.Boundary;

            // Flatness is judged on boundary points alone; the full tuples with inner points go on
            // to the one-flat helper.
            bool firstAreFlat = firstBoundary.TryGetFittingPlane(out Plane firstPlane, NormalDeviation);
            bool secondAreFlat = secondBoundary.TryGetFittingPlane(out Plane secondPlane, NormalDeviation);
            if (!firstAreFlat && !secondAreFlat)
            {
                // Execute.OnUIThread creates the message box on the UI dispatcher; text and title
                // come from application resources.
                Execute.OnUIThread(() => { SpinFire.Controls.MessageBox.MessageBox.Show(System.Windows.Application.Current.TryFindResource("SurfacesNotFlat").ToString(), System.Windows.Application.Current.TryFindResource("TwoSurfacesAngleMeasurementFailed").ToString(), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, null, false); });
                return null;
            }

            if (firstAreFlat && secondAreFlat)
            {
                // The three points become the two arms and the vertex of a signed angle; a false
                // return leaves no markup.
                if (GetPointsForTwoSurfacesModel(firstPlane, secondPlane, firstBoundary, secondBoundary, out Point3D pointOnFirstSurface, out Point3D pointOnSecondSurface, out Point3D support))
                {
                    return TwoSurfacesAngleModel.Create(InteractiveCanvas.Graphics3DModel, pointOnFirstSurface, support, pointOnSecondSurface, initialPoint, CalculationType.SignedAngle);
                }

                return null;
            }
            else if (firstAreFlat && CreateModelForInnerUnflatSelected(firstFlatSurface, firstPlane, secondFlatSurface,
                _secondSelectedSurfaceModel.AssemblyItemModel.Component, initialPoint, false, out TwoSurfacesAngleModel innerUnflatModel))
            {
                // Only the first surface is flat here, so it leads with the flag false; the next
                // branch swaps roles and passes true.
                return innerUnflatModel;
            }
            else if (secondAreFlat && CreateModelForInnerUnflatSelected(secondFlatSurface, secondPlane, firstFlatSurface,
                _firstSelectedSurfaceModel.AssemblyItemModel.Component, initialPoint, true, out innerUnflatModel))
            {
                return innerUnflatModel;
            }

            // Reached when exactly one surface is flat and the matching helper returned false.
            return null;
        }

        protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel() => new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
        {
            { _firstSelectedSurfaceModel, "PickFirstSurface" },
            { _secondSelectedSurfaceModel, "PickSecondSurface" }
        };

        /// <summary>
        /// Measures in world space; both selection models share the operator's highlighting
        /// segment.
        /// </summary>
        public TwoSurfacesAngleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "TwoSurfacesAngle";

            _firstSelectedSurfaceModel = new SelectedSurfaceModel(interactive3DCanvas, HighlightingSegmentKey);
            _secondSelectedSurfaceModel = new SelectedSurfaceModel(interactive3DCanvas, HighlightingSegmentKey);
        }
    }
}
