using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Layouts;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Markups;
using SpinFire.UI.Graphics.Models.Sectioning;
using SpinFire.UI.Graphics.Models.Widgets.Transformations;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Operators.Layout;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using SpinFire.UI.Graphics.Messages;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Markups;
using static SpinFire.IO.Data.Markups.Linear.PhysicalPropertiesData;
using System.Collections.Generic;
using SpinFire.IO.Data.Markups.Sectioning;

namespace SpinFire.UI.Graphics.Canvases
{
    /// <summary>
    /// This is the model that defines the data and events that cause our interactive graphics view to function
    /// </summary>
    public partial class Interactive3DCanvas : InteractiveCanvas, IInteractive3DCanvas
    {
        private TransformByHandles3DModel _transformByHandlesModel;
        private readonly Interactive3DView[] _interactive3DViews;
        private Interactive3DView _selectedInteractive3DView;
        private readonly Graphics3DModel _graphics3DModel;
        private IToolBar3DPanel _toolBar3DPanel;
        private IBrowser3DAssemblyViewModel _browser3DAssemblyViewModel;
        private IDocument3DBrowserViewModel _document3DBrowserViewModel;
        private ICoordinateSystemViewModel _coordinateSystemViewModel;

        /// <summary>
        /// Gets the Interactive 3D views.
        /// </summary>
        /// <value>The Interactive 3D views.</value>
        public Interactive3DView[] Interactive3DViews
        {
            get { return _interactive3DViews; }
        }

        /// <summary>
        /// Gets the Selected  Interactive3DView
        /// </summary>
        public Interactive3DView SelectedInteractive3DView
        {
            get { return _selectedInteractive3DView; }
            private set { _selectedInteractive3DView = value; }
        }

        /// <summary>
        /// The ortho windows model
        /// </summary>
        public Graphics3DModel Graphics3DModel
        {
            get { return _graphics3DModel; }
        }

        /// <summary>
        /// Gets or sets the ToolBar3DPanel
        /// </summary>
        /// <value>The ToolBar3DPanel</value>
        public IToolBar3DPanel ToolBar3DPanel
        {
            get { return _toolBar3DPanel; }
            set { _toolBar3DPanel = value; }
        }

        /// <summary>
        /// Gets or sets the Browser3DAssemblyViewModel
        /// </summary>
        /// <value>The Browser3DAssemblyViewModel</value>
        public IBrowser3DAssemblyViewModel Browser3DAssemblyViewModel
        {
            get { return _browser3DAssemblyViewModel; }
            set { _browser3DAssemblyViewModel = value; }
        }

        /// <summary>
        /// Gets or sets the Document3DBrowserViewModel
        /// </summary>
        /// <value>The Document3DBrowserViewModel</value>
        public IDocument3DBrowserViewModel Document3DBrowserViewModel
        {
            get { return _document3DBrowserViewModel; }
            set { _document3DBrowserViewModel = value; }
        }

        /// <summary>
        /// Used to set and get the <see cref="TransformByHandles3DModel"/> model. The TransformByHandles3DModel can be
        /// set to null or changed the dispose of the previous model will be called.
        /// </summary>
        public TransformByHandles3DModel TransformByHandlesModel
        {
            get { return _transformByHandlesModel; }
            set
            {
                // The previous model is disposed before it is replaced. Assigning the same
                // instance again would therefore dispose the model that is being kept.
                if (_transformByHandlesModel != null)
                {
                    TransformByHandlesModel.Dispose();
                }
                _transformByHandlesModel = value;
                // A new model is only attached to a view when it has a segment key. Including that
                // segment in every graphics view makes the handles render in all views, not only
                // the selected one.
                if (_transformByHandlesModel != null && _transformByHandlesModel.SegmentKey != null)
                {
                    Graphics3DModel.GraphicsViews.Apply(item => item.SegmentKey.IncludeSegment(_transformByHandlesModel.SegmentKey));
                }
            }
        }

