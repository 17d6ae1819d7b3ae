/*
 * Drives the interactive 3D view's input modes by beginning and cancelling operator types through
 * the shared operator manager. Two fields hold the mode state. _previousDynamicMode holds the
 * current mode and backs IsMagnifyingGlassActive and the mode queries. _panModeArrowKey holds the
 * base mode that zoom, pan, move-section and magnifier exits return to. Most measurement, markup,
 * focus and pick entry points write their inputs onto a parameters object held by the manager,
 * then begin the matching operator type. The mode entries begin their operator, then call
 * CancelMagnifyingGlass, and only then assign the new mode, because that cancel is gated on the
 * old mode.
 */
using Operator = SpinFire.UI.Graphics.Canvases.Interactive3DCanvas;
using View = SpinFire.UI.Graphics.Views.Interactive3DView;
using SpinFire.UI.Graphics.Managers;
using System;
using System.Windows.Input;
using System.Collections.Generic;
using SpinFire.Graphics.Interfaces;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Operators.Camera;
using SpinFire.UI.Graphics.Operators.Focus;
using SpinFire.UI.Graphics.Operators.Markups;
using SpinFire.UI.Graphics.Operators.Markups.Angular;
using SpinFire.UI.Graphics.Operators.Markups.Circular;
using SpinFire.UI.Graphics.Operators.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Notes;
using SpinFire.UI.Graphics.Operators.Picking;
using SpinFire.UI.Graphics.Operators.Picking.Parameters;
using SpinFire.UI.Graphics.Operators.Printing;
using SpinFire.UI.Graphics.Operators.Sectioning;
using SpinFire.UI.Graphics.Operators.Selection;
using SpinFire.UI.Graphics.Operators.Transformations;
using SpinFire.Graphics.Models.Assembly;
using SpinFire.Graphics.Models.Options;
using SpinFire.IO.Data.Markups.Sectioning;
using SpinFire.LinearAlgebra.Primitives;
using HOP = HPS.Operator;
using SpinFire.UI.Graphics.Operators.Alignment;

namespace SpinFire.UI.Graphics.Views
{
    public partial class Interactive3DView
    {
        public void ZoomMode()
        {
            // Begins the zoom operator before the magnifier cancel, and sets the mode last.
            // CancelMagnifyingGlass checks IsMagnifyingGlassActive, which reads
            // _previousDynamicMode, so assigning Zoom first would make that check false and skip
            // the cancel.
            _operatorManager.BeginOperator(typeof(ExtendedZoomOperator));
            CancelMagnifyingGlass();
            _previousDynamicMode = DynamicMode.Zoom;
        }

        public void PanOrbitZoomMode()
        {
            _operatorManager.BeginOperator(typeof(ExtendedPanOrbitZoomOperator));
            CancelMagnifyingGlass();
            // Entering orbit mode also makes Rotate the base mode. CancelZoomMode, CancelPanMode
            // and CancelMoveSectionMode then return the mode to Rotate.
            _panModeArrowKey = DynamicMode.Rotate;
            _previousDynamicMode = _panModeArrowKey;
        }

        public void CancelMagnifyingGlass()
        {
            // The guard reads the mode field, not the operator's active state, so it only cancels
            // when the last mode change was into MagnifyingGlass. It does not reset
            // _previousDynamicMode; callers set the next mode themselves.
            if (!IsMagnifyingGlassActive)
                return;

            _operatorManager.CancelOperator(typeof(MagnifyingGlassOperator));
            // RefreshUpdate runs on the 3D view only when a cancel actually took place.
            _graphics3DView.RefreshUpdate();
        }

        public void CancelZoomMode()
        {
            _operatorManager.CancelOperator(typeof(ExtendedZoomOperator));
            // Returns to the base mode rather than to whatever came before zoom: Rotate after
            // PanOrbitZoomMode, or Pan after SetOperator in a view that is not 3D.
            _previousDynamicMode = _panModeArrowKey;
        }

        public void CancelPanMode()
        {
            // Outside a 3D view nothing is cancelled. There SetOperator makes ExtendedPanOperator
            // the base operator, so this keeps it running.
            if (!_graphics3DView.Is3DView)
                return;

            _operatorManager.CancelOperator(typeof(ExtendedPanOperator));
            _previousDynamicMode = _panModeArrowKey;
        }

