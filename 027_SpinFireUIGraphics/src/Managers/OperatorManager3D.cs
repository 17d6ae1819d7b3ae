using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Operators.Alignment;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Operators.Focus;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.UI.Graphics.Operators.Markups.Angular;
using SpinFire.UI.Graphics.Operators.Markups.Circular;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Notes;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.UI.Graphics.Operators.Printing;
using SpinFire.UI.Graphics.Operators.Sectioning;
using SpinFire.UI.Graphics.Operators.Selection;
using SpinFire.UI.Graphics.Operators.Transformations;
using SpinFire.UI.Graphics.Views;
using Type = System.Type;
using HOP = HPS.Operator;
using Canvas = SpinFire.UI.Graphics.Canvases.Interactive3DCanvas;
using View = SpinFire.UI.Graphics.Views.Interactive3DView;

namespace SpinFire.UI.Graphics.Managers
{
    /// <summary>
    /// The operators of one 3D view. It builds every operator the view can start, each once; a
    /// markup tool is held through its GraphicsViewMarkupOperator wrapper. The view sets a tool's
    /// inputs on the typed fields (named after what they configure) before it begins the tool.
    /// </summary>
    internal class OperatorManager : OperatorManager<Canvas, View>
    {
        internal readonly PickVertexOperator _pickVertexOperatorParameters;
        internal readonly Pick2VerticesOperator _pick2VerticesOperatorParameters;
        internal readonly Pick3VerticesOperator _pick3VerticesOperatorParameters;
        internal readonly PickEdgeOperator _pickEdgeOperatorParameters;
        internal readonly PickScreenPointsOperator _pickScreenPointsOperatorParameters;
        internal readonly PickNormalOnSurfaceOperator _pickNormalOnSurfaceOperatorParameters;
        internal readonly PickVertexAndNormalOnSurfaceOperator _pickVertexAndNormalOnSurfaceOperatorParameters;
        internal readonly PickSurfaceOperator _pickSurfaceOperatorParameters;
        internal readonly PickPartOperator _selectionModeOptionModelParameters;
        internal readonly PickCoordinateSystemAxisOperator _pickCoordinateSystemAxisOperatorParameters;
        internal readonly PickCoordinateSystemOperator _pickCoordinateSystemOperatorParameters;
        internal readonly PickVertexWithResultOperator<Canvas, View> _pickVertexInSectionOperatorParameters;
        internal readonly PickEdgeWithResultOperator<Canvas, View> _pickEdgeOperatorRParameters;
        internal readonly PickSurfaceWithResultOperator _pickSurfaceOperatorRParameters;
        internal readonly PickWindowSelectOperator _windowSelect3DOperatorParameters;
        internal readonly PickCircleOperator _pickCircleOperatorParameters;
        internal readonly PhysicalPropertiesOperator _physicalPropertiesOperatorParameters;
        internal readonly ProjectionAreaOperator _projectionAreaOperatorParameters;
        internal readonly SectionCutDimensionOperator _sectionCutDimensionOperatorParameters;
        internal readonly AlignItemsOperator _alignItemsOperatorParameters;
        internal readonly FocusOnAnnotationOperator _focusOnAnnotationOperatorParameters;

        /// <summary>
        /// The section operator holds whether the plane moves with the mouse.
        /// </summary>
        internal readonly DragSectionOperator _stateManager;

        /// <summary>
        /// The orbit operator owns the spin.
        /// </summary>
        internal readonly ExtendedPanOrbitZoomOperator _eventManager;

        private readonly View _view;

        /// <summary>
        /// The markup tool a finished selection ends: the one attached now.
        /// </summary>
        internal Type _operatorToEndOnSelection => MarkupOperatorType;

        private T Markup<T>(IEventAggregator events, Canvas canvas, View view, List<HOP> operators) where T : class
        {
            var wrapper = new GraphicsViewMarkupOperator(typeof(T), events, canvas, view);
            operators.Add(wrapper);
            return wrapper.MarkupOperator as T;
        }