        /// <summary>
        /// Gets or sets the CoordinateSystemViewModel.
        /// </summary>
        /// <value>The CoordinateSystemViewModel</value>
        public ICoordinateSystemViewModel CoordinateSystemViewModel
        {
            get => _coordinateSystemViewModel;
            set => _coordinateSystemViewModel = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Interactive3DCanvas"/> class.
        /// </summary>
        public Interactive3DCanvas(Graphics3DModel graphics3DModel)
            : base(graphics3DModel)
        {
            _graphics3DModel = graphics3DModel;
            // The model and the canvas refer to each other. The model gets its back-reference
            // before anything else is built, so objects created after this point can already reach
            // the canvas through the model.
            Graphics3DModel.Interactive3DCanvas = this;
            Graphics3DModel.SectionCutModel.InteractiveSectionCutModel = new InteractiveSectionCutModel(this);
            // Only the slots are allocated here. Each element stays null until
            // InitializeInteractive3DViews fills it, so every broadcast method that touches the
            // views must run after that call.
            _interactive3DViews = new Interactive3DView[graphics3DModel.Graphics3DViews.Length];
            _transformByHandlesModel = null;

            // Each splitter and splitter node gets its own move operator, so the layout dividers
            // between views can be dragged.
            foreach (ViewSplitter viewSplitter in Graphics3DModel.ViewSplitters)
            {
                viewSplitter.MoveLayoutElementOperator = new MoveLayoutElementOperator(viewSplitter);
            }

            foreach (ViewSplitterNode viewSplitterNode in Graphics3DModel.ViewSplitterNodes)
            {
                viewSplitterNode.MoveLayoutElementOperator = new MoveLayoutElementOperator(viewSplitterNode);
            }
        }

        /// <summary>
        /// Disposees of the in memory model
        /// </summary>
        /// <param name="disposing">If the model is being disposed or if it is garbage collected it is true otherwise false</param>
        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose. Without it the views and the graphics model would
            // be disposed twice.
            if (Disposed)
            {
                return;
            }

            if (disposing)
            {
                // Assigning through the property, rather than the field, runs the setter, which
                // disposes the current handles model.
                TransformByHandlesModel = null;
                // This assumes InitializeInteractive3DViews has run. Any slot still null here
                // would throw.
                foreach (Interactive3DView interactive3DView in Interactive3DViews)
                {
                    interactive3DView.Dispose();
                }

                if (Graphics3DModel != null)
                {
                    Graphics3DModel.Dispose();
                }
            }

            Disposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Picks circle and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        internal void PickCircle(IPickOperatorEventHandler pickOperatorEventHandler, IPickCircleTarget target)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickCircle(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Cancels any active focus operator.
        /// </summary>
        public override void CancelFocusAndMeasurements()
        {
            CancelFocus();
            CancelMeasurements();
        }

        /// <summary>
        /// Cancels any active Focus Operator
        /// </summary>
        public void CancelFocus()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelFocus());
        }