        public void MoveSectionMode()
        {
            // Sets the shared move-section flag and removes the orbit operator. The flag is
            // cleared again by CancelMoveSectionMode and by the enabling branch of
            // ToggleMagnifyingGlass.
            _operatorManager._stateManager.MoveSectionModeEnabled = true;
            CancelMagnifyingGlass();
            _operatorManager.CancelOperator(typeof(ExtendedPanOrbitZoomOperator));
            _previousDynamicMode = DynamicMode.MoveSection;
        }

        /// <summary>
        /// Pass-throughs to the operator manager. The markup operator type is closed over the
        /// canvas and this view through the Operator and View aliases.
        /// </summary>
        public MarkupOperator<Operator, View> GetMarkupOperator(Type markupOperatorType) => _operatorManager.GetMarkupOperator(markupOperatorType);

        public bool IsOperatorActive(Type operatorType) => _operatorManager.IsOperatorActive(operatorType);

        /// <summary>
        /// Routed through the manager's event manager. OnArrowKey and Dispose call it before
        /// acting.
        /// </summary>
        public void CancelSpin() => _operatorManager._eventManager.CancelSpin();

        public void CancelMoveSectionMode()
        {
            _operatorManager._stateManager.MoveSectionModeEnabled = false;
            // Restarts the orbit operator whether or not the view is 3D. SetOperator calls this
            // first and then begins the pan operator itself when the view is not 3D.
            _operatorManager.BeginOperator(typeof(ExtendedPanOrbitZoomOperator));
            _previousDynamicMode = _panModeArrowKey;
        }

        public void EnableDraggingSectionPlane()
        {
            // SetOperator calls this whenever the section cut model is enabled.
            _operatorManager.BeginOperator(typeof(DragSectionOperator));
        }

        public void CancelDraggingSectionPlane()
        {
            _operatorManager.CancelOperator(typeof(DragSectionOperator));
        }

        public void PanMode()
        {
            _operatorManager.BeginOperator(typeof(ExtendedPanOperator));
            CancelMagnifyingGlass();
            _previousDynamicMode = DynamicMode.Pan;
        }

        public override void CancelFocus()
        {
            // Cancels all four focus operator types, so any focus entry point is ended. This
            // includes both annotation variants, which share FocusOnAnnotationOperator.
            _operatorManager.CancelOperator(typeof(FocusOnPartOperator));
            _operatorManager.CancelOperator(typeof(FocusOnPointOperator));
            _operatorManager.CancelOperator(typeof(FocusOnAnnotationOperator));
            _operatorManager.CancelOperator(typeof(FocusOnSurfaceNormalOperator));
        }

        public override void ToggleMagnifyingGlass()
        {
            // The branch is chosen from the operator's active state, while CancelMagnifyingGlass
            // inside it checks the mode field. The two agree when the magnifier was begun here,
            // since the enabling branch sets MagnifyingGlass mode.
            var disableMagnifyingGlass = _operatorManager.IsOperatorActive(typeof(MagnifyingGlassOperator));
            if (disableMagnifyingGlass)
            {
                // Disabling: after the cancel, the orbit operator is begun and the mode reset to
                // base. The switch below repeats the reset and begins the operator for that base
                // mode.
                CancelMagnifyingGlass();
                _operatorManager.BeginOperator(typeof(ExtendedPanOrbitZoomOperator));
                _previousDynamicMode = _panModeArrowKey;
            }
            else
                _operatorManager.BeginOperator(typeof(MagnifyingGlassOperator), HOP.Priority.High);
            switch (disableMagnifyingGlass)
            {
                case true:
                    _previousDynamicMode = _panModeArrowKey;
                    // Example: if SetOperator made Pan the base mode in a view that is not 3D, the
                    // orbit operator begun above is followed by ExtendedPanOperator. With Rotate
                    // as the base, the orbit operator is begun a second time.
                    switch (_previousDynamicMode)
                    {
                        case DynamicMode.Zoom:
                            _operatorManager.BeginOperator(typeof(ExtendedZoomOperator));
                            break;
                        case DynamicMode.Pan:
                            _operatorManager.BeginOperator(typeof(ExtendedPanOperator));
                            break;
                        case DynamicMode.Rotate:
                            _operatorManager.BeginOperator(typeof(ExtendedPanOrbitZoomOperator));
                            break;
                    }
                    break;
                case false:
                    // Enabling: the magnifier is already begun at High priority above. The three
                    // navigation operators are cancelled and move-section mode is cleared, so none
                    // of them stays active alongside it.
                    _operatorManager.CancelOperator(typeof(ExtendedZoomOperator));
                    _operatorManager.CancelOperator(typeof(ExtendedPanOperator));
                    _operatorManager.CancelOperator(typeof(ExtendedPanOrbitZoomOperator));
                    _operatorManager._stateManager.MoveSectionModeEnabled = false;
                    // This mode is what makes IsMagnifyingGlassActive and
                    // GetMagnifyingGlassFactorValues report the magnifier as on.
                    _previousDynamicMode = DynamicMode.MagnifyingGlass;
                    break;
            }
        }

