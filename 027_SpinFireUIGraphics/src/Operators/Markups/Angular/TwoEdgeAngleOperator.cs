/*
 * Builds an angle markup from two picked straight edges. GetSelectedItems lists the first edge and
 * then the second. Once a mouse-up is handled while the second edge is current, the second edge
 * receives the first edge's points. CreateMarkup then turns the second edge's three recorded end
 * points, plus the initial point, into a TwoEdgeAngleModel. The options are the
 * TwoEdgeAngleOperatorOptions that InitializeOptionsInstance creates. The static
 * CreateTwoEdgeAngleModel builds the same kind of model without the operator's checks.
 */
using System.Collections.Generic;
using System.Windows;

using Caliburn.Micro;

using HPS;

using SpinFire.Graphics;
using SpinFire.Graphics.Extensions;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Angular.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

using AabbUtilities = SpinFire.LinearAlgebra.Utilities.AabbUtilities;
using EqualityUtilities = SpinFire.LinearAlgebra.Utilities.EqualityUtilities;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    public class TwoEdgeAngleOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView> _firstSelectedStraightEdge;
        private readonly SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView> _secondSelectedStraightEdge;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[]
            {
                _firstSelectedStraightEdge,
                _secondSelectedStraightEdge
            };
        }

        /// <summary>
        /// Returns null when geometry view data can't be found for either picked key, or when the
        /// two edges report different scales. Past that check, the first edge's scale also holds
        /// for the second edge, so passing only the first edge's scale loses nothing.
        /// </summary>
        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // Exit if failed to get geometry
            if (!OperatorUtilities.GetSelectionGeometryViewData(_firstSelectedStraightEdge.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var firstSelectedSelectionGeometryViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_secondSelectedStraightEdge.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var secondSelectedSelectionGeometryViewData))
                return null;

            // Exit if 2 lines are not in neighborhood
            if (!EqualityUtilities.AreEqual(firstSelectedSelectionGeometryViewData.Scale, secondSelectedSelectionGeometryViewData.Scale))
            {
                // Both strings come from application resources. TryFindResource yields null for an
                // unknown key, so these ToString calls need both keys to be defined.
                var title = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(), title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }

            // The cast relies on Options being the TwoEdgeAngleOperatorOptions instance that
            // InitializeOptionsInstance supplies.
            var showIntersectionPointCoordinates = ((TwoEdgeAngleOperatorOptions) Options).ShowIntersectionPointCoordinates;

            var graphicsModel = InteractiveCanvas.GraphicsModel;
            // All three points come from the second edge's last selected end points. Index 0 and
            // index 2 feed the two marking points, and index 1 feeds the corner point, so that
            // list must hold at least three entries.
            var firstMarkingPoint = _secondSelectedStraightEdge.LastSelectedEndPoints[0].ToPoint3D();
            var firstCornerPoint = _secondSelectedStraightEdge.LastSelectedEndPoints[1].ToPoint3D();
            var secondMarkingPoint = _secondSelectedStraightEdge.LastSelectedEndPoints[2].ToPoint3D();
            return TwoEdgeAngleModel.Create(graphicsModel, 
                in firstMarkingPoint, 
                in firstCornerPoint, 
                in secondMarkingPoint, 
                in initialPoint,
                showIntersectionPointCoordinates,
                firstSelectedSelectionGeometryViewData.Scale);
        }

        /// <summary>
        /// Creates the same model as CreateMarkup directly from an edge model. It skips the
        /// geometry and scale checks, hides the intersection coordinates and uses a fixed scale of
        /// 1. Like CreateMarkup, it reads indices 0 to 2 of LastSelectedEndPoints.
        /// </summary>
        public static TwoEdgeAngleModel CreateTwoEdgeAngleModel(
            GraphicsModel graphicsModel, 
            in Point3D initialPoint,
            SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> secondSelectedEdge)
        {
            var firstMarkingPoint = secondSelectedEdge.LastSelectedEndPoints[0].ToPoint3D();
            var firstCornerPoint = secondSelectedEdge.LastSelectedEndPoints[1].ToPoint3D();
            var secondMarkingPoint = secondSelectedEdge.LastSelectedEndPoints[2].ToPoint3D();
            return TwoEdgeAngleModel.Create(graphicsModel, 
                in firstMarkingPoint,
                in firstCornerPoint,
                in secondMarkingPoint,
                in initialPoint,
                false,
                1);
        }

        protected override MarkupOperatorOptions InitializeOptionsInstance() => new TwoEdgeAngleOperatorOptions();

        public TwoEdgeAngleOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas)
            : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "TwoEdgeAngle";
            _firstSelectedStraightEdge = new SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, false);
            // The two edge models differ only in their last constructor argument, false for the
            // first edge and true for the second. Both draw into the operator's shared
            // highlighting segment.
            _secondSelectedStraightEdge = new SelectedStraightEdgeModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, true);
        }

        /// <summary>
        /// The base handles the release first. Only when it reports true while the second edge is
        /// the current item does the second edge receive the first edge's points as its neighbor
        /// edge points.
        /// </summary>
        public override bool OnMouseUp(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            var onMouseUp = base.OnMouseUp(graphicsViewMarkupOperator, mouseState);
            if (ReferenceEquals(SelectedItem, _secondSelectedStraightEdge) && onMouseUp)
            {
                _firstSelectedStraightEdge.GetEdgePoints(out var edgePoints);
                _secondSelectedStraightEdge.NeighborEdgesPoints = edgePoints;
            }
            return onMouseUp;
        }

        /// <summary>
        /// Maps each selection step to a prompt resource key: the first edge asks for two edges,
        /// and the second asks for a second coplanar edge.
        /// </summary>
        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel() =>
            new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _firstSelectedStraightEdge, "PickTwoEdgesToMeasureTheAngleBetweenThem" },
                { _secondSelectedStraightEdge, "PickSecondCoplanarEdge" },
            };
    }
}
