/*
 * An interactive 2D view that turns each user command into a typed operator, which it activates,
 * deactivates or configures through an Interactive2DOperatorManager that it creates and owns. The
 * constructor links the Graphics2DView back to this view, builds the manager, activates a standing
 * set of navigation, selection and markup operators, zooms to the selection, and finally creates
 * the shared CommonTransformByHandles2DModel. Commands that need input (calibration model, stamp,
 * pick parameters, drawing list) set it on the manager's operator instance before activating that
 * operator. The magnifying glass state sits in a flag updated next to its operator, and the
 * transform-by-handles state is the common model's Target together with the transform operator's
 * model.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Common.ViewModels;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Drawing;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Options;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Managers;
using SpinFire.UI.Graphics.Models.Widgets.Transformations;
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
using SpinFire.UI.Graphics.Operators.Picking.Parameters;
using SpinFire.UI.Graphics.Operators.Printing;
using SpinFire.UI.Graphics.Operators.Selection;
using SpinFire.UI.Graphics.Operators.Transformations;
using Priority = HPS.Operator.Priority;

namespace SpinFire.UI.Graphics.Views
{
    public class Interactive2DView : InteractiveView, IInteractive2DView
    {
        #region Properties

        /// <summary>
        /// Created in the constructor and owned by this view. Every command goes through it, and
        /// Dispose disposes it first.
        /// </summary>
        private readonly Interactive2DOperatorManager _operatorManager;

        private readonly IEventAggregator _events;
        /// <summary>
        /// Keeps the managed teardown in Dispose from running twice; it is set before the base
        /// Dispose call.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Exposed as Graphics2DView. The constructor points its Interactive2DView back to this
        /// view, so the two reference each other.
        /// </summary>
        private readonly Graphics2DView _graphics2DView;

        /// <summary>
        ///     Gets or sets the magnifying glass active.
        /// </summary>
        /// <value>
        ///     The magnifying glass active.
        /// </value>
        public bool _isMagnifyingGlassActive;

        /// <summary>
        /// Its Target is the shape currently under transform by handles, or null when there is
        /// none. It is created as the constructor's last step, after the default operators are
        /// activated.
        /// </summary>
        private readonly CommonTransformByHandles2DModel _commonTransformByHandles2DModel;
        public Graphics2DView Graphics2DView => this._graphics2DView;

        public CommonTransformByHandles2DModel CommonTransformByHandles2DModel => this._commonTransformByHandles2DModel;

        #endregion Properties

        #region IInteractiveWewModel Properties

        /// <summary>
        /// Reports only the manager's pan operator's dragging state.
        /// </summary>
        public bool IsSceneDragging => _operatorManager.ExtendedPanOperator.IsDragging;

        public override bool IsMagnifyingGlassActive => _isMagnifyingGlassActive;

        /// <summary>
        ///     Gets the magnifying glass operator.
        /// </summary>
        /// <value>
        ///     The magnifying glass operator.
        /// </value>
        public override MagnifyingGlassOperator MagnifyingGlassOperator =>
            _operatorManager.GetOperator(typeof(MagnifyingGlassOperator)) as MagnifyingGlassOperator;

        /// <summary>
        /// Compares the active operator type with exactly these four types, so a subclass of any of
        /// them gives false. A null active type gives false before any comparison is made.
        /// </summary>
        public override bool IsSelectedSequenceOperatorActive =>
            _operatorManager.ActiveOperatorType != null && (
                _operatorManager.ActiveOperatorType == typeof(BoundaryAreaByVerticesOperator) ||
                _operatorManager.ActiveOperatorType == typeof(BoundaryAreaByEdgesOperator<Interactive2DCanvas, Interactive2DView>) ||
                _operatorManager.ActiveOperatorType == typeof(BoundaryCenterByEdgesOperator<Interactive2DCanvas, Interactive2DView>) ||
                _operatorManager.ActiveOperatorType == typeof(SumOfConnectedEdgesOperator<Interactive2DCanvas, Interactive2DView>)
            );

        /// <summary>
        /// IsSubclassOf is false for Shape2DOperator itself, so only derived shape operators count,
        /// plus the exact StampOperator type.
        /// </summary>
        public bool IsShapeOrStampOperatorActive =>
            _operatorManager.ActiveOperatorType != null && (
                _operatorManager.ActiveOperatorType.IsSubclassOf(typeof(Shape2DOperator)) ||
                _operatorManager.ActiveOperatorType == typeof(StampOperator)
                );

        #endregion IInteractiveWewModel Properties

        #region IDisposable Interface

        #region Protected Methods

        /// <summary>
        /// Managed resources are released only when disposing is true, in this order: operator
        /// manager, common transform model, graphics view. The base call still runs afterwards so
        /// the base class's own disposed flag gets set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( _isDisposed )
                return;

            if( disposing )
            {
                _operatorManager.Dispose();
                
                CommonTransformByHandles2DModel.Dispose();

                Graphics2DView?.Dispose();
            }
            _isDisposed = true;
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #endregion IDisposable Interface

        #region Public Methods

        public override void CancelFocus()
        {
            _operatorManager.DeactivateAll(typeof (FocusOnViewOperator));
        }

        /// <summary>
        /// Clears the glass operator, resets the flag and redraws the view. Callers such as
        /// ZoomWindow can call it without checking first.
        /// </summary>
        public void CancelMagnifyingGlass()
        {
            // When the flag is false this returns before deactivating anything or redrawing, so no
            // refresh is triggered when the glass is already off.
            if( !IsMagnifyingGlassActive )
                return;

            _operatorManager.DeactivateAll(typeof (MagnifyingGlassOperator));
            // Cleared only after the operator is deactivated, so IsMagnifyingGlassActive follows
            // this flag from here on.
            _isMagnifyingGlassActive = false;

            Graphics2DView.RefreshUpdate();
        }

        /// <summary>
        /// Cancels markup operators, publishes a markup-deselected message and tries to drop the
        /// transform-by-handles target, then updates the view if a target existed.
        /// </summary>
        public override void CancelMeasurements()
        {
            _operatorManager.CancelMarkupOperators();

            // Read before CancelTransformByHandles runs, because that call may set Target to null.
            var isTransformByHandlesActive = CommonTransformByHandles2DModel.Target != null;

            // The third argument is the negated flag. With a target present it is false, and with
            // no target it is true.
            _events.PublishOnUIThread(new MarkupSelectedMessage(null, false, !isTransformByHandlesActive));

            // Uses cancelHighlighted = false, so a target that is still highlighted and visible
            // stays in place. Even then, the Update below runs because a target existed.
            CancelTransformByHandles();

            if( isTransformByHandlesActive )
                Graphics2DView.Update();
        }

        public void UpdateMagnifyingGlassBackgroundColor()
        {
            MagnifyingGlassOperator?.UpdateBackgroundColor();
        }

        public override void ToggleMagnifyingGlass()
        {
            // Decides using the manager's real operator state, not the _isMagnifyingGlassActive
            // flag.
            if( _operatorManager.IsOperatorActive(typeof (MagnifyingGlassOperator)) )
                CancelMagnifyingGlass();
            else
            {
                // High priority, in the same way as the hover, move and zoom-fit operators in the
                // constructor.
                _operatorManager.ActivateOperator(typeof (MagnifyingGlassOperator), Priority.High);
                _isMagnifyingGlassActive = true;
            }
        }

        public override void CancelZoomPrintRegion()
        {
            _operatorManager.DeactivateAll(typeof (PrintRegionOperator));
        }

        public void CancelZoomWindow()
        {
            _operatorManager.DeactivateAll(typeof (ExtendedZoomBoxOperator));
        }

        public void FocusOnView()
        {
            // The glass is turned off before focus starts. The same order is used in
            // ZoomPrintRegion and ZoomWindow.
            CancelMagnifyingGlass();
            _operatorManager.ActivateOperator(typeof (FocusOnViewOperator), Priority.Default);
        }

        public void ZoomPrintRegion()
        {
            CancelMagnifyingGlass();
            _operatorManager.ActivateOperator(typeof (PrintRegionOperator), Priority.Default);
        }

        public void ZoomWindow()
        {
            CancelMagnifyingGlass();
            _operatorManager.ActivateOperator(typeof (ExtendedZoomBoxOperator), Priority.Default);
        }
    

        #region IInteractive2DViewModel

        /// <summary>
        ///     Starts the VertexNote operation.
        /// </summary>
        public void VertexNote()
        {
            // The closed generic type is the Type handed to the manager. A different type
            // argument, such as another canvas or view, names a different Type.
            _operatorManager.ActivateOperator(typeof (Vertex3DNoteOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the EdgeNote operation.
        /// </summary>
        public void EdgeNote()
        {
            _operatorManager.ActivateOperator(typeof(Edge3DNoteOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the DrawingNote operation.
        /// </summary>
        public void DrawingNote()
        {
            _operatorManager.ActivateOperator(typeof(Note3DOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the Note2D operation.
        /// </summary>
        public void Note2D()
        {
            _operatorManager.ActivateOperator(typeof(Note2DOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the VertexCoordinates operation.
        /// </summary>
        public void VertexCoordinates()
        {
            // The extra parentheses around typeof make no difference; the call matches the other
            // markup commands.
            _operatorManager.ActivateOperator((typeof(VertexCoordinatesOperator<Interactive2DCanvas, Interactive2DView>)), Priority.Default);
        }

        /// <summary>
        ///     Starts the ArcCenterCoordinates operation.
        /// </summary>
        public void ArcCenterCoordinates()
        {
            _operatorManager.ActivateOperator(typeof(ArcCenterCoordinatesOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the TwoEdgeIntersectionPointCoordinates operation.
        /// </summary>
        public void TwoEdgeIntersectionPointCoordinates()
        {
            _operatorManager.ActivateOperator(typeof(TwoEdgeIntersectionPointOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the EdgeLength operation.
        /// </summary>
        public void EdgeLength()
        {
            _operatorManager.ActivateOperator(typeof(EdgeLengthOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the VertexToVertex operation.
        /// </summary>
        public void VertexToVertex()
        {
            _operatorManager.ActivateOperator(typeof(VertexToVertexOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the TwoPointCalibration operation.
        /// </summary>
        public void TwoPointCalibration(CalibrateDrawingModel calibrateDrawingModel)
        {
            // The calibration model is put on the manager's operator instance before activation,
            // so it is already present when the operator starts.
            _operatorManager.TwoPointCalibrationOperator.CalibrateDrawingModel = calibrateDrawingModel;
            _operatorManager.ActivateOperator(typeof(TwoPointCalibrationOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the EdgeCalibration operation.
        /// </summary>
        public void EdgeCalibration(CalibrateDrawingModel calibrateDrawingModel)
        {
            // Same order as TwoPointCalibration: the model is set first, then the operator is
            // activated.
            _operatorManager.EdgeCalibrationOperator.CalibrateDrawingModel = calibrateDrawingModel;
            _operatorManager.ActivateOperator(typeof(EdgeCalibrationOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the VertexToEdge operation.
        /// </summary>
        public void VertexToEdge()
        {
            _operatorManager.ActivateOperator(typeof(VertexToEdgeOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the ArcCenterToEdge operation.
        /// </summary>
        public void ArcCenterToEdge()
        {
            _operatorManager.ActivateOperator(typeof(ArcCenterToEdgeOperator< Interactive2DCanvas, Interactive2DView >), Priority.Default);
        }

        /// <summary>
        ///     Starts the ArcCenterToArcCenter operation.
        /// </summary>
        public void ArcCenterToArcCenter()
        {
            _operatorManager.ActivateOperator(typeof(ArcCenterToArcCenterOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the SumOfConnectedEdges operation.
        /// </summary>
        public void SumOfConnectedEdges()
        {
            _operatorManager.ActivateOperator(typeof(SumOfConnectedEdgesOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the MinimumDistanceBetweenEdges operation.
        /// </summary>
        public void MinimumDistanceBetweenEdges()
        {
            _operatorManager.ActivateOperator(typeof(MinimumDistanceBetweenEdgesOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the BoundaryCenterByEdges operation.
        /// </summary>
        public void BoundaryCenterByEdges()
        {
            _operatorManager.ActivateOperator(typeof(BoundaryCenterByEdgesOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the BoundaryAreaByEdges operation.
        /// </summary>
        public void BoundaryAreaByEdges()
        {
            _operatorManager.ActivateOperator(typeof(BoundaryAreaByEdgesOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the BoundaryAreaByVertices operation.
        /// </summary>
        public void BoundaryAreaByVertices()
        {
            // This operator and FourVerticesAngleOperator are non-generic, unlike most measurement
            // operators here.
            _operatorManager.ActivateOperator(typeof(BoundaryAreaByVerticesOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the ArcDiameter operation.
        /// </summary>
        public void ArcDiameter()
        {
            _operatorManager.ActivateOperator(typeof(ArcDiameterOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the ArcRadius operation.
        /// </summary>
        public void ArcRadius()
        {
            _operatorManager.ActivateOperator(typeof(ArcRadiusOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the CircleByThreeVertices operation.
        /// </summary>
        public void CircleByThreeVertices()
        {
            _operatorManager.ActivateOperator(typeof(CircleByThreeVerticesOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the ThreeVerticesAngle operation.
        /// </summary>
        public void ThreeVerticesAngle()
        {
            _operatorManager.ActivateOperator(typeof(ThreeVerticesAngleOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the FourVerticesAngle operation.
        /// </summary>
        public void FourVerticesAngle()
        {
            _operatorManager.ActivateOperator(typeof(FourVerticesAngleOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the TwoEdgeAngle operation.
        /// </summary>
        public void TwoEdgeAngle()
        {
            _operatorManager.ActivateOperator(typeof(TwoEdgeAngleOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the SmartEdgeDimension operation.
        /// </summary>
        public void SmartEdgeDimension()
        {
            _operatorManager.ActivateOperator(typeof(SmartEdgeDimensionOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        ///     Starts the Rectangle2D operation.
        /// </summary>
        public void Rectangle2D()
        {
            // The shape commands that follow use non-generic operator types. Those deriving from
            // Shape2DOperator make IsShapeOrStampOperatorActive true while active.
            _operatorManager.ActivateOperator(typeof(Rectangle2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the RoundedRectangle2D operation.
        /// </summary>
        public void RoundedRectangle2D()
        {
            _operatorManager.ActivateOperator(typeof(RoundedRectangle2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the Oval2D operation.
        /// </summary>
        public void Oval2D()
        {
            _operatorManager.ActivateOperator(typeof(Oval2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the RightCallout2D operation.
        /// </summary>
        public void RightCallout2D()
        {
            _operatorManager.ActivateOperator(typeof(RightCallout2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the LeftCallout2D operation.
        /// </summary>
        public void LeftCallout2D()
        {
            _operatorManager.ActivateOperator(typeof(LeftCallout2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the CloudCallout2D operation.
        /// </summary>
        public void CloudCallout2D()
        {
            _operatorManager.ActivateOperator(typeof(CloudCallout2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the TwoPointsLine2D operation.
        /// </summary>
        public void TwoPointsLine2D()
        {
            _operatorManager.ActivateOperator(typeof(TwoPointsLine2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the Polyline2D operation.
        /// </summary>
        public void Polyline2D()
        {
            _operatorManager.ActivateOperator(typeof(Polyline2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the CurveLine2D operation.
        /// </summary>
        public void CurveLine2D()
        {
            _operatorManager.ActivateOperator(typeof(CurveLine2DOperator), Priority.Default);
        }

        /// <summary>
        ///     Starts the ClosedPolyline2D operation.
        /// </summary>
        public void ClosedPolyline2D()
        {
            _operatorManager.ActivateOperator(typeof(ClosedPolyline2DOperator), Priority.Default);
        }

        /// <summary>
        /// Forwards the type straight to the manager and returns its result unchanged.
        /// </summary>
        public MarkupOperator<Interactive2DCanvas, Interactive2DView> GetMarkupOperator(Type markupOperatorType)
        {
            return _operatorManager.GetMarkupOperator(markupOperatorType);
        }

        public void DrawStamp(StampViewModel stampViewModel)
        {
            // The stamp is set before activation. While active, StampOperator counts toward
            // IsShapeOrStampOperatorActive.
            _operatorManager.StampOperator.CurrentStamp = stampViewModel;
            _operatorManager.ActivateOperator(typeof(StampOperator), Priority.Default);
        }

        public void PickVertex(PickItemParameters<Point3D?> pickItemParameters, string message)
        {
            // The pick parameters and prompt message are set on the manager's operator instance
            // before it is activated. PickEdge does the same for edges.
            _operatorManager.PickVertexWithResultOperator.PickItemParameters = pickItemParameters;
            _operatorManager.PickVertexWithResultOperator.Message = message;
            _operatorManager.ActivateOperator(typeof(PickVertexWithResultOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        public void PickEdge(PickItemParameters<Point3D[]> pickItemParameters, string message)
        {
            _operatorManager.PickEdgeWithResultOperator.PickItemParameters = pickItemParameters;
            _operatorManager.PickEdgeWithResultOperator.Message = message;
            _operatorManager.ActivateOperator(typeof(PickEdgeWithResultOperator<Interactive2DCanvas, Interactive2DView>), Priority.Default);
        }

        /// <summary>
        /// Reads and writes the transform operator's model directly.
        /// CommonTransformByHandles2DModel.Target is not changed by this property.
        /// </summary>
        public TransformByHandles2DModel TransformByHandlesModel
        {
            get => _operatorManager.TransformByHandles2DOperator.TransformByHandles2DModel;
            set => _operatorManager.TransformByHandles2DOperator.TransformByHandles2DModel = value;
        }

        /// <summary>
        /// Makes shapeModel the transform target and gives the operator the common model's active
        /// transform model. An invisible shape is ignored.
        /// </summary>
        public void EnableTransformByHandles(IShapeModel shapeModel)
        {
            // Leave if this is no longer a visible element.
            if( !shapeModel.Visible )
                return;

            var previousSelectedShapeModel = CommonTransformByHandles2DModel.Target;

            CommonTransformByHandles2DModel.Target = shapeModel;
            // Read after Target is assigned, so the operator gets the active model that goes with
            // the new target.
            _operatorManager.TransformByHandles2DOperator.TransformByHandles2DModel = CommonTransformByHandles2DModel.ActiveTransformByHandles2DModel;

            // Activate Feature Transform Operator
            if( previousSelectedShapeModel == null )
                _operatorManager.ActivateOperator(typeof(TransformByHandles2DOperator), Priority.High);
        }

        /// <summary>
        /// Activates the operator with the current active model every time, whatever the Target is,
        /// and leaves Target unchanged.
        /// </summary>
        public void EnableTransformByHandles()
        {
            _operatorManager.TransformByHandles2DOperator.TransformByHandles2DModel = CommonTransformByHandles2DModel.ActiveTransformByHandles2DModel;

            _operatorManager.ActivateOperator(typeof(TransformByHandles2DOperator), Priority.High);
        }

        /// <summary>
        /// Cancels only when shapeModel is the same object as the current Target. Interface
        /// operands compare by reference with ==, and a null argument matches only a null Target,
        /// which the inner call then ignores.
        /// </summary>
        public void CancelTransformByHandles(IShapeModel shapeModel, bool cancelHighlighted = false)
        {
            // Disable Feature Transform Operator, if this shapeModel is the one being transform.
            if( CommonTransformByHandles2DModel.Target == shapeModel )
                CancelTransformByHandles(cancelHighlighted);
        }

        /// <summary>
        /// With no target it does nothing. Otherwise it cancels when forced, or when the target is
        /// no longer highlighted or no longer visible.
        /// </summary>
        public void CancelTransformByHandles(bool cancelHighlighted = false)
        {
            IShapeModel target = CommonTransformByHandles2DModel.Target;

            if( target != null )
            {
                // Disable Feature Transform Operator, if cancelHighlight or the previousSelectedShapeModel is no longer 
                // highlighted and is not visible any more.
                if( cancelHighlighted || !target.IsHighlighted || !target.Visible )
                {
                    // Order: the operator is deactivated first, then the shared target is cleared,
                    // then the operator's model. After this, EnableTransformByHandles(shape)
                    // activates again because Target is null.
                    _operatorManager.DeactivateAll(typeof(TransformByHandles2DOperator));
                    CommonTransformByHandles2DModel.Target        = null;
                    _operatorManager.TransformByHandles2DOperator.TransformByHandles2DModel = null;
                }
            }
        }

        public void TransformByHandlesOnViewSizeChanged()
        {
            // Does nothing when there is no active transform model.
            CommonTransformByHandles2DModel.ActiveTransformByHandles2DModel?.OnViewSizeChanged();
        }

        /// <summary>
        /// Enables a picking operation to begin. When the user attempts to pick, the DrawingItemModels available for picking given 
        /// in the parameter drawingItemModels. The DrawingItemModels collection could represent the CADDrawingModels,
        /// the DXFDrawingModels,
        /// the SketchDrawingModels in combination or singly.
        /// </summary>
        public void PickDrawing(IPickOperator2DEventHandler pickOperatorEventHandler, List<DrawingItemModel>  drawingItemModels)
        {
            // The handler, pickable items and mode are all set before activation. The mode is
            // always Drawing here, whatever mix of drawing models the caller passes.
            this._operatorManager.PickDrawingOperator.OperatorEventHandler = pickOperatorEventHandler;
            this._operatorManager.PickDrawingOperator.DrawingItemModels = drawingItemModels;
            this._operatorManager.PickDrawingOperator.SelectionMode = SelectionModeOptionModel.SelectionMode.Drawing;
            this._operatorManager.ActivateOperator(typeof(PickDrawingOperator), Priority.Default);
        }

        #endregion IInteractive2DViewModel

        #endregion Public Methods

        /// <summary>
        ///     Initializes a new instance of the <see cref="Interactive2DView" /> class.
        /// </summary>
        /// <param name="events">The events.</param>
        public Interactive2DView(IEventAggregator events, Interactive2DCanvas interactive2DCanvas, Graphics2DView graphics2DView) : base(graphics2DView)
        {
            // Assigned first, because the Graphics2DView property on the next line reads this
            // field.
            _graphics2DView = graphics2DView;
            Graphics2DView.Interactive2DView = this;

            _events = events;

            // The manager receives this view, so _events and _graphics2DView must already be
            // assigned at this point.
            _operatorManager = new Interactive2DOperatorManager(_events, interactive2DCanvas, this);

            // Standing operators that stay active across commands: highlight, window select,
            // wheel, pan and markup click at Default priority, then markup hover, markup move and
            // zoom fit at High.
            _operatorManager.ActivateOperator(typeof(ExtendedHighlight2DOperator), Priority.Default);
            _operatorManager.ActivateOperator(typeof (WindowSelect2DOperator), Priority.Default);
            _operatorManager.ActivateOperator(typeof(ExtendedMouseWheelOperator), Priority.Default);
            _operatorManager.ActivateOperator(typeof(ExtendedPanOperator), Priority.Default);
            _operatorManager.ActivateOperator(typeof (ClickMarkupOperator), Priority.Default);
            _operatorManager.ActivateOperator(typeof (HoverMarkupOperator), Priority.High);
            _operatorManager.ActivateOperator(typeof(MoveMarkupOperator), Priority.High);
            _operatorManager.ActivateOperator(typeof(ZoomFitOperator), Priority.High);

            // Runs after the standing operators are active.
            _operatorManager.ZoomSelection();

            // The last step of construction. Members that read CommonTransformByHandles2DModel,
            // including Dispose and CancelMeasurements, rely on this assignment.
            _commonTransformByHandles2DModel = new CommonTransformByHandles2DModel(interactive2DCanvas);
        }
    }
}