        public void UpdateMagnifyingGlassBackgroundColor()
        {
            // MagnifyingGlassOperator uses an as cast, so a missing or differently typed operator
            // gives null and the call is skipped.
            MagnifyingGlassOperator?.UpdateBackgroundColor();
        }

        /// <summary>
        /// Tracks the mode field rather than the operator, so it stays true until some path sets a
        /// different mode.
        /// </summary>
        public override bool IsMagnifyingGlassActive => _previousDynamicMode == DynamicMode.MagnifyingGlass;

        /// <summary>
        /// True only when the manager's end-on-selection operator is one of these five types; a
        /// null value gives false.
        /// </summary>
        public override bool IsSelectedSequenceOperatorActive => _operatorManager._operatorToEndOnSelection != null && 
                                                                 (_operatorManager._operatorToEndOnSelection == typeof(TubeLengthOperator) ||
                                                                 _operatorManager._operatorToEndOnSelection == typeof(BoundaryAreaByEdgesOperator<Operator, View>) ||
                                                                 _operatorManager._operatorToEndOnSelection == typeof(BoundaryCenterByEdgesOperator<Operator, View>) ||
                                                                 _operatorManager._operatorToEndOnSelection == typeof(SumOfConnectedEdgesOperator<Operator, View>) ||
                                                                 _operatorManager._operatorToEndOnSelection == typeof(PickScreenPointsOperator));

        public override void CancelMeasurements()
        {
            _operatorManager.EndAllMeasurementOperators();
        }

        public override void CancelZoomPrintRegion()
        {
            _operatorManager.CancelOperator(typeof(PrintRegionOperator));
        }

        public void ZoomPrintRegion()
        {
            // Print region and focus operators are begun at Default priority. The mode operators
            // above and the pick operators below use the BeginOperator overload without a
            // priority.
            _operatorManager.BeginOperator(typeof(PrintRegionOperator), HOP.Priority.Default);
        }

        public void ZoomWindow()
        {
            // The zoom box is begun and cancelled as a pair, and neither call changes the mode
            // fields.
            _operatorManager.BeginOperator(typeof(ExtendedZoomBoxOperator));
        }

        public void CancelZoomWindow()
        {
            _operatorManager.CancelOperator(typeof(ExtendedZoomBoxOperator));
        }

        public void FocusOnPart() => _operatorManager.BeginOperator(typeof(FocusOnPartOperator), HOP.Priority.Default);
        public void FocusOnPoint() => _operatorManager.BeginOperator(typeof(FocusOnPointOperator), HOP.Priority.Default);

        public void FocusOnPMIAnnotation()
        {
            // Both annotation focus entries start the same operator type. They differ only in the
            // FocusType written to the shared parameters object just before.
            _operatorManager._focusOnAnnotationOperatorParameters.FocusType = FocusType.Annotation;
            _operatorManager.BeginOperator(typeof(FocusOnAnnotationOperator), HOP.Priority.Default);
        }

        public void FocusOnAnnotationPlane()
        {
            _operatorManager._focusOnAnnotationOperatorParameters.FocusType = FocusType.AnnotationPlane;
            _operatorManager.BeginOperator(typeof(FocusOnAnnotationOperator), HOP.Priority.Default);
        }

