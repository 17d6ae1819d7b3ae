/*
 * Measures a draft angle between two vertices picked in a 3D canvas. GetSelectedItems lists the
 * first vertex and then the second, and both steps show the same prompt key. CreateMarkup converts
 * the two vertex points and passes them to TwoVerticesDraftAngleModel.Create, together with the
 * axis from DraftAngleOperatorOptions and the initial point. InitializeOptionsInstance supplies
 * those options, so the axis is Z unless it is changed.
 */
using System.Collections.Generic;
using Caliburn.Micro;

using SpinFire.Graphics.Extensions;
using SpinFire.Graphics.Models.Markups;

using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Models.Markups.Selection;
using SpinFire.UI.Graphics.Operators.Markups.Angular.Options;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;
using HPS;


namespace SpinFire.UI.Graphics.Operators.Markups.Angular
{
    public class TwoVerticesDraftAngleOperator : MarkupOperator<Interactive3DCanvas, Interactive3DView>
    {
        private readonly SelectedVertexModel<Interactive3DCanvas, Interactive3DView> _firstSelectedVertex;
        private readonly SelectedVertexModel<Interactive3DCanvas, Interactive3DView> _secondSelectedVertex;

        protected override SelectedItemModel<Interactive3DCanvas, Interactive3DView>[] GetSelectedItems()
        {
            return new SelectedItemModel<Interactive3DCanvas, Interactive3DView>[]
            {
                _firstSelectedVertex,
                _secondSelectedVertex
            };
        }

        protected override MarkupModel CreateMarkup(in LinearAlgebra.Primitives.Point3D initialPoint)
        {
            var graphicsModel = InteractiveCanvas.Graphics3DModel;
            // Pick order decides direction: the first vertex becomes the start point and the
            // second becomes the end point.
            var startPoint = _firstSelectedVertex.Point.ToPoint3D();
            var endPoint = _secondSelectedVertex.Point.ToPoint3D();

            // The cast relies on Options being the DraftAngleOperatorOptions from
            // InitializeOptionsInstance; only AxisDirection is read here.
            var axisDirection = ((DraftAngleOperatorOptions) Options).AxisDirection;


            return TwoVerticesDraftAngleModel.Create(graphicsModel, 
                in startPoint,
                in endPoint,
                axisDirection,
                in initialPoint); 
        }

        protected override Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string> 
            GetInformationMessageKeysBySelectedItemModel() => new Dictionary<SelectedItemModel<Interactive3DCanvas, Interactive3DView>, string>
        {
            { _firstSelectedVertex, "PickTwoVerticesToMeasureDraftAngle" },
            { _secondSelectedVertex, "PickTwoVerticesToMeasureDraftAngle" }
        };

        protected override MarkupOperatorOptions InitializeOptionsInstance() => new DraftAngleOperatorOptions();

        public TwoVerticesDraftAngleOperator(IEventAggregator events, Interactive3DCanvas interactive3DCanvas)
            : base(events, interactive3DCanvas, Coordinate.Space.World)
        {
            MeasurementDisplayNameResourceKey = "TwoVerticesDraftAngle";
            // Both vertex models take true as their last argument and share the operator's
            // highlighting segment. The base is given world space as the coordinate space.
            _firstSelectedVertex = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey, true);
            _secondSelectedVertex = new SelectedVertexModel<Interactive3DCanvas, Interactive3DView>(interactive3DCanvas, HighlightingSegmentKey, true);
        }
    }
}
