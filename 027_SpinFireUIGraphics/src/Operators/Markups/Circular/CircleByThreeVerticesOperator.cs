/*
 * Builds a circle markup through three picked vertices. The base operator gets the three vertex
 * selection models from GetSelectedItems and their prompt keys from
 * GetInformationMessageKeysBySelectedItemModel, then calls CreateMarkup to turn the finished
 * selection into a model. CreateMarkup needs view data for all three selections, and all three
 * must share one scale, because that single scale becomes the markup's length-units factor. It
 * reads the centre-coordinates flag from the ArcOperatorOptions set up in the constructor.
 */
namespace SpinFire.UI.Graphics.Operators.Markups.Circular
{
    using SpinFire.Graphics;
    using SpinFire.Graphics.Models.Markups;
    using SpinFire.Graphics.Utilities;
    using SpinFire.LinearAlgebra.Primitives;
    using SpinFire.LinearAlgebra.Utilities;
    using SpinFire.UI.Graphics.Canvases;
    using SpinFire.UI.Graphics.Models.Markups.Selection;
    using SpinFire.UI.Graphics.Operators.Markups.Circular.Options;
    using SpinFire.UI.Graphics.Views;
    using SpinFire.Visualize;
    using SpinFire.Visualize.Utilities;
    using System.Collections.Generic;
    using System.Windows;
    using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

    public class CircleByThreeVerticesOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>
        /// One selection model per picked vertex; the three are created alike and differ only in
        /// their position in the selection order.
        /// </summary>
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _firstVertexModel;
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _secondVertexModel;
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _thirdVertexModel;

        /// <summary>
        /// The array order fixes the picking order: first, second, then third vertex.
        /// </summary>
        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _firstVertexModel, _secondVertexModel, _thirdVertexModel };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // The || chain stops at the first selection whose view data cannot be found, and no
            // markup is made.
            if (!OperatorUtilities.GetSelectionGeometryViewData(_firstVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData firstViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_secondVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData secondViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_thirdVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out OperatorUtilities.SelectedGeometryViewData thirdViewData))
            {
                return null;
            }

            // The first scale is the one passed on below, so all three scales must match it. For
            // example, scales 1, 1 and 2 fail the second check.
            if (!EqualityUtilities.AreEqual(firstViewData.Scale, secondViewData.Scale) ||
                !EqualityUtilities.AreEqual(firstViewData.Scale, thirdViewData.Scale))
            {
                var caption = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(),
                    caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return null;
            }

            var graphicsModel = InteractiveCanvas.GraphicsModel;
            // Each vertex point is converted to a Point3D so it can be passed by in reference to
            // the model factory.
            Point3D firstPoint = _firstVertexModel.Point.ToPoint3D();
            Point3D secondPoint = _secondVertexModel.Point.ToPoint3D();
            Point3D thirdPoint = _thirdVertexModel.Point.ToPoint3D();
            // This cast depends on Options still holding the ArcOperatorOptions set in the
            // constructor.
            var newMarkup = CircleByThreeVerticesModel.Create(graphicsModel, in firstPoint, in secondPoint, in thirdPoint, in initialPoint, ((ArcOperatorOptions)Options).ShowCenterPointCoordinates, firstViewData.Scale);

            // A null model means no circle could be built from these points. The user is told, and
            // the null is still returned.
            if (newMarkup is null)
            {
                MessageBox.Show(Application.Current.TryFindResource("CouldNotCalculateCircleByThreeVertices").ToString(), Application.Current.TryFindResource("CalculateCircleByThreeVertices").ToString(), MessageBoxImage.Exclamation);
            }

            return newMarkup;
        }

        /// <summary>
        /// All three vertices show the same prompt key.
        /// </summary>
        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _firstVertexModel, "PickThreePointsToDefineCircle" },
                { _secondVertexModel, "PickThreePointsToDefineCircle" },
                { _thirdVertexModel, "PickThreePointsToDefineCircle" }
            };
        }

        /// <summary>
        /// Markups from this operator are placed in HPS world coordinates.
        /// </summary>
        public CircleByThreeVerticesOperator(Caliburn.Micro.IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas, HPS.Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "CircleByThreeVertices";
            _firstVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, false);
            _secondVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, false);
            _thirdVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey, false);
            Options = new ArcOperatorOptions();
        }
    }
}