        public void FocusOnSurfaceNormal()
        {
            _operatorManager.BeginOperator(typeof(FocusOnSurfaceNormalOperator), HOP.Priority.Default);
        }

        /// <summary>
        /// Each markup and measurement entry point below begins its operator at Default priority
        /// and passes no inputs. Generic operator types are closed over the canvas and this view
        /// through the Operator and View aliases.
        /// </summary>
        public void Vertex3DNote() => _operatorManager.BeginOperator(typeof(Vertex3DNoteOperator<Operator, View>), HOP.Priority.Default);
        public void Edge3DNote() => _operatorManager.BeginOperator(typeof(Edge3DNoteOperator<Operator, View>), HOP.Priority.Default);

        public void Note3D() => _operatorManager.BeginOperator(typeof(Note3DOperator<Operator, View>), HOP.Priority.Default);
        public void Note2D() => _operatorManager.BeginOperator(typeof(Note2DOperator<Operator, View>), HOP.Priority.Default);

        public void Surface3DNote() => _operatorManager.BeginOperator(typeof(Surface3DNoteOperator), HOP.Priority.Default);

        public void VertexCoordinates() => _operatorManager.BeginOperator(typeof(VertexCoordinatesOperator<Operator, View>), HOP.Priority.Default);
        public void ArcCenterCoordinates() => _operatorManager.BeginOperator(typeof(ArcCenterCoordinatesOperator<Operator, View>), HOP.Priority.Default);

        public void SurfacePointCoordinates() => _operatorManager.BeginOperator(typeof(SurfacePointCoordinatesOperator), HOP.Priority.Default);
        public void TwoEdgeIntersectionPointCoordinates() => _operatorManager.BeginOperator(typeof(TwoEdgeIntersectionPointOperator<Operator, View>), HOP.Priority.Default);

        public void Thickness() => _operatorManager.BeginOperator(typeof(ThicknessOperator), HOP.Priority.Default);

        public void EdgeLength() => _operatorManager.BeginOperator(typeof(EdgeLengthOperator<Operator, View>), HOP.Priority.Default);

        public void VertexToVertex() => _operatorManager.BeginOperator(typeof(VertexToVertexOperator<Operator, View>), HOP.Priority.Default);
        public void VertexToEdge() => _operatorManager.BeginOperator(typeof(VertexToEdgeOperator<Operator, View>), HOP.Priority.Default);

        public void ArcCenterToEdge() => _operatorManager.BeginOperator(typeof(ArcCenterToEdgeOperator<Operator, View>), HOP.Priority.Default);
        public void ArcCenterToArcCenter() => _operatorManager.BeginOperator(typeof(ArcCenterToArcCenterOperator<Operator, View>), HOP.Priority.Default);
        public void ArcCenterToSurfacePoint() => _operatorManager.BeginOperator(typeof(ArcCenterToSurfacePointOperator), HOP.Priority.Default);

        public void SurfacePointToSurfacePoint() => _operatorManager.BeginOperator(typeof(SurfacePointToSurfacePointOperator), HOP.Priority.Default);
        public void SurfacePointToEdge() => _operatorManager.BeginOperator(typeof(SurfacePointToEdgeOperator), HOP.Priority.Default);
        public void DistanceBetweenTwoSurfaces() => _operatorManager.BeginOperator(typeof(DistanceBetweenTwoSurfacesOperator), HOP.Priority.Default);

        /// <summary>
        /// SumOfConnectedEdges, TubeLength, BoundaryCenterByEdges and BoundaryAreaByEdges start
        /// operator types that IsSelectedSequenceOperatorActive tests for.
        /// </summary>
        public void SumOfConnectedEdges() => _operatorManager.BeginOperator(typeof(SumOfConnectedEdgesOperator<Operator, View>), HOP.Priority.Default);

        public void TubeLength() => _operatorManager.BeginOperator(typeof(TubeLengthOperator), HOP.Priority.Default);

        public void MinimumDistanceBetweenEdges() => _operatorManager.BeginOperator(typeof(MinimumDistanceBetweenEdgesOperator<Operator, View>), HOP.Priority.Default);
        public void MinimumDistanceBetweenTwoSurfaces() => _operatorManager.BeginOperator(typeof(MinimumDistanceBetweenTwoSurfacesOperator), HOP.Priority.Default);
        public void MinimumDistanceArcCenterToSurface() => _operatorManager.BeginOperator(typeof(MinimumDistanceArcCenterToSurfaceOperator), HOP.Priority.Default);

