/*
 * Measures the minimum distance between two picked surfaces. Each selection model supplies a shell
 * key, an item matrix and a surface. Each shell's points are transformed by its matrix and
 * combined with its face list into BRep data, and the two BReps go to a minimum-distance routine.
 * Each resulting point is replaced by its projection onto the picked surface when projection
 * succeeds. Before the second pick becomes active, the first pick's surface is handed to the
 * second model.
 */
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.Graphics.Models.Markups;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using System.Collections.Generic;
using HPS;
using HpsPoint = HPS.Point;
using SpinFire.Graphics;
using SpinFire.Visualize.Utilities;
using Point3D = SpinFire.LinearAlgebra.Primitives.Point3D;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class MinimumDistanceBetweenTwoSurfacesOperator : DistanceOperator<Interactive3DCanvas, Interactive3DView>
	{
		private readonly SelectedNormalOnSurfaceModel _firstSelectedNormalOnSurfaceModel;
        private readonly SelectedNormalOnSurfaceModel _secondSelectedNormalOnSurfaceModel;

		protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
		{
			return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
			{
				_firstSelectedNormalOnSurfaceModel, _secondSelectedNormalOnSurfaceModel
			};
		}

		protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
		{
			// Forwards every selection detail to the static builder, which does all of the
			// geometry work.
			return CreateMinimumDistanceBetweenTwoSurfacesModel(InteractiveCanvas.Graphics3DModel, initialPoint,
				_firstSelectedNormalOnSurfaceModel.SelectedShellKey, _secondSelectedNormalOnSurfaceModel.SelectedShellKey,
                _firstSelectedNormalOnSurfaceModel.SelectionItemMatrix, _secondSelectedNormalOnSurfaceModel.SelectionItemMatrix,
                _firstSelectedNormalOnSurfaceModel.SelectedSurfaceItemModel,
				_secondSelectedNormalOnSurfaceModel.SelectedSurfaceItemModel, DistanceType);
		}

        protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
            {
                    {
                        _firstSelectedNormalOnSurfaceModel, "PickFirstSurface"
                    },
                    {
                        _secondSelectedNormalOnSurfaceModel, "PickSecondSurface"
                    }
            };
        }

		/// <summary>
		/// Public and static, so callers can supply shells, matrices and surfaces directly.
		/// </summary>
		public static MinimumDistanceBetweenTwoSurfacesModel? CreateMinimumDistanceBetweenTwoSurfacesModel(Graphics3DModel graphics3DModel,
			in Point3D initialPoint, ShellKey shellKey1, ShellKey shellKey2, MatrixKit shellMatrix1,
			MatrixKit shellMatrix2, ISurface firstSurface, ISurface secondSurface, DistanceType distanceType)
		{
			// A missing shell on either side yields no markup; the surfaces themselves are not
			// checked here.
			if (shellKey1 == null || shellKey2 == null)
				return null;

			HpsPoint[] firstSurfacePoints;
			shellKey1.ShowPoints(out firstSurfacePoints);
			HpsPoint[] secondSurfacePoints;
			shellKey2.ShowPoints(out secondSurfacePoints);

			int[] firstSurfaceFaces;
			shellKey1.ShowFacelist(out firstSurfaceFaces);
			int[] secondSurfaceFaces;
			shellKey2.ShowFacelist(out secondSurfaceFaces);

			// Points are moved by their shell's matrix before the search, so the search works on
			// transformed positions rather than the shell's stored ones.
			var firstSurfaceTriangles = new BRepData(MatrixConversions.ToMatrix4x4D(shellMatrix1).Transform(firstSurfacePoints.ToPoint3Ds()),
				firstSurfaceFaces);
			var secondSurfaceTriangles = new BRepData(MatrixConversions.ToMatrix4x4D(shellMatrix2).Transform(secondSurfacePoints.ToPoint3Ds()),
				secondSurfaceFaces);

			// The computed distance is discarded and only the two closest points are kept; the
			// last argument is left at its default.
			Math3DUtilities.MinimumDistanceBetweenBreps(firstSurfaceTriangles, secondSurfaceTriangles, out double distance,
				out Point3D firstSurfacePoint, out Point3D secondSurfacePoint, default);

			HpsPoint[] pointsArr =
			{
				firstSurfacePoint.ToHpsPoint(), secondSurfacePoint.ToHpsPoint()
			};

			// If projection onto the first surface fails, the raw closest point stays; each
			// endpoint is handled on its own.
			if (SelectedItemOnSurfaceModel.GetProjectedOnBRepPoint(pointsArr[0], firstSurface,
				graphics3DModel.SelectedGraphics3DView, out HpsPoint firstEdge))
			{
				pointsArr[0] = firstEdge;
			}

			if (SelectedItemOnSurfaceModel.GetProjectedOnBRepPoint(pointsArr[1], secondSurface,
				graphics3DModel.SelectedGraphics3DView, out var secondEdge))
			{
				pointsArr[1] = secondEdge;
			}

			var graphicsModel = graphics3DModel;
			var convertedFirstPoint = pointsArr[0].ToPoint3D();
			var convertedSecondPoint = pointsArr[1].ToPoint3D();

			return MinimumDistanceBetweenTwoSurfacesModel.Create(graphicsModel, convertedFirstPoint,
				convertedSecondPoint, initialPoint, distanceType);
		}

		/// <summary>
		/// Gives the second model the surface chosen in the first pick before the second selection
		/// becomes active.
		/// </summary>
		protected override void BeforeActivateNextSelectedItem()
		{
            _secondSelectedNormalOnSurfaceModel.PreviousSelectedSurfaceItemModel = _firstSelectedNormalOnSurfaceModel.SelectedSurfaceItemModel;
		}

		public MinimumDistanceBetweenTwoSurfacesOperator(Caliburn.Micro.IEventAggregator? events,
			Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas)
		{
			MeasurementDisplayNameResourceKey = "MinimumDistanceBetweenTwoSurfaces";

			// Both models get the same arguments, including the true flag, and differ only in
			// order and prompt key.
			_firstSelectedNormalOnSurfaceModel =
				new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, true);
			_secondSelectedNormalOnSurfaceModel =
				new SelectedNormalOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, true);
		}
    }
}