        private void AddMarkups(IEventAggregator events, Canvas canvas, View view, List<HOP> operators, params Type[] types)
        {
            foreach (var type in types)
            {
                operators.Add(new GraphicsViewMarkupOperator(type, events, canvas, view));
            }
        }

        public OperatorManager(IEventAggregator events, Canvas interactive3DCanvas, View interactive3DView)
            : base(interactive3DCanvas, interactive3DView)
        {
            _view = interactive3DView;
            var canvas = interactive3DCanvas;
            var view = interactive3DView;
            var operators = new List<HOP>
            {
                _moveMarkupOperator, _hoverMarkupOperator, _extendedMouseWheelOperator, _zoomFitOperator,
                new ExtendedHighlightOperator(events, canvas, view),
                new WindowSelect3DOperator(events, canvas, view),
                new ClickMarkupOperator(events, canvas, view),
                new ExtendedPanOperator(canvas, view),
                new ExtendedZoomOperator(view),
                new ExtendedZoomBoxOperator(canvas, view),
                new MagnifyingGlassOperator(canvas, view),
                new PrintRegionOperator(canvas, view),
                new TransformByHandles3DOperator(canvas, view),
                new FocusOnPartOperator(events, canvas, view),
                new FocusOnPointOperator(events, canvas, view),
                new FocusOnSurfaceNormalOperator(events, canvas, view),
            };

            _eventManager = new ExtendedPanOrbitZoomOperator(canvas, view);
            _stateManager = new DragSectionOperator(canvas, view);
            _focusOnAnnotationOperatorParameters = new FocusOnAnnotationOperator(events, canvas, view);
            operators.Add(_eventManager);
            operators.Add(_stateManager);
            operators.Add(_focusOnAnnotationOperatorParameters);

            _pickVertexOperatorParameters = Markup<PickVertexOperator>(events, canvas, view, operators);
            _pick2VerticesOperatorParameters = Markup<Pick2VerticesOperator>(events, canvas, view, operators);
            _pick3VerticesOperatorParameters = Markup<Pick3VerticesOperator>(events, canvas, view, operators);
            _pickEdgeOperatorParameters = Markup<PickEdgeOperator>(events, canvas, view, operators);
            _pickScreenPointsOperatorParameters = Markup<PickScreenPointsOperator>(events, canvas, view, operators);
            _pickNormalOnSurfaceOperatorParameters = Markup<PickNormalOnSurfaceOperator>(events, canvas, view, operators);
            _pickVertexAndNormalOnSurfaceOperatorParameters = Markup<PickVertexAndNormalOnSurfaceOperator>(events, canvas, view, operators);
            _pickSurfaceOperatorParameters = Markup<PickSurfaceOperator>(events, canvas, view, operators);
            _selectionModeOptionModelParameters = Markup<PickPartOperator>(events, canvas, view, operators);
            _pickCoordinateSystemAxisOperatorParameters = Markup<PickCoordinateSystemAxisOperator>(events, canvas, view, operators);
            _pickCoordinateSystemOperatorParameters = Markup<PickCoordinateSystemOperator>(events, canvas, view, operators);
            _pickVertexInSectionOperatorParameters = Markup<PickVertexWithResultOperator<Canvas, View>>(events, canvas, view, operators);
            _pickEdgeOperatorRParameters = Markup<PickEdgeWithResultOperator<Canvas, View>>(events, canvas, view, operators);
            _pickSurfaceOperatorRParameters = Markup<PickSurfaceWithResultOperator>(events, canvas, view, operators);
            _windowSelect3DOperatorParameters = Markup<PickWindowSelectOperator>(events, canvas, view, operators);
            _pickCircleOperatorParameters = Markup<PickCircleOperator>(events, canvas, view, operators);
            _physicalPropertiesOperatorParameters = Markup<PhysicalPropertiesOperator>(events, canvas, view, operators);
            _projectionAreaOperatorParameters = Markup<ProjectionAreaOperator>(events, canvas, view, operators);
            _sectionCutDimensionOperatorParameters = Markup<SectionCutDimensionOperator>(events, canvas, view, operators);
            _alignItemsOperatorParameters = Markup<AlignItemsOperator>(events, canvas, view, operators);

            AddMarkups(events, canvas, view, operators,
                typeof(Vertex3DNoteOperator<Canvas, View>), typeof(Edge3DNoteOperator<Canvas, View>),
                typeof(Note3DOperator<Canvas, View>), typeof(Note2DOperator<Canvas, View>), typeof(Surface3DNoteOperator),
                typeof(VertexCoordinatesOperator<Canvas, View>), typeof(ArcCenterCoordinatesOperator<Canvas, View>),
                typeof(SurfacePointCoordinatesOperator), typeof(TwoEdgeIntersectionPointOperator<Canvas, View>),
                typeof(ThicknessOperator), typeof(EdgeLengthOperator<Canvas, View>),
                typeof(VertexToVertexOperator<Canvas, View>), typeof(VertexToEdgeOperator<Canvas, View>),
                typeof(ArcCenterToEdgeOperator<Canvas, View>), typeof(ArcCenterToArcCenterOperator<Canvas, View>),
                typeof(ArcCenterToSurfacePointOperator), typeof(SurfacePointToSurfacePointOperator),
                typeof(SurfacePointToEdgeOperator), typeof(DistanceBetweenTwoSurfacesOperator),
                typeof(SumOfConnectedEdgesOperator<Canvas, View>), typeof(TubeLengthOperator),
                typeof(MinimumDistanceBetweenEdgesOperator<Canvas, View>), typeof(MinimumDistanceBetweenTwoSurfacesOperator),
                typeof(MinimumDistanceArcCenterToSurfaceOperator), typeof(BoundaryCenterByEdgesOperator<Canvas, View>),
                typeof(BoundaryAreaByEdgesOperator<Canvas, View>), typeof(ArcDiameterOperator<Canvas, View>),
                typeof(ArcRadiusOperator<Canvas, View>), typeof(CircleByThreeVerticesOperator<Canvas, View>),
                typeof(ThreeVerticesAngleOperator<Canvas, View>), typeof(TwoEdgeAngleOperator<Canvas, View>),
                typeof(SurfacePointToVertexAngleOperator), typeof(SurfacePointToEdgeAngleOperator),
                typeof(TwoSurfacesAngleOperator), typeof(SurfacePointToSurfacePointAngleOperator),
                typeof(SurfacePointToCircleTangentAngleOperator), typeof(TwoVerticesDraftAngleOperator),
                typeof(SurfaceDraftAngleOperator), typeof(SmartEdgeDimensionOperator<Canvas, View>),
                typeof(SmartSurfaceDimensionOperator));

            _operators = new HashSet<HOP>(operators);
        }

        /// <summary>
        /// Starts the operator of the given type (see ActivateOperator).
        /// </summary>
        public void BeginOperator(Type type, HOP.Priority priority = HOP.Priority.Default)
        {
            ActivateOperator(type, priority);
        }

        public void CancelOperator(Type type)
        {
            DetachOperator(type);
        }

        /// <summary>
        /// Starts the navigation the document calls for: orbit in a 3D view, pan in a drawing.
        /// </summary>
        public void BeginResourceRelatedOperators()
        {
            BeginOperator(_view.Graphics3DView.Is3DView ? typeof(ExtendedPanOrbitZoomOperator) : typeof(ExtendedPanOperator));
        }

        /// <summary>
        /// Ends the running measurement or pick tool.
        /// </summary>
        public void EndAllMeasurementOperators()
        {
            DetachMarkupOperators();
        }
    }
}