        public void BoundaryCenterByEdges() => _operatorManager.BeginOperator(typeof(BoundaryCenterByEdgesOperator<Operator, View>), HOP.Priority.Default);
        public void BoundaryAreaByEdges() => _operatorManager.BeginOperator(typeof(BoundaryAreaByEdgesOperator<Operator, View>), HOP.Priority.Default);

        public void ArcDiameter() => _operatorManager.BeginOperator(typeof(ArcDiameterOperator<Operator, View>), HOP.Priority.Default);
        public void ArcRadius() => _operatorManager.BeginOperator(typeof(ArcRadiusOperator<Operator, View>), HOP.Priority.Default);
        public void CircleByThreeVertices() => _operatorManager.BeginOperator(typeof(CircleByThreeVerticesOperator<Operator, View>), HOP.Priority.Default);

        public void ThreeVerticesAngle() => _operatorManager.BeginOperator(typeof(ThreeVerticesAngleOperator<Operator, View>), HOP.Priority.Default);
        public void TwoEdgeAngle() => _operatorManager.BeginOperator(typeof(TwoEdgeAngleOperator<Operator, View>), HOP.Priority.Default);

        public void SurfacePointToVertexAngle() => _operatorManager.BeginOperator(typeof(SurfacePointToVertexAngleOperator), HOP.Priority.Default);
        public void SurfacePointToEdgeAngle() => _operatorManager.BeginOperator(typeof(SurfacePointToEdgeAngleOperator), HOP.Priority.Default);
        public void TwoSurfacesAngle() => _operatorManager.BeginOperator(typeof(TwoSurfacesAngleOperator), HOP.Priority.Default);
        public void SurfacePointToSurfacePointAngle() => _operatorManager.BeginOperator(typeof(SurfacePointToSurfacePointAngleOperator), HOP.Priority.Default);
        public void SurfacePointToCircleTangentAngle() => _operatorManager.BeginOperator(typeof(SurfacePointToCircleTangentAngleOperator), HOP.Priority.Default);

        public void TwoVerticesDraftAngle() => _operatorManager.BeginOperator(typeof(TwoVerticesDraftAngleOperator), HOP.Priority.Default);
        public void SurfaceDraftAngle() => _operatorManager.BeginOperator(typeof(SurfaceDraftAngleOperator), HOP.Priority.Default);

        public void SmartEdgeDimension() => _operatorManager.BeginOperator(typeof(SmartEdgeDimensionOperator<Operator, View>), HOP.Priority.Default);
        public void SmartSurfaceDimension() => _operatorManager.BeginOperator(typeof(SmartSurfaceDimensionOperator), HOP.Priority.Default);
        /// <summary>
        /// Markup creation is handed to the section-cut parameters object with the chosen
        /// measurement type; no operator is begun here.
        /// </summary>
        public void SectionCutDimensionMarkup(SectionCutMeasurementType measurementType)
            => _operatorManager._sectionCutDimensionOperatorParameters.CreateMarkup(measurementType);

        public void SectionCutDimension()
        {
            // Section-cut dimension and projection area both seed the projection-area parameters'
            // SelectionPoint from the section cut model's ProjectionAreaCenter before beginning
            // their operator.
            _operatorManager._projectionAreaOperatorParameters.SelectionPoint = _graphics3DView.Graphics3DModel.SectionCutModel.ProjectionAreaCenter;
            _operatorManager.BeginOperator(typeof(SectionCutDimensionOperator), HOP.Priority.Default);
        }

        public void ProjectionArea()
        {
            _operatorManager._projectionAreaOperatorParameters.SelectionPoint = _graphics3DView.Graphics3DModel.SectionCutModel.ProjectionAreaCenter;
            _operatorManager.BeginOperator(typeof(ProjectionAreaOperator), HOP.Priority.Default);
        }
        /// <summary>
        /// Like the section-cut markup, this only asks the parameters object to create the markup.
        /// </summary>
        public void CreateProjectionAreaMarkup() => _operatorManager._projectionAreaOperatorParameters.CreateMarkup();

