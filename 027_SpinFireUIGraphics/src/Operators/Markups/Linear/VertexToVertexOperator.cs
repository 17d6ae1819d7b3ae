/*
 * Creates a distance markup between two picked vertices. CreateMarkup fetches view data for both
 * selections and returns null if either lookup fails. It also shows a failure message and returns
 * null when the two geometry scales differ. Otherwise it builds the model from both vertex points,
 * the initial point, the inherited DistanceType and the first vertex's scale.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear
{
    public class VertexToVertexOperator<TInteractiveCanvas, TInteractiveView> : DistanceOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _firstSelectedVertexModel;
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _secondSelectedVertexModel;

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems() => new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _firstSelectedVertexModel, _secondSelectedVertexModel };

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // secondSelectedEdgeGeometryView holds the second vertex's view data; only its Scale
            // is read.
            if (!OperatorUtilities.GetSelectionGeometryViewData(_firstSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData selectedVertexGeometryView) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_secondSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData secondSelectedEdgeGeometryView))
            {
                return null;
            }

            // A single scale goes to the model, so differing scales abort with a message instead
            // of producing a mismatched measurement.
            if (!EqualityUtilities.AreEqual(selectedVertexGeometryView.Scale, secondSelectedEdgeGeometryView.Scale))
            {
                string title = System.Windows.Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle")
                    .ToString();

                SpinFire.Controls.MessageBox.MessageBox.Show(
                    System.Windows.Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(), title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Exclamation, null, false);

                return null;
            }

            // The scale check above makes the first vertex's scale valid for both points.
            return VertexToVertexModel.Create(InteractiveCanvas.GraphicsModel,
                _firstSelectedVertexModel.Point.ToPoint3D(), _secondSelectedVertexModel.Point.ToPoint3D(),
                initialPoint, DistanceType, selectedVertexGeometryView.Scale);
        }

        /// <summary>
        /// Maps each vertex selection to the resource key of its pick prompt.
        /// </summary>
        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel() => new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
        {
            { _firstSelectedVertexModel, "PickTwoVerticesToMeasureDistanceBetweenThem" },
            { _secondSelectedVertexModel, "PickSecondVertex" }
        };

        /// <summary>
        /// Both vertex selections share the operator's highlighting segment.
        /// </summary>
        public VertexToVertexOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas)
        {
            MeasurementDisplayNameResourceKey = "VertexToVertex";

            _firstSelectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
            _secondSelectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }
    }
}
