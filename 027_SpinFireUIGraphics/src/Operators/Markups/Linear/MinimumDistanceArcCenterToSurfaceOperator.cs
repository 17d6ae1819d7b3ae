/*
 * Measures the minimum distance from the center of a picked arc or circle to a picked point on a
 * surface, and produces a markup model for it. Two selection models, the arc/circle one and then
 * the surface one, are given to the base distance operator, and each is paired with the resource
 * key of its prompt. On creation the arc or circle center is read and a normal is computed from
 * that center and the edge points. The center is then passed with the surface shell's matrix for
 * conversion. The raw and converted centers go to the markup model's Create. A static Create
 * repeats these steps from explicitly supplied models.
 */
using Caliburn.Micro;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using System.Collections.Generic;
using HpsPoint = HPS.Point;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class MinimumDistanceArcCenterToSurfaceOperator : DistanceOperator<Interactive3DCanvas, Interactive3DView>
	{
		/// <summary>
		/// Built in the constructor on the canvas with the operator's highlighting segment; it
		/// supplies the edge points and the arc or circle data whose center is measured.
		/// </summary>
		private readonly SelectedArcsAndCirclesModel<Interactive3DCanvas, Interactive3DView> _selectedArcsAndCirclesModel;
		private readonly SelectedPointOnSurfaceModel _selectedPointOnSurfaceModel;

		/// <summary>
		/// The arc/circle model is listed before the surface model, so the base operator receives
		/// the picks in that order.
		/// </summary>
		protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
		{
			return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
			{
				_selectedArcsAndCirclesModel, _selectedPointOnSurfaceModel
			};
		}

		protected override MarkupModel? CreateMarkup(in Point3D initialPoint)
		{
			var normal = _selectedPointOnSurfaceModel.Normal;
			var selectionPoint = _selectedPointOnSurfaceModel.SelectionPoint;

			// Without both a surface normal and a selection point there is nothing to measure to,
			// so no markup is created.
			if (normal == null || selectionPoint == null)
				return null;

			_selectedArcsAndCirclesModel.GetEdgePoints(out HpsPoint[] edgePoints);
            // Arc data is taken before circle data, so when both are set the arc center is used;
            // with neither set, the normal becomes Vector3D.Zero and the center falls back to the
            // origin.
            var arcOrCircleCenter = _selectedArcsAndCirclesModel.ArcData?.Center ?? _selectedArcsAndCirclesModel.CircleData?.Center;
			var commonNormal = arcOrCircleCenter.HasValue
				? Point3D.CalculateNormal(arcOrCircleCenter.Value, edgePoints.ToPoint3Ds())
				: Vector3D.Zero;
            var arcCenter = arcOrCircleCenter ?? Point3D.Origin;
			Point3D transformedArcCenter = default;
            // The center and its converted counterpart are both passed by ref, with the matrix
            // built from the picked surface's shell key and item matrix; transformedArcCenter
            // starts at default.
            SelectEdgeUtilities.ConvertSelectionDataByMatrix(ref arcCenter,
				SelectionMatrixUtilities.GetShellMatrix(_selectedPointOnSurfaceModel.SelectedShellKey,
					_selectedPointOnSurfaceModel.SelectionItemMatrix), ref transformedArcCenter);

			return MinimumDistanceArcCenterToSurfaceModel.Create(InteractiveCanvas.Graphics3DModel, arcCenter,
				transformedArcCenter, initialPoint, commonNormal, DistanceType);
		}

        /// <summary>
        /// Builds the same markup from a given graphics model and selection models, and returns
        /// null under the same missing-normal or missing-point rule as CreateMarkup.
        /// </summary>
        internal static MinimumDistanceArcCenterToSurfaceModel? Create(SpinFire.Graphics.GraphicsModel graphicsModel,
            in Point3D initialPoint, SelectedArcsAndCirclesModel<Interactive3DCanvas, Interactive3DView> selectedArcsAndCircleModel,
            SelectedPointOnSurfaceModel selectedPointOnSurfaceModel, DistanceType distanceType)
        {
            if (selectedPointOnSurfaceModel.Normal == null ||
                selectedPointOnSurfaceModel.SelectionPoint == null)
                return null;

            selectedArcsAndCircleModel.GetEdgePoints(out HpsPoint[] selectedHpsPoints);
            var commonNormal = Vector3D.Zero;
            var arcCenter = Point3D.Origin;
            if (selectedArcsAndCircleModel.ArcData != null)
            {
                arcCenter = selectedArcsAndCircleModel.ArcData.Value.Center;
                commonNormal = Point3D.CalculateNormal(in arcCenter, selectedHpsPoints.ToPoint3Ds());
            }

            // Circle data is checked after arc data here, so when both are set the circle's center
            // and normal replace the arc's. The instance method instead takes the arc center
            // first.
            if (selectedArcsAndCircleModel.CircleData != null)
            {
                arcCenter = selectedArcsAndCircleModel.CircleData.Value.Center;
                commonNormal = Point3D.CalculateNormal(in arcCenter, selectedHpsPoints.ToPoint3Ds());
            }

            Point3D transformedArcCenter = default;
            SelectEdgeUtilities.ConvertSelectionDataByMatrix(ref arcCenter,
                SelectionMatrixUtilities.GetShellMatrix(selectedPointOnSurfaceModel.SelectedShellKey,
                    selectedPointOnSurfaceModel.SelectionItemMatrix), ref transformedArcCenter);

            return MinimumDistanceArcCenterToSurfaceModel.Create(graphicsModel, arcCenter,
                transformedArcCenter, initialPoint, commonNormal, distanceType);
        }

		protected override MarkupOperatorOptions InitializeOptionsInstance()
        {
            return new ArcCenterToItemOperatorOptions();
        }

        /// <summary>
        /// The arc model supplies its own prompt key, while the surface pick uses a fixed key.
        /// </summary>
        protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
            {
                    {
                        _selectedArcsAndCirclesModel, _selectedArcsAndCirclesModel.InformationMessageResourceKey
                    },
                    {
                        _selectedPointOnSurfaceModel, "PickSurfaceToMeasureItsDistanceFromCenterOfArc"
                    }
            };
        }

        /// <summary>
        /// The display name key is set first. Both selection models are built on the base class's
        /// HighlightingSegmentKey, which has to be available once the base constructor has run.
        /// </summary>
        public MinimumDistanceArcCenterToSurfaceOperator(IEventAggregator? events, Interactive3DCanvas interactive3DCanvas) : base(events, interactive3DCanvas)
		{
			MeasurementDisplayNameResourceKey = "MinimumDistanceArcCenterToSurface";

			_selectedArcsAndCirclesModel = new SelectedArcsAndCirclesModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey);
			_selectedPointOnSurfaceModel = new SelectedPointOnSurfaceModel(interactive3DCanvas, HighlightingSegmentKey, false); 
		}
    }
}