        public void PickVertex(IPickOperatorEventHandler pickOperatorEventHandler, IPickVertexTarget target = null)
        {
            _operatorManager._pickVertexOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            // With no target, the handler is cast to IPickVertexTarget. The explicit cast throws
            // InvalidCastException if the handler lacks that interface, and a null handler gives a
            // null target.
            _operatorManager._pickVertexOperatorParameters.Target = target ?? (IPickVertexTarget)pickOperatorEventHandler;
            _operatorManager.BeginOperator(typeof(PickVertexOperator));
        }

        public void Pick2Vertices(IPickOperatorEventHandler pickOperatorEventHandler, IPick2VerticesTarget target = null)
        {
            _operatorManager._pick2VerticesOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            // Same fallback as PickVertex, here to IPick2VerticesTarget; Pick3Vertices and
            // PickScreenPoints repeat the pattern with their own target interfaces.
            _operatorManager._pick2VerticesOperatorParameters.Target = target ?? (IPick2VerticesTarget)pickOperatorEventHandler;
            _operatorManager.BeginOperator(typeof(Pick2VerticesOperator));
        }

        public void Pick3Vertices(IPickOperatorEventHandler pickOperatorEventHandler, IPick3VerticesTarget target = null)
        {
            _operatorManager._pick3VerticesOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pick3VerticesOperatorParameters.Target = target ?? (IPick3VerticesTarget)pickOperatorEventHandler;
            _operatorManager.BeginOperator(typeof(Pick3VerticesOperator));
        }

        public void PickEdge(IPickOperatorEventHandler pickOperatorEventHandler, IPickEdgeTarget target)
        {
            _operatorManager._pickEdgeOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            // Unlike the vertex and screen-point picks, the edge, normal, vertex-and-normal and
            // coordinate-system picks store the target as given, with no fallback to the handler.
            _operatorManager._pickEdgeOperatorParameters.Target = target;
            _operatorManager.BeginOperator(typeof(PickEdgeOperator));
        }

        public void PickScreenPoints(uint min, uint max, string resourceKey, IPickOperatorEventHandler pickOperatorEventHandler, IPickScreenPointsTarget target = null)
        {
            // All five inputs go onto the shared screen-points parameters before the operator is
            // begun. PickScreenPointsOperator is one of the types IsSelectedSequenceOperatorActive
            // recognises.
            _operatorManager._pickScreenPointsOperatorParameters.Min = min;
            _operatorManager._pickScreenPointsOperatorParameters.Max = max;
            _operatorManager._pickScreenPointsOperatorParameters.MeasurementDisplayNameResourceKey = resourceKey;
            _operatorManager._pickScreenPointsOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pickScreenPointsOperatorParameters.Target = target ?? (IPickScreenPointsTarget)pickOperatorEventHandler;
            _operatorManager.BeginOperator(typeof(PickScreenPointsOperator));
        }

        public void PickNormalOnSurface(IPickOperatorEventHandler pickOperatorEventHandler, IPickNormalOnSurfaceTarget target)
        {
            _operatorManager._pickNormalOnSurfaceOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pickNormalOnSurfaceOperatorParameters.Target = target;
            _operatorManager.BeginOperator(typeof(PickNormalOnSurfaceOperator));
        }

        public void PickVertexAndNormalOnSurface(IPickOperatorEventHandler pickOperatorEventHandler, IPickVertexAndNormalOnSurfaceTarget target)
        {
            _operatorManager._pickVertexAndNormalOnSurfaceOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pickVertexAndNormalOnSurfaceOperatorParameters.Target = target;
            _operatorManager.BeginOperator(typeof(PickVertexAndNormalOnSurfaceOperator));
        }

        public void PickSurface(IPickOperatorEventHandler pickOperatorEventHandler, List<AssemblyItemModel> assemblyItemModels, bool enableHighlightingOnSelect = true)
        {
            _operatorManager._pickSurfaceOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pickSurfaceOperatorParameters.EnableHighlightingOnSelect = enableHighlightingOnSelect;
            _operatorManager._pickSurfaceOperatorParameters.AssemblyItemModels = assemblyItemModels;
            // Setting the selection mode to Surface on the shared selection-mode parameters is
            // part of starting a surface pick; PickPart sets Part on the same object.
            _operatorManager._selectionModeOptionModelParameters.SelectionMode = SelectionModeOptionModel.SelectionMode.Surface;
            _operatorManager.BeginOperator(typeof(PickSurfaceOperator));
        }

