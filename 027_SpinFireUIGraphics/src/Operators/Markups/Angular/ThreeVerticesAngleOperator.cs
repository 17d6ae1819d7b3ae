/*
 * Builds an angle markup from three vertices picked in turn, on any interactive canvas and view
 * type that meets the generic constraints. The three vertex selections are listed to the base in a
 * fixed order and all share one prompt. When the base moves from the second pick straight to the
 * third, OnMouseUp draws a visible guide line between the first two vertices in the view's
 * segment. It removes the line once the third pick is left. CreateMarkup requires the three picks
 * to share one geometry scale and builds the model in the canvas's general graphics model.
 */
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Views;
using HPS;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    /// <summary>
    /// This class represents the ThreeVerticesAngle markup operator
    /// </summary>
    public class ThreeVerticesAngleOperator<TInteractiveCanvas, TInteractiveView> : MarkupOperator<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas where TInteractiveView : InteractiveView
    {
        // Members

        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _firstSelectedVertexModel;
        /// <summary>
        /// These are the selections for the second and third vertex; like the first, they highlight
        /// into HighlightingSegmentKey.
        /// </summary>
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _secondSelectedVertexModel;
        private readonly SelectedVertexModel<TInteractiveCanvas, TInteractiveView> _thirdSelectedVertexModel;

        /// <summary>
        /// This flag guards Dispose so that the line and the base are released only once.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// This is the guide line between the first two vertices. It is null when no line is shown.
        /// </summary>
        private LineModel _lineModel;

        // Initialization

        public ThreeVerticesAngleOperator(IEventAggregator events, TInteractiveCanvas interactiveCanvas) : base(events, interactiveCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "ThreeVerticesAngle";
            _firstSelectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
            _secondSelectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
            _thirdSelectedVertexModel = new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(interactiveCanvas, HighlightingSegmentKey);
        }

        protected override SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] GetSelectedItems()
        {
            // The array order is the pick order that OnMouseUp compares against.
            return new SelectedItemModel<TInteractiveCanvas, TInteractiveView>[] { _firstSelectedVertexModel, _secondSelectedVertexModel, _thirdSelectedVertexModel };
        }

        protected override MarkupModel CreateMarkup(in Point3D initialPoint)
        {
            // Each lookup must succeed. The first failure skips the remaining lookups and returns
            // null without any message.
            if (!OperatorUtilities.GetSelectionGeometryViewData(_firstSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var firstGeometryViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_secondSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var secondGeometryViewData) ||
                !OperatorUtilities.GetSelectionGeometryViewData(_thirdSelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out var thirdGeometryViewData))
            {
                return null;
            }

            // The second and third scales are each compared with the first. Scales 1, 1, 1 pass.
            // Scales 1, 0.5, 1 fail the first test, so the warning is shown and null is returned.
            if (!EqualityUtilities.AreEqual(firstGeometryViewData.Scale, secondGeometryViewData.Scale) ||
                !EqualityUtilities.AreEqual(firstGeometryViewData.Scale, thirdGeometryViewData.Scale))
            {
                var messageBoxTitle = Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                MessageBox.Show(Application.Current.TryFindResource("MultiSelectionMeasurementFailed").ToString(), messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return null;
            }
            
            // This uses the general graphics model rather than a 2D- or 3D-specific one, so the
            // same code serves either canvas type.
            var graphicsModel = InteractiveCanvas.GraphicsModel;
            var firstPosition = _firstSelectedVertexModel.Point.ToPoint3D();
            var secondPosition = _secondSelectedVertexModel.Point.ToPoint3D();
            var thirdPosition = _thirdSelectedVertexModel.Point.ToPoint3D();

            // The shared scale is taken from the first pick, since all three were checked to be
            // equal.
            return ThreeVerticesAngleModel.Create(graphicsModel, in firstPosition, in secondPosition, in thirdPosition, in initialPoint, firstGeometryViewData.Scale);
        }

        /// <summary>
        /// The line is disposed only on explicit disposal, the flag is set, and base disposal
        /// follows once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                DisposeLine();
            }

            _isDisposed = true;

            base.Dispose(disposing);
        }

        public override bool OnMouseUp(GraphicsViewMarkupOperator<TInteractiveCanvas, TInteractiveView> graphicsViewMarkupOperator, MouseState mouseState)
        {
            // This is remembered before the base call so that any change the base makes to
            // SelectedItem can be detected.
            var previousSelectedItem = SelectedItem;
            var isCompleted = base.OnMouseUp(graphicsViewMarkupOperator, mouseState);

            // This branch runs only on the step from the second pick to the third. The line is
            // drawn in the view's segment and is then made visible explicitly.
            if (previousSelectedItem == _secondSelectedVertexModel && SelectedItem == _thirdSelectedVertexModel)
            {
                _lineModel = new LineModel(graphicsViewMarkupOperator.InteractiveView.GraphicsView.SegmentKey, true);
                _lineModel.DrawLine(_firstSelectedVertexModel.Point, _secondSelectedVertexModel.Point);
                _lineModel.IsVisible = true;
            }

            // Once the selection moves off the third pick, the guide line is removed.
            if (previousSelectedItem == _thirdSelectedVertexModel && SelectedItem != _thirdSelectedVertexModel)
            {
                DisposeLine();
            }

            return isCompleted;
        }

        /// <summary>
        /// Deactivation removes the guide line after the base has deactivated.
        /// </summary>
        protected override void Deactivate()
        {
            base.Deactivate();
            DisposeLine();
        }

        /// <summary>
        /// Returns early when no line exists, and clears the field after disposing, so later calls
        /// do nothing.
        /// </summary>
        private void DisposeLine()
        {
            if (_lineModel == null)
            {
                return;
            }

            _lineModel.Dispose();
            _lineModel = null;
        }

        protected override Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string> GetInformationMessageKeysBySelectedItemModel()
        {
            // Every pick shows the same prompt, which asks for three vertices.
            return new Dictionary<SelectedItemModel<TInteractiveCanvas, TInteractiveView>, string>
            {
                { _firstSelectedVertexModel, "PickThreeVerticesToDefineAngle" },
                { _secondSelectedVertexModel, "PickThreeVerticesToDefineAngle" },
                { _thirdSelectedVertexModel, "PickThreeVerticesToDefineAngle" }
            };
        }
    }
}
