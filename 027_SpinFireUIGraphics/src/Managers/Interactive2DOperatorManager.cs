using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Operators.Calibration;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Operators.Focus;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.UI.Graphics.Operators.Markups.Angular;
using SpinFire.UI.Graphics.Operators.Markups.Circular;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Notes;
using SpinFire.UI.Graphics.Operators.Markups.Shapes;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.UI.Graphics.Operators.Printing;
using SpinFire.UI.Graphics.Operators.Selection;
using SpinFire.UI.Graphics.Operators.Transformations;
using Type = System.Type;
using HOP = HPS.Operator;
using Canvas = SpinFire.UI.Graphics.Canvases.Interactive2DCanvas;
using View = SpinFire.UI.Graphics.Views.Interactive2DView;

namespace SpinFire.UI.Graphics.Managers
{
    /// <summary>
    /// The operators of one drawing (2D) view, each built once; a markup or shape tool is held
    /// through its GraphicsViewMarkup2DOperator wrapper. The view sets a tool's inputs on the typed
    /// properties before it activates the tool.
    /// </summary>
    internal class Interactive2DOperatorManager : OperatorManager<Canvas, View>
    {
        private readonly View _view;

        public ExtendedPanOperator ExtendedPanOperator { get; }

        public TransformByHandles2DOperator TransformByHandles2DOperator { get; }

        public TwoPointCalibrationOperator<Canvas, View> TwoPointCalibrationOperator { get; }

        public EdgeCalibrationOperator<Canvas, View> EdgeCalibrationOperator { get; }

        public StampOperator StampOperator { get; }

        public PickVertexWithResultOperator<Canvas, View> PickVertexWithResultOperator { get; }

        public PickEdgeWithResultOperator<Canvas, View> PickEdgeWithResultOperator { get; }

        public PickDrawingOperator PickDrawingOperator { get; }

        private T Markup<T>(IEventAggregator events, Canvas canvas, View view, List<HOP> operators) where T : class
        {
            var wrapper = new GraphicsViewMarkup2DOperator(typeof(T), events, canvas, view);
            operators.Add(wrapper);
            return wrapper.MarkupOperator as T;
        }

        public Interactive2DOperatorManager(IEventAggregator events, Canvas interactive2DCanvas, View interactive2DView)
            : base(interactive2DCanvas, interactive2DView)
        {
            _view = interactive2DView;
            var canvas = interactive2DCanvas;
            var view = interactive2DView;
            ExtendedPanOperator = new ExtendedPanOperator(canvas, view);
            TransformByHandles2DOperator = new TransformByHandles2DOperator(canvas, view);
            var operators = new List<HOP>
            {
                _moveMarkupOperator, _hoverMarkupOperator, _extendedMouseWheelOperator, _zoomFitOperator,
                ExtendedPanOperator, TransformByHandles2DOperator,
                new ExtendedHighlight2DOperator(events, canvas, view),
                new WindowSelect2DOperator(events, canvas, view),
                new ClickMarkupOperator(events, canvas, view),
                new FocusOnViewOperator(events, canvas, view),
                new MagnifyingGlassOperator(canvas, view),
                new PrintRegionOperator(canvas, view),
                new ExtendedZoomBoxOperator(canvas, view),
            };

            TwoPointCalibrationOperator = Markup<TwoPointCalibrationOperator<Canvas, View>>(events, canvas, view, operators);
            EdgeCalibrationOperator = Markup<EdgeCalibrationOperator<Canvas, View>>(events, canvas, view, operators);
            StampOperator = Markup<StampOperator>(events, canvas, view, operators);
            PickVertexWithResultOperator = Markup<PickVertexWithResultOperator<Canvas, View>>(events, canvas, view, operators);
            PickEdgeWithResultOperator = Markup<PickEdgeWithResultOperator<Canvas, View>>(events, canvas, view, operators);
            PickDrawingOperator = Markup<PickDrawingOperator>(events, canvas, view, operators);

            foreach (var type in new[]
            {
                typeof(Vertex3DNoteOperator<Canvas, View>), typeof(Edge3DNoteOperator<Canvas, View>),
                typeof(Note3DOperator<Canvas, View>), typeof(Note2DOperator<Canvas, View>),
                typeof(VertexCoordinatesOperator<Canvas, View>), typeof(ArcCenterCoordinatesOperator<Canvas, View>),
                typeof(TwoEdgeIntersectionPointOperator<Canvas, View>), typeof(EdgeLengthOperator<Canvas, View>),
                typeof(VertexToVertexOperator<Canvas, View>), typeof(VertexToEdgeOperator<Canvas, View>),
                typeof(ArcCenterToEdgeOperator<Canvas, View>), typeof(ArcCenterToArcCenterOperator<Canvas, View>),
                typeof(SumOfConnectedEdgesOperator<Canvas, View>), typeof(MinimumDistanceBetweenEdgesOperator<Canvas, View>),
                typeof(BoundaryCenterByEdgesOperator<Canvas, View>), typeof(BoundaryAreaByEdgesOperator<Canvas, View>),
                typeof(BoundaryAreaByVerticesOperator), typeof(ArcDiameterOperator<Canvas, View>),
                typeof(ArcRadiusOperator<Canvas, View>), typeof(CircleByThreeVerticesOperator<Canvas, View>),
                typeof(ThreeVerticesAngleOperator<Canvas, View>), typeof(FourVerticesAngleOperator),
                typeof(TwoEdgeAngleOperator<Canvas, View>), typeof(SmartEdgeDimensionOperator<Canvas, View>),
                typeof(Rectangle2DOperator), typeof(RoundedRectangle2DOperator), typeof(Oval2DOperator),
                typeof(RightCallout2DOperator), typeof(LeftCallout2DOperator), typeof(CloudCallout2DOperator),
                typeof(TwoPointsLine2DOperator), typeof(Polyline2DOperator), typeof(CurveLine2DOperator),
                typeof(ClosedPolyline2DOperator),
            })
            {
                operators.Add(new GraphicsViewMarkup2DOperator(type, events, canvas, view));
            }

            _operators = new HashSet<HOP>(operators);
        }

        /// <summary>
        /// Fits the drawing into the view once the default operators run.
        /// </summary>
        public void ZoomSelection()
        {
            _view.GraphicsView.ZoomFit(true);
        }
    }
}