        public void PickPart(IPickOperatorEventHandler pickOperatorEventHandler, List<AssemblyItemModel> assemblyItemModels)
        {
            // The part pick has no parameters object of its own, so the handler and items go onto
            // the selection-mode parameters.
            _operatorManager._selectionModeOptionModelParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._selectionModeOptionModelParameters.AssemblyItemModels = assemblyItemModels;
            _operatorManager._selectionModeOptionModelParameters.SelectionMode = SelectionModeOptionModel.SelectionMode.Part;
            _operatorManager.BeginOperator(typeof(PickPartOperator));
        }

        public void PickCoordinateSystemAxis(IPickOperatorEventHandler pickOperatorEventHandler, IPickCoordinateSystemAxisTarget target)
        {
            _operatorManager._pickCoordinateSystemAxisOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pickCoordinateSystemAxisOperatorParameters.Target = target;
            _operatorManager.BeginOperator(typeof(PickCoordinateSystemAxisOperator));
        }

        public void PickCoordinateSystem(IPickOperatorEventHandler pickOperatorEventHandler, IPickCoordinateSystemTarget target)
        {
            _operatorManager._pickCoordinateSystemOperatorParameters.OperatorEventHandler = pickOperatorEventHandler;
            _operatorManager._pickCoordinateSystemOperatorParameters.Target = target;
            _operatorManager.BeginOperator(typeof(PickCoordinateSystemOperator));
        }

        public void PickVertex(PickItemParameters<Point3D?> pickVertexParameters, string message)
        {
            // These overloads take a PickItemParameters of the result type plus a message and
            // start the with-result operator variants. They use parameter objects separate from
            // the handler-based picks.
            _operatorManager._pickVertexInSectionOperatorParameters.PickItemParameters = pickVertexParameters;
            _operatorManager._pickVertexInSectionOperatorParameters.Message = message;
            _operatorManager.BeginOperator(typeof(PickVertexWithResultOperator<Operator, View>));
        }

        public void PickEdge(PickItemParameters<Point3D[]> pickItemParameters, string message)
        {
            _operatorManager._pickEdgeOperatorRParameters.PickItemParameters = pickItemParameters;
            _operatorManager._pickEdgeOperatorRParameters.Message = message;
            _operatorManager.BeginOperator(typeof(PickEdgeWithResultOperator<Operator, View>));
        }

        public void PickSurface(PickItemParameters<SurfaceItemModel> pickItemParameters, string message)
        {
            _operatorManager._pickSurfaceOperatorRParameters.PickItemParameters = pickItemParameters;
            _operatorManager._pickSurfaceOperatorRParameters.Message = message;
            _operatorManager.BeginOperator(typeof(PickSurfaceWithResultOperator));
        }

        public void EnableAlignItems(List<AssemblyItemModel> items)
        {
            // Items are stored before the align operator is begun at Default priority.
            _operatorManager._alignItemsOperatorParameters.Items = items;
            _operatorManager.BeginOperator(typeof(AlignItemsOperator), HOP.Priority.Default);
        }

        public void EnableTransformByHandles()
        {
            // Transform handles are begun and cancelled as a pair, like the zoom box, without
            // changing the mode fields.
            _operatorManager.BeginOperator(typeof(TransformByHandles3DOperator));
        }

        public void CancelTransformByHandles()
        {
            _operatorManager.CancelOperator(typeof(TransformByHandles3DOperator));
        }

        /// <summary>
        /// Markup creation is handed to the physical-properties parameters, which
        /// BeginPhysicalPropertiesMarkup fills.
        /// </summary>
        public void CreatePhysicalPropertiesMarkup() => _operatorManager._physicalPropertiesOperatorParameters.CreateMarkup();