        /// <summary>
        /// Cancels any active ZoomMode Operator
        /// </summary>
        public void CancelZoomMode()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelZoomMode());
        }

        /// <summary>
        /// Cancels any active measurements
        /// </summary>
        public override void CancelMeasurements()
        {
            Graphics3DModel.HideMeasurementPopup();
            // This null check only covers the array itself, not its elements. The view locks below
            // rely on each view having been created.
            if (Interactive3DViews != null)
            {
                foreach (Interactive3DView interactive3DView in Interactive3DViews)
                {
                    // Each view is locked while both of its cancel calls run, so nothing else that
                    // locks the same view can interleave with them.
                    lock (interactive3DView)
                    {
                        interactive3DView.CancelZoomPrintRegion();
                        interactive3DView.CancelMeasurements();
                    }
                }
            }
        }

        /// <summary>
        /// Cancel zoom print region operator
        /// </summary>
        public override void CancelZoomPrintRegion()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelZoomPrintRegion());
        }

        /// <summary>
        /// Zoom print region operator
        /// </summary>
        public override void ZoomPrintRegion()
        {
            // Any running focus or measurement operator is cancelled first, so it does not stay
            // active alongside the new operator. The same pattern is used by every command method
            // below that starts with this call.
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ZoomPrintRegion());
        }

        /// <summary>
        /// Zoom window operator
        /// </summary>
        public void ZoomWindow()
        {
            Array.ForEach(Interactive3DViews, r => r.ZoomWindow());
        }

        /// <summary>
        /// Cancel zoom window operator
        /// </summary>
        public override void CancelZoomWindow()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelZoomWindow());
        }

        /// <summary>
        /// Cancel move section operator
        /// </summary>
        public void CancelMoveSectionMode()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelMoveSectionMode());
        }

        /// <summary>
        /// Zoom mode operator
        /// </summary>
        public void ZoomMode()
        {
            foreach (Interactive3DView interactive3DView in Interactive3DViews)
            {
                // Spinning is stopped before zoom mode is switched on, because the two cannot run
                // together. PanMode does the same for pan.
                interactive3DView.CancelSpin();
                interactive3DView.ZoomMode();
            }
        }

        /// <summary>
        /// Move section operator
        /// </summary>
        public void MoveSectionMode()
        {
            // Move-section mode must not share input with the magnifier, pan or zoom, so those are
            // cancelled in each view before it is switched on.
            foreach (Interactive3DView interactive3DView in Interactive3DViews)
            {
                interactive3DView.CancelMagnifyingGlass();
                interactive3DView.CancelPanMode();
                interactive3DView.CancelZoomMode();
                interactive3DView.MoveSectionMode();
            }
        }

        /// <summary>
        /// Pan mode operator
        /// </summary>
        public void PanMode()
        {
            foreach (Interactive3DView interactive3DView in Interactive3DViews)
            {
                interactive3DView.CancelSpin();
                interactive3DView.PanMode();
            }
        }

        /// <summary>
        /// Cancel Pan mode operator
        /// </summary>
        public void CancelPanMode()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelPanMode());
        }

        /// <summary>
        /// Cancel MagnifyingGlass operator
        /// </summary>
        public void CancelMagnifyingGlass()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelMagnifyingGlass());
        }

        /// <summary>
        /// Rotate mode operator
        /// </summary>
        public void RotateMode()
        {
            // Rotate is the default camera mode. Selecting it means cancelling every other camera
            // operator and leaving no explicit operator set.
            CancelMagnifyingGlass();
            CancelMoveSectionMode();
            CancelZoomWindow();
            CancelZoomMode();
            CancelPanMode();
            CancelFocus();
        }

        /// <summary>
        /// Focus on part operator
        /// </summary>
        public void FocusOnPart()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.FocusOnPart());
        }

        /// <summary>
        /// Focus on point operator
        /// </summary>
        public void FocusOnPoint()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.FocusOnPoint());
        }

        /// <summary>
        /// Focus on pmi annotation operator
        /// </summary>
        public void FocusOnPMIAnnotation()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.FocusOnPMIAnnotation());
        }

        /// <summary>
        /// Focus on annotation plane operator
        /// </summary>
        public void FocusOnAnnotationPlane()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.FocusOnAnnotationPlane());
        }

        /// <summary>
        /// Focus on surface normal operator
        /// </summary>
        public void FocusOnSurfaceNormal()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.FocusOnSurfaceNormal());
        }

        /// <summary>
        /// Vertex note operator
        /// </summary>
        public void Vertex3DNote()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Vertex3DNote());
        }
        
        /// <summary>
        /// Edge 3D note operator
        /// </summary>
        public void Edge3DNote()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Edge3DNote());
        }

        /// <summary>
        /// 3D note operator
        /// </summary>
        public void Note3D()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Note3D());
        }

        /// <summary>
        /// 2D note operator
        /// </summary>
        public void Note2D()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Note2D());
        }

        /// <summary>
        /// 3D surface note operator
        /// </summary>
        public void Surface3DNote()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Surface3DNote());
        }

        /// <summary>
        /// Vertex coordinates operator
        /// </summary>
        public void VertexCoordinates()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.VertexCoordinates());
        }

        /// <summary>
        /// Arc center coordinates operator
        /// </summary>
        public void ArcCenterCoordinates()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ArcCenterCoordinates());
        }

        /// <summary>
        /// Surface point coordinates operator
        /// </summary>
        public void SurfacePointCoordinates()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfacePointCoordinates());
        }

        /// <summary>
        /// Two edge intersection point coordinates operator
        /// </summary>
        public void TwoEdgeIntersectionPointCoordinates()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.TwoEdgeIntersectionPointCoordinates());
        }

        /// <summary>
        /// Thickness operator
        /// </summary>
        public void Thickness()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Thickness());
        }

        /// <summary>
        /// Edge length operator
        /// </summary>
        public void EdgeLength()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.EdgeLength());
        }

        /// <summary>
        /// Vertex to vertex operator
        /// </summary>
        public void VertexToVertex()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.VertexToVertex());
        }

        /// <summary>
        /// Vertex to edge operator
        /// </summary>
        public void VertexToEdge()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.VertexToEdge());
        }

        /// <summary>
        /// Arc center to edge operator
        /// </summary>
        public void ArcCenterToEdge()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ArcCenterToEdge());
        }

        /// <summary>
        /// Arc center to arc center operator
        /// </summary>
        public void ArcCenterToArcCenter()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ArcCenterToArcCenter());
        }

        /// <summary>
        /// Arc center to surface point operator
        /// </summary>
        public void ArcCenterToSurfacePoint()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ArcCenterToSurfacePoint());
        }

        /// <summary>
        /// Surface point to surface point operator
        /// </summary>
        public void SurfacePointToSurfacePoint()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfacePointToSurfacePoint());
        }

        /// <summary>
        /// Surface point to edge operator
        /// </summary>
        public void SurfacePointToEdge()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfacePointToEdge());
        }

        /// <summary>
        /// Distance between two surfaces operator
        /// </summary>
        public void DistanceBetweenTwoSurfaces()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.DistanceBetweenTwoSurfaces());
        }

        /// <summary>
        /// Sum of connected edges operator
        /// </summary>
        public void SumOfConnectedEdges()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SumOfConnectedEdges());
        }

        /// <summary>
        /// Tube length operator
        /// </summary>
        public void TubeLength()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.TubeLength());
        }

        /// <summary>
        /// Minimum distance between edges operator
        /// </summary>
        public void MinimumDistanceBetweenEdges()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.MinimumDistanceBetweenEdges());
        }

        /// <summary>
        /// Minimum distance between two surfaces operator
        /// </summary>
        public void MinimumDistanceBetweenTwoSurfaces()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.MinimumDistanceBetweenTwoSurfaces());
        }

        /// <summary>
        /// Minimum distance arc center to surface operator
        /// </summary>
        public void MinimumDistanceArcCenterToSurface()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.MinimumDistanceArcCenterToSurface());
        }

        /// <summary>
        /// Boundary center by edges operator
        /// </summary>
        public void BoundaryCenterByEdges()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.BoundaryCenterByEdges());
        }

        /// <summary>
        /// Boundary area by edges operator
        /// </summary>
        public void BoundaryAreaByEdges()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.BoundaryAreaByEdges());
        }

        /// <summary>
        /// Arc diameter operator
        /// </summary>
        public void ArcDiameter()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ArcDiameter());
        }

        /// <summary>
        /// Arc radius operator
        /// </summary>
        public void ArcRadius()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ArcRadius());
        }

        /// <summary>
        /// Circle by three vertices operator
        /// </summary>
        public void CircleByThreeVertices()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.CircleByThreeVertices());
        }

        /// <summary>
        /// Three vertices angle operator
        /// </summary>
        public void ThreeVerticesAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.ThreeVerticesAngle());
        }

        /// <summary>
        /// Two edge angle operator
        /// </summary>
        public void TwoEdgeAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.TwoEdgeAngle());
        }

        /// <summary>
        /// Two surfaces angle operator
        /// </summary>
        public void TwoSurfacesAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.TwoSurfacesAngle());
        }

        /// <summary>
        /// Surface point to vertex angle operator
        /// </summary>
        public void SurfacePointToVertexAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfacePointToVertexAngle());
        }

        /// <summary>
        /// Surface point to edge angle operator
        /// </summary>
        public void SurfacePointToEdgeAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfacePointToEdgeAngle());
        }

        /// <summary>
        /// Surface point to surface angle operator
        /// </summary>
        public void SurfacePointToSurfacePointAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfacePointToSurfacePointAngle());
        }

        /// <summary>
        /// Surface point to circle tangent angle operator
        /// </summary>
        public void SurfacePointToCircleTangentAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfacePointToCircleTangentAngle());
        }

        /// <summary>
        /// Two vertices draft angle operator
        /// </summary>
        public void TwoVerticesDraftAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.TwoVerticesDraftAngle());
        }

        /// <summary>
        /// Surface draft angle operator
        /// </summary>
        public void SurfaceDraftAngle()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SurfaceDraftAngle());
        }

        /// <summary>
        /// Sets the interactive camera operator to Smart Edge Dimension 
        /// </summary>
        public void SmartEdgeDimension()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SmartEdgeDimension());
        }

        /// <summary>
        /// Sets the interactive camera operator to Smart Surface Dimension 
        /// </summary>
        public void SmartSurfaceDimension()
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.SmartSurfaceDimension());
        }

        /// <summary>
        /// Enables Align Items operation for selected assembly objects.
        /// </summary>
        /// <param name="items">The assembly objects.</param>
        public void EnableAlignItems(List<AssemblyItemModel> items)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.EnableAlignItems(items));
        }

        /// <summary>
        /// Enables Section Plane dragging
        /// </summary>
        public void EnableDraggingSectionPlane()
        {
            Array.ForEach(Interactive3DViews, r => r.EnableDraggingSectionPlane());
        }

        /// <summary>
        /// Cancels Section Plane dragging.
        /// </summary>
        public void CancelDraggingSectionPlane()
        {
            Array.ForEach(Interactive3DViews, r => r.CancelDraggingSectionPlane());
        }

        /// <summary>
        /// Handles creation of Section Cut dimension markup.
        /// </summary>
        /// <param name="measurementType">Type of section cut measurement</param>
        public void SectionCutDimension(SectionCutMeasurementType measurementType)
        {
            CancelFocusAndMeasurements();

            // Every view enters section-cut dimension mode, but only the selected view creates the
            // markup, so exactly one markup is produced. This requires a selected view to exist.
            Array.ForEach(Interactive3DViews, r => r.SectionCutDimension());

            SelectedInteractive3DView.SectionCutDimensionMarkup(measurementType);
        }

        /// <summary>
        /// Handles creation of ProjectionArea markup.
        /// </summary>
        public void ProjectionArea()
        {
            CancelFocusAndMeasurements();

            // Every view enters projection-area mode, but only the selected view creates the
            // markup, so only one markup is produced.
            Array.ForEach(Interactive3DViews, r => r.ProjectionArea());

            SelectedInteractive3DView.CreateProjectionAreaMarkup();
        }

        /// <summary>
        /// Enables Model Transformation Handles operator in the view.
        /// </summary>
        public void EnableTransformByHandles()
        {
            Array.ForEach(Interactive3DViews, r => r.EnableTransformByHandles());
        }

        /// <summary>
        /// Cancels Model Transformation Handles operator.
        /// </summary>
        public void CancelTransformByHandles()
        {
            // This may be called during or after teardown. The Disposed check skips views that
            // have already been disposed.
            if (Interactive3DViews != null && !Disposed)
            {
                Array.ForEach(Interactive3DViews, r => r.CancelTransformByHandles());
            }
        }

        /// <summary>
        /// Invokes the markups tree of the document browser
        /// </summary>
        public void MarkupsTree()
        {
            Document3DBrowserViewModel?.MarkupsTree();
        }

        /// <summary>
        /// Starts input pick operation.
        /// </summary>
        /// <param name="pickTargetObject">One of pick targets.</param>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="pickOperatorTarget">Pick target object.</param>
        [SuppressMessage("ReSharper", "UnusedVariable", Justification = "Needed for switch statement.")]
        public void Pick(CoordinateUtilities.PickTargetObject pickTargetObject,
                         IPickOperatorEventHandler pickOperatorEventHandler,
                         object pickOperatorTarget)
        {
            // An unknown pickTargetObject value is silently ignored. A target whose type does not
            // match its case throws an InvalidCastException.
            switch (pickTargetObject)
            {
                case CoordinateUtilities.PickTargetObject.PickVertex:
                    PickVertex(pickOperatorEventHandler, (IPickVertexTarget)pickOperatorTarget);
                    break;
                case CoordinateUtilities.PickTargetObject.PickCircle:
                    PickCircle(pickOperatorEventHandler, (IPickCircleTarget)pickOperatorTarget);
                    break;
                case CoordinateUtilities.PickTargetObject.PickCoordinateSystem:
                    PickCoordinateSystem(pickOperatorEventHandler, (IPickCoordinateSystemTarget)pickOperatorTarget);
                    break;
                case CoordinateUtilities.PickTargetObject.Pick2Vertices:
                    Pick2Vertices(pickOperatorEventHandler, (IPick2VerticesTarget)pickOperatorTarget);
                    break;
                case CoordinateUtilities.PickTargetObject.Pick3Vertices:
                    Pick3Vertices(pickOperatorEventHandler, (IPick3VerticesTarget)pickOperatorTarget);
                    break;
                case CoordinateUtilities.PickTargetObject.PickNormalOnSurface:
                    PickNormalOnSurface(pickOperatorEventHandler, (IPickNormalOnSurfaceTarget)pickOperatorTarget);
                    break;
                case CoordinateUtilities.PickTargetObject.PickEdge:
                    PickEdge(pickOperatorEventHandler, (IPickEdgeTarget)pickOperatorTarget);
                    break;
                case CoordinateUtilities.PickTargetObject.PickCoordinateSystemAxis:
                    PickCoordinateSystemAxis(pickOperatorEventHandler, (IPickCoordinateSystemAxisTarget)pickOperatorTarget);
                    break;
            }
        }

        /// <summary>
        /// Picks vertices and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void PickVertex(IPickOperatorEventHandler pickOperatorEventHandler, IPickVertexTarget target = null)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickVertex(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks two vertices and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void Pick2Vertices(IPickOperatorEventHandler pickOperatorEventHandler, IPick2VerticesTarget target = null)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Pick2Vertices(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks three vertices and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void Pick3Vertices(IPickOperatorEventHandler pickOperatorEventHandler, IPick3VerticesTarget target = null)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.Pick3Vertices(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks edge and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void PickEdge(IPickOperatorEventHandler pickOperatorEventHandler, IPickEdgeTarget target)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickEdge(pickOperatorEventHandler, target));
        }
        
        /// <summary>
        /// Picks screen point and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void PickScreenPoints(uint min, uint max, string resourceKey, IPickOperatorEventHandler pickOperatorEventHandler, IPickScreenPointsTarget target = null)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickScreenPoints(min, max, resourceKey, pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks normal on surface and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void PickNormalOnSurface(IPickOperatorEventHandler pickOperatorEventHandler, IPickNormalOnSurfaceTarget target)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickNormalOnSurface(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks vertex and normal on surface and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void PickVertexAndNormalOnSurface(IPickOperatorEventHandler pickOperatorEventHandler, IPickVertexAndNormalOnSurfaceTarget target)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickVertexAndNormalOnSurface(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks coordinate system and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void PickCoordinateSystem(IPickOperatorEventHandler pickOperatorEventHandler, IPickCoordinateSystemTarget target = null)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickCoordinateSystem(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks coordinate system axis and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="target">Pick target object.</param>
        public void PickCoordinateSystemAxis(IPickOperatorEventHandler pickOperatorEventHandler, IPickCoordinateSystemAxisTarget target)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickCoordinateSystemAxis(pickOperatorEventHandler, target));
        }

        /// <summary>
        /// Picks surface and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="enableHighlighting">Flag that determines whether to enable highlighting.</param>
        public void PickSurface(IPickOperatorEventHandler pickOperatorEventHandler, List<AssemblyItemModel> assemblyItemModels, bool enableHighlighting = true)
        {
            CancelFocusAndMeasurements();
            Array.ForEach(Interactive3DViews, r => r.PickSurface(pickOperatorEventHandler, assemblyItemModels, enableHighlighting));
        }

        /// <summary>
        /// Picks part and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler">Pick operation event handler.</param>
        /// <param name="assemblyItemModels">List of assembly models.</param>
        public void PickPart(IPickOperatorEventHandler pickOperatorEventHandler, List<AssemblyItemModel> assemblyItemModels)
        {
            CancelFocusAndMeasurements();

            // Only the views visible in the active layout start part picking, so hidden views in
            // the layout do not listen for picks.
            var graphics3DViews = Graphics3DModel.ActiveLayout.VisibleViews;

            foreach (Interactive3DView interactive3DView in Interactive3DViews)
            {
                if (graphics3DViews.Contains(interactive3DView.Graphics3DView))
                {
                    interactive3DView.PickPart(pickOperatorEventHandler, assemblyItemModels);
                }
            }
        }

        /// <summary>
        /// Picks part based on the current active views and calls input pick operation event handler.
        /// </summary>
        /// <param name="pickOperatorEventHandler"></param>
        /// <param name="assemblyItemModels"></param>
        public void PickPartUsingActiveViews(IPickOperatorEventHandler pickOperatorEventHandler, List<AssemblyItemModel> assemblyItemModels)
        {
            // This works the same way as PickPart but does not cancel the focus and measurement
            // operators first, so it can run while one of those is active.
            var graphics3DViews = Graphics3DModel.ActiveLayout.VisibleViews;

            foreach (Interactive3DView interactive3DView in Interactive3DViews)
            {
                if (graphics3DViews.Contains(interactive3DView.Graphics3DView))
                {
                    interactive3DView.PickPart(pickOperatorEventHandler, assemblyItemModels);
                }
            }
        }

        /// <summary>
        /// Shows specific Measurement Information Panel (based on display name resource key)
        /// </summary>
        /// <param name="displayNameResourceKey">Display name resource key.</param>
        public void ShowMeasurementInformationPanel(string displayNameResourceKey)
        {
            // The sender and payload fields are left null; only the resource key tells the panel
            // which measurement to show.
            Events.PublishOnUIThread(new ShowMeasurementInformationPanelMessage(null, null, displayNameResourceKey));
        }

        /// <summary>
        /// Calculates physical properties of the given assembly.
        /// </summary>
        /// <param name="property">Requested physical properties.</param>
        /// <param name="gravityCenter">Calculated gravity center.</param>
        /// <param name="surfaceArea">Calculated surface area.</param>
        /// <param name="weight">Calculated weight.</param>
        /// <param name="volume">Calculated volume.</param>
        /// <param name="physicalPropertiesCalculationData">Physical Properties Calculation Data.</param>
        /// <param name="skipOpenShells">Flag that controls whether open shells should be ignored during calculations.</param>
        /// <param name="selectedMaterials">Array  the materials to calculate weight</param>
        public void PhysicalProperties(PhysicalProperty property, in Point3D gravityCenter, double surfaceArea, bool isVolumeComputed, double volume, double? weight, PhysicalPropertiesCalculationData physicalPropertiesCalculationData, SelectedMaterial[] selectedMaterials, bool? skipOpenShells = false)
        {
            CancelFocusAndMeasurements();
            // A null weight is passed on as 0.0, so the results always hold a number.
            var results = new PhysicalPropertiesResults(gravityCenter, surfaceArea, isVolumeComputed, volume, weight ?? 0.0, selectedMaterials);
            Array.ForEach(Interactive3DViews, r => r.CalculatePhysicalProperties(property, results, physicalPropertiesCalculationData, selectedMaterials, skipOpenShells));
            // Every view runs the calculation, but only the selected view creates the markup. The
            // canvas is then refreshed so that markup is drawn straight away.
            SelectedInteractive3DView.CreatePhysicalPropertiesMarkup();
            this.Graphics3DModel.UpdateCanvas();
        }

        /// <summary>
        /// The explicit interface implementation just forwards to the public method, so both entry
        /// points behave the same way.
        /// </summary>
        void IInteractive3DCanvas.PhysicalProperties(PhysicalProperty property, in Point3D gravityCenter, double surfaceArea, bool isVolumeComputed, double volume, double? weight, PhysicalPropertiesCalculationData physicalPropertiesCalculationData, SelectedMaterial[] selectedMaterials, bool? skipOpenShells = false)
        {
            PhysicalProperties(property, in gravityCenter, surfaceArea, isVolumeComputed, volume, weight, physicalPropertiesCalculationData, selectedMaterials, skipOpenShells);
        }
        
        /// <summary>
        /// Initializes the interactive3DViews collection based on the Graphics3DViews
        /// </summary>
        public void InitializeInteractive3DViews()
        {
            for (var i = 0; i < Interactive3DViews.Length; i++)
            {
                // Views are created in the same order as Graphics3DModel.Graphics3DViews, so index
                // i here always maps to Graphics3DViews[i]. SelectInteractive3DView and any code
                // that indexes both arrays rely on that mapping.
                Interactive3DViews[i] = new Interactive3DView(Events, this, Graphics3DModel.Graphics3DViews[i]);
            }

            // The first view becomes the selected one. This throws if the model has no 3D views.
            // Until this method runs, SelectedInteractive3DView is null, and the markup methods
            // that use it would throw a NullReferenceException.
            SelectedInteractive3DView = Interactive3DViews[0];
        }

        /// <summary>
        /// Selects the Interactive3DView
        /// </summary>
        /// <param name="index">Index of the Interactive3DView to select.</param>
        public void SelectInteractive3DView(int index)
        {
            // Capture the magnifying glass state of the outgoing view before the selection
            // changes, because the glass is carried over to the newly selected view below. The
            // null-conditional leaves this null when no view is selected yet, and
            // GetValueOrDefault then treats that as inactive.
            var isMagnifyingGlassActive = SelectedInteractive3DView?.IsMagnifyingGlassActive;

            // A factor of 1 means "unchanged". The factors are only copied when the outgoing glass
            // was active, so the new view's camera is only updated when at least one factor
            // differs from 1.
            double zoomFactor = 1, viewSizeFactor = 1;

            if (isMagnifyingGlassActive.GetValueOrDefault())
            {
                MagnifyingGlassOperator currentMagnifyingGlassOperator = SelectedInteractive3DView.MagnifyingGlassOperator;
                zoomFactor = currentMagnifyingGlassOperator.ZoomFactor;
                viewSizeFactor = currentMagnifyingGlassOperator.ViewSizeFactor;

                // The glass is cancelled on the old view before the selection moves, so only one
                // view holds an active magnifying glass at a time.
                SelectedInteractive3DView.CancelMagnifyingGlass();
            }

            // No bounds check is made here. The index must be within 0 and
            // Interactive3DViews.Length - 1, otherwise an IndexOutOfRangeException is thrown after
            // the old glass has already been cancelled.
            SelectedInteractive3DView = Interactive3DViews[index];

            // If selected view is null, do nothing.
            if (SelectedInteractive3DView?.Graphics3DView.KeyPath == null)
            {
                return;
            }

            // Re-open the glass on the new view and restore the zoom and view size of the old one.
            // If the new view has no key path, the early return above means the glass stays
            // closed.
            if (isMagnifyingGlassActive.GetValueOrDefault())
            {
                SelectedInteractive3DView.ToggleMagnifyingGlass();

                if (zoomFactor != 1 || viewSizeFactor != 1)
                {
                    SelectedInteractive3DView.MagnifyingGlassOperator.UpdateCamera(zoomFactor, viewSizeFactor);
                }
            }
            else if (SelectedInteractive3DView.IsMagnifyingGlassActive)
            {
                SelectedInteractive3DView.SetOperator();
            }
        }
    }
}
