/*
 * Measures the distance between the centres of two picked arcs or circles. It plugs into
 * ArcCenterToItemOperator by supplying a second arc selection model and its prompt key. Its
 * CreateMarkup checks that both picks have view data with equal scales before the static Create
 * builds the model. Create takes each centre and a direction from the first centre toward the
 * midpoint of the first arc's edge points. It then passes these to ArcCenterToArcCenterModel with
 * the chosen distance type.
 */
namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
	using HPS;
	using SpinFire.LinearAlgebra.Primitives;
	using SpinFire.UI.Graphics.Canvases;
	using SpinFire.IO.Data.Markups.Linear;
	using SpinFire.Graphics.Models.Markups;
	using SpinFire.UI.Graphics.Models.Markups.Selection;
	using SpinFire.UI.Graphics.Operators.Markups.Linear.Options;
	using SpinFire.UI.Graphics.Operators.Markups.Options;
	using SpinFire.UI.Graphics.Views;
	using SpinFire.Visualize;
	using SpinFire.Visualize.Utilities;
	using SpinFire.Graphics;
	using SpinFire.LinearAlgebra.Utilities;
	using SpinFire.Graphics.Utilities;
	using System.Windows;
	using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
	using Point = HPS.Point;

	internal class ArcCenterToArcCenterOperator<TInteractiveCanvas, TInteractiveView> : ArcCenterToItemOperator<TInteractiveCanvas, TInteractiveView, SelectedArcModel<TInteractiveCanvas, TInteractiveView>>
    where TInteractiveCanvas : InteractiveCanvas
    where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// The second pick is another arc, so the base class's generic slot is filled with an arc
        /// model.
        /// </summary>
        protected override SelectedArcModel<TInteractiveCanvas, TInteractiveView> CreateSelectedItemModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
        {
            return new SelectedArcModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, highlightingSegmentKey);
        }

        protected override string GetSecondEntityInformationMessageResourceKey()
        {
            return "PickAnotherArcToMeasureItsDistanceFromFirstArc";
        }

        protected internal override MarkupModel CreateMarkup(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<TInteractiveCanvas, TInteractiveView> firstModel,
            SelectedArcModel<TInteractiveCanvas, TInteractiveView> secondModel, DistanceType distanceType)
        {
            // The markup is dropped if either pick lacks view data.
            if (!OperatorUtilities.GetSelectionGeometryViewData(firstModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData firstViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(secondModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData secondViewData))
            {
                return null;
            }

            // Both picks must share one scale, because only the first one's scale becomes the
            // length-units factor.
            if (!EqualityUtilities.AreEqual(firstViewData.Scale, secondViewData.Scale))
            {
                var caption = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(),
                    caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }

            return Create(interactiveCanvas, in initialPoint, firstModel, secondModel, distanceType, firstViewData.Scale);
        }

        /// <summary>
        /// lengthUnitsFactor defaults to 1 when no view scale is at hand.
        /// </summary>
        public static ArcCenterToArcCenterModel Create(TInteractiveCanvas interactiveCanvas, in Point3D initialPoint, SelectedArcModel<TInteractiveCanvas, TInteractiveView> firstArcModel,
            SelectedArcModel<TInteractiveCanvas, TInteractiveView> secondArcModel, DistanceType distanceType, double lengthUnitsFactor = 1)
        {
            // The first arc's edge points feed only the direction vector below.
            firstArcModel.GetEdgePoints(out Point[] firstEdge);
            // The centre comes from Arc, or else from CircleArc. If neither is set, it falls back
            // to the origin.
            Point3D firstCenter = firstArcModel.Arc?.Center ?? firstArcModel.CircleArc?.Center ?? Point3D.Origin;
            // This vector points from the first centre toward the centroid of its edge points,
            // giving the model a direction on the first arc's side.
            var firstDirectionVector = firstCenter.DirectionTo(firstEdge.Centroid().ToPoint3D());

            secondArcModel.GetEdgePoints(out Point[] _);
            Point3D secondCenter = secondArcModel.Arc?.Center ?? secondArcModel.CircleArc?.Center ?? Point3D.Origin;

            return ArcCenterToArcCenterModel.Create(interactiveCanvas.GraphicsModel, in firstCenter, in secondCenter, in firstDirectionVector, in initialPoint, distanceType, lengthUnitsFactor);
        }

        /// <summary>
        /// The base constructor creates the first arc model; the second is created when the base
        /// asks for the selected items.
        /// </summary>
        public ArcCenterToArcCenterOperator(Caliburn.Micro.IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
        {
            MeasurementDisplayNameResourceKey = "ArcCenterToArcCenter";
        }
    }
}