        public override void OnArrowKey(Key arrowKey)
        {
            // Arrow keys orbit only in a 3D view; otherwise the base class handles them.
            if (!_graphics3DView.Is3DView)
            {
                base.OnArrowKey(arrowKey);
                return;
            }

            // Cancel spinning if currently spinning
            CancelSpin();

            // Spin is cancelled before this switch, so even a non-arrow key stops a spin in a 3D
            // view. Each arrow orbits by 5 on one axis (Right 5,0; Left -5,0; Up 0,5; Down 0,-5)
            // and then adds one camera transaction per key press.
            switch (arrowKey)
            {
                case Key.Right:
                    _graphics3DView.OrbitBy(5f, 0f);
                    _graphics3DView.GraphicsModel.AddCameraTransaction();
                    break;
                case Key.Left:
                    _graphics3DView.OrbitBy(-5f, 0f);
                    _graphics3DView.GraphicsModel.AddCameraTransaction();
                    break;
                case Key.Up:
                    _graphics3DView.OrbitBy(0f, 5f);
                    _graphics3DView.GraphicsModel.AddCameraTransaction();
                    break;
                case Key.Down:
                    _graphics3DView.OrbitBy(0f, -5f);
                    _graphics3DView.GraphicsModel.AddCameraTransaction();
                    break;
                default:
                    break;
            }
        }

        public void RefreshMagnifyingGlass(double zoomFactor, double viewSizeFactor, bool forceActivation)
        {
            // Runs only when forced or when the magnifier operator is active; otherwise nothing
            // changes.
            if (forceActivation || _operatorManager.IsOperatorActive(typeof(MagnifyingGlassOperator)))
            {
                // The cancel comes first because ToggleMagnifyingGlass chooses its branch from
                // IsOperatorActive. The enabling branch is the one that begins the magnifier at
                // High priority and sets MagnifyingGlass mode.
                _operatorManager.CancelOperator(typeof(MagnifyingGlassOperator));
                ToggleMagnifyingGlass();
                // The camera is then set from the given zoom and view-size factors, on the
                // operator fetched through MagnifyingGlassOperator.
                MagnifyingGlassOperator.UpdateCamera(zoomFactor, viewSizeFactor);
            }
        }

        public void RefreshMagnifyingGlass()
        {
            // This overload takes no factors and only calls UpdateCamera(false) when the operator
            // is already active.
            if (_operatorManager.IsOperatorActive(typeof(MagnifyingGlassOperator)))
                MagnifyingGlassOperator.UpdateCamera(false);
        }

        public void SetOperator()
        {
            // Resets to the base operator unless magnifier mode is set, so an active magnifier
            // survives this call.
            if (_previousDynamicMode != DynamicMode.MagnifyingGlass)
            {
                // CancelMoveSectionMode begins the orbit operator and sets the mode first. The
                // branch below then picks the base: Rotate with the orbit operator in 3D, or Pan
                // with ExtendedPanOperator otherwise.
                CancelMoveSectionMode();
                if (_graphics3DView.Is3DView)
                {
                    _operatorManager.BeginOperator(typeof(ExtendedPanOrbitZoomOperator));
                    _panModeArrowKey = DynamicMode.Rotate;
                }
                else
                {
                    _operatorManager.BeginOperator(typeof(ExtendedPanOperator));
                    _panModeArrowKey = DynamicMode.Pan;
                }
                _previousDynamicMode = _panModeArrowKey;
            }
            // This check also runs in magnifier mode, so an enabled section cut gets the drag
            // operator begun either way.
            if (_graphics3DView.Graphics3DModel.SectionCutModel.IsEnabled)
            {
                EnableDraggingSectionPlane();
            }
        }

        public bool GetMagnifyingGlassFactorValues(out double zoomFactor, out double viewSizeFactor)
        {
            // Both outputs default to 1.0, so callers get neutral factors when false is returned.
            zoomFactor = viewSizeFactor = 1.0;
            // Gated on the mode field, like IsMagnifyingGlassActive, not on the operator's active
            // state.
            if (!IsMagnifyingGlassActive)
                return false;

            var magnifyingGlassOperator = MagnifyingGlassOperator;
            zoomFactor = magnifyingGlassOperator.ZoomFactor;
            viewSizeFactor = magnifyingGlassOperator.ViewSizeFactor;

            return true;
        }
    }
}
