/*
 * Picks edges in a 2D or 3D view and shows the hovered edge as a line primitive in a private
 * subsegment. It can also chain picked edges into a polyline of visited points. SelectEdge works
 * in one of three modes: coplanar neighbor (which needs visited points, the coplanar flag and
 * neighbor points), neighbor edge, or plain edge. Highlight runs on hover: it copies the picked
 * edge's points into the line and tracks the edge's key. Select repeats the pick and succeeds only
 * when the clicked key equals the hovered one. It then records the selected key and path and
 * switches the line from the highlighted style to the selected style. Dispose deletes the line and
 * subsegment.
 */
using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System.Collections.Generic;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> : SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        #region Constants
        public const string PickEdgeResourceKey = "PickEdge";
        #endregion

        #region Fields

        private readonly bool _isAutoComplete;
        private bool _disposed;

        private Component _selectedComponent;
        /// <summary>
        /// Key of the edge currently shown by the hover line; Select requires the clicked key to
        /// equal it, and SetItem writes it directly.
        /// </summary>
        private Key _highlightedKey = null;
        /// <summary>
        /// Subsegment and line are created once in HighlightingSetup and reused for every hover by
        /// resetting the line's points.
        /// </summary>
        private SegmentKey _subsegmentKey;
        private LineKey _lineKey;

        /// <summary>
        /// Written by every pick as an out argument, and by SetSelectFromCoordinateInput.
        /// </summary>
        protected Point _selectionPoint;
        #endregion

        #region Protected

        private Key _selectedKey = null;
        private Key _highlightedKey2D = null;
        private KeyPath _selectedKeyPath = null;
        /// <summary>
        /// Set only by the constructor, so the pick mode cannot change during the model's life.
        /// </summary>
        private readonly bool _isSelectAsNeighborEdge = false;
        private bool _isCoplanar = false;
        /// <summary>
        /// In neighbor mode this is passed in as the previous end points; a local copy is passed by
        /// ref, so this array itself is not changed and the updated ends go to
        /// LastSelectedEndPoints.
        /// </summary>
        private Point[] _neighborEdgesPoints = null;
        private Point[] _lastSelectedEndPoints = null;
        /// <summary>
        /// Supplied by the constructor and extended by Select when auto-complete is on, which reads
        /// its Count, so it must be non-null in that case.
        /// </summary>
        private List<Point> _visitedPoints = null;
        /// <summary>
        /// Passed only to the two neighbor picks, not to the plain edge pick.
        /// </summary>
        private Key[] _excludeFromSelectionKeyList = null;
        #endregion

        #region Public

        public Key SelectedKey { get => _selectedKey; private set => _selectedKey = value; }
        public Key HighlightedKey2D { get => _highlightedKey2D; private set => _highlightedKey2D = value; }
        public KeyPath SelectedKeyPath { get => _selectedKeyPath; private set => _selectedKeyPath = value; }
        protected bool IsSelectAsNeighborEdge => _isSelectAsNeighborEdge;
        public bool IsCoplanar { get => _isCoplanar; protected set => _isCoplanar = value; }
        public Point[] NeighborEdgesPoints { get => _neighborEdgesPoints; set => _neighborEdgesPoints = value; }
        public Point[] LastSelectedEndPoints { get => _lastSelectedEndPoints; protected set => _lastSelectedEndPoints = value; }
        public List<Point> VisitedPoints { get => _visitedPoints; set => _visitedPoints = value; }
        public Key[] ExcludeFromSelectionKeyList { get => _excludeFromSelectionKeyList; set => _excludeFromSelectionKeyList = value; }
        public Component SelectedComponent => _selectedComponent;
        public Point SelectionPoint => _selectionPoint;

        #endregion

        #region IPickModel implementation

        /// <summary>
        /// Returns the resource key to be queried to display information message for related pick model
        /// </summary>
        public override string InformationMessageResourceKey => PickEdgeResourceKey;
        #endregion

        #region Protected methods

        /// <summary>
        /// Protected implementation of select edge
        /// </summary>
        /// <param name="interactiveCanvas">Interactive canvas</param>
        /// <param name="interactiveView">Interactive view</param>
        /// <param name="windowPoint">Window mouse point</param>
        /// <param name="selectionItem">selection item</param>
        /// <param name="component">Selected component</param>
        /// <param name="key">Line key</param>
        /// <param name="points">Points</param>
        /// <returns>Return true if a edge selected otherwise false</returns>
        protected virtual bool SelectEdge(TInteractiveCanvas interactiveCanvas, TInteractiveView interactiveView, Point windowPoint, out SelectionItem selectionItem, out Component component, out Key key, out Point[] points)
        {
            // Select
            if (_visitedPoints != null && _isCoplanar && _neighborEdgesPoints != null)
            {
                // The coplanar mode takes priority over the plain neighbor mode when all of its
                // inputs are present.
                if (OperatorUtilities.SelectCoplanarNeighborEdge(InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView, windowPoint, _visitedPoints,
                                                            _neighborEdgesPoints, out selectionItem, out component, out key, out _selectionPoint, out Point[] selectedEndPoints,
                                                            out points, _excludeFromSelectionKeyList))
                {
                    LastSelectedEndPoints = selectedEndPoints;
                    return true;
                }
                return false;
            }

            if (IsSelectAsNeighborEdge && _neighborEdgesPoints != null)
            {
                // A local copy is passed by ref so the pick can return new end points without
                // overwriting _neighborEdgesPoints.
                Point[] lastSelectedEndPoints = _neighborEdgesPoints;
                if (OperatorUtilities.SelectNeighborEdge(InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView, windowPoint,
                    out selectionItem, out component, out key, out _selectionPoint, ref lastSelectedEndPoints, out points, _excludeFromSelectionKeyList))
                {
                    LastSelectedEndPoints = lastSelectedEndPoints;
                    return true;
                }
                return false;
            }

            // The fallback plain pick sets no LastSelectedEndPoints, so that property keeps its
            // value from any earlier neighbor pick.
            return OperatorUtilities.SelectEdge(InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView, windowPoint,
                out selectionItem, out component, out key, out _selectionPoint, out points);
        }
        #endregion

        #region Subsegments manipulations

        /// <summary>
        /// Creates subsegments and line primitive (highlighting)
        /// </summary>
        private void HighlightingSetup()
        {
            _subsegmentKey = MarkersSegmentKey.Subsegment();
            // Everything in the subsegment starts hidden; Highlight(bool) later toggles only line
            // visibility.
            _subsegmentKey.GetVisibilityControl().SetEverything(false);
            _subsegmentKey.GetStyleControl().PushNamed(SpinFire.Graphics.Managers.StyleManager.GetStyleName(SpinFire.Graphics.Managers.StyleManager.Style.HighlightedEdge));
            // A zero-length placeholder line is inserted so later hovers only need SetPoints
            // instead of creating a new primitive.
            _lineKey = _subsegmentKey.InsertLine(Point.Origin(), Point.Origin());
        }

        /// <summary>
        /// Makes a highlighting line transparent to mouse for select operator.
        /// </summary>
        /// <param name="isPrepareToSelect"></param>
        private void HighlihgtingPrepareToSelect(bool isPrepareToSelect)
        {
            if (isPrepareToSelect)
            {
                // The current named style is flushed before the other is pushed, so the
                // highlighted and selected edge styles do not stack.
                _subsegmentKey.GetStyleControl().Flush(SpinFire.Graphics.Managers.StyleManager.GetStyleName(SpinFire.Graphics.Managers.StyleManager.Style.HighlightedEdge));
                _subsegmentKey.GetStyleControl().PushNamed(SpinFire.Graphics.Managers.StyleManager.GetStyleName(SpinFire.Graphics.Managers.StyleManager.Style.SelectedEdge));
            }
            else
            {
                _subsegmentKey.GetStyleControl().Flush(SpinFire.Graphics.Managers.StyleManager.GetStyleName(SpinFire.Graphics.Managers.StyleManager.Style.SelectedEdge));
                _subsegmentKey.GetStyleControl().PushNamed(SpinFire.Graphics.Managers.StyleManager.GetStyleName(SpinFire.Graphics.Managers.StyleManager.Style.HighlightedEdge));
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (_disposed == true)
                return;
            if (disposing)
            {
                // The line is deleted from the scene before the subsegment that holds it, and each
                // key wrapper is disposed after its delete.
                _lineKey.Delete();
                _lineKey.Dispose();
                _subsegmentKey.Delete();
                _subsegmentKey.Dispose();
                _visitedPoints?.Clear();
            }
            _disposed = true;
            base.Dispose(disposing);
        }
        #endregion

        #region SelectedItemModel<TInteractiveCanvas, TInteractiveView> overrides
        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // Releases the previous selection item before the pick overwrites _selectionItem.
            DisposeSelectionItem();
            if (SelectEdge(InteractiveCanvas, interactiveView, mouseStateData.WindowPoint,
                out _selectionItem, out _selectedComponent, out Key selectedKey, out Point[] linePoints)
                && (selectedKey == _highlightedKey))
            {
                // Handle auto-complete on this new selection item
                if (_isAutoComplete)
                {
                    // New edge points are joined to whichever end of the chain they touch, within
                    // 1e-05. For example, if visited is [A,B] and the edge is [B,C], C is
                    // appended; for [C,B], C is also appended. For [A,E,F], E and then F are
                    // inserted at the front, giving [F,E,A,B]. An edge that touches neither end
                    // adds nothing.
                    if (_visitedPoints.Count == 0)
                    {
                        // This is the first time we visit an edge
                        _visitedPoints.AddRange(linePoints);
                    }
                    else if (Math3DUtilities.Equal(linePoints[0], _visitedPoints[_visitedPoints.Count - 1], 1e-05))
                    {
                        for (int i = 1; i < linePoints.Length; ++i)
                            _visitedPoints.Add(linePoints[i]);
                    }
                    else if (Math3DUtilities.Equal(linePoints[linePoints.Length - 1], _visitedPoints[_visitedPoints.Count - 1], 1e-05))
                    {
                        for (int i = linePoints.Length - 2; i >= 0; --i)
                            _visitedPoints.Add(linePoints[i]);
                    }
                    else if (Math3DUtilities.Equal(linePoints[0], _visitedPoints[0], 1e-05))
                    {
                        for (int i = 1; i < linePoints.Length; ++i)
                            _visitedPoints.Insert(0, linePoints[i]);
                    }
                    else if (Math3DUtilities.Equal(linePoints[linePoints.Length - 1], _visitedPoints[0], 1e-05))
                    {
                        for (int i = linePoints.Length - 2; i >= 0; --i)
                            _visitedPoints.Insert(0, linePoints[i]);
                    }
                }
                // Succeeds only when the selection item can report both its key and its path;
                // otherwise control falls through to the unhighlight path.
                if (_selectionItem.ShowSelectedItem(out Key theSelectedKey) &&
                    _selectionItem.ShowPath(out KeyPath keyPath))
                {
                    _selectedKey = theSelectedKey;
                    _selectedKeyPath = keyPath;

                    // The selected style replaces the hover style on the shared line, so the
                    // confirmed edge keeps showing after the click.
                    HighlihgtingPrepareToSelect(true);

                    return true;
                }
            }

            // Unhighlight last item
            if (_highlightedKey != null)
            {
                Highlight(false);
                _selectedComponent = null;
                _highlightedKey = null;
            }

            HighlihgtingPrepareToSelect(false);

            return false;
        }

        public override void ResetGraphicItems()
        {
            _subsegmentKey.GetVisibilityControl().SetLines(false);
            HighlihgtingPrepareToSelect(false);
        }

        public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            DisposeSelectionItem();
            if (SelectEdge(InteractiveCanvas, interactiveView, mouseStateData.WindowPoint,
                            out _selectionItem, out Component component,
                            out Key key, out Point[] points))
            {
                // Select new highlighting
                bool newHighlighting = key != _highlightedKey;
                if (newHighlighting)
                {
                    // Unhighlight last item
                    Highlight(false);
                    _selectedComponent = component;
                    _highlightedKey = key;
                    _lineKey.SetPoints(points);
                    Highlight(true);
                    // HighlightedKey2D is kept only for a 2D graphics model; in 3D it is reset to
                    // null on each new highlight.
                    if (InteractiveCanvas.GraphicsModel is SpinFire.Graphics.Graphics2DModel)
                    {
                        HighlightedKey2D = key;
                    }
                    else HighlightedKey2D = null;
                }
                MarkupPreview?.ShowPreview(newHighlighting);
                return true;
            }

            // Unhighlight last item
            if (_highlightedKey != null)
            {
                Highlight(false);
                _selectedComponent = null;
                _highlightedKey = null;
                MarkupPreview?.HidePreview();
            }
            return false;
        }

        public override void SetItem(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            DisposeSelectionItem();
            // Always uses the plain edge pick regardless of mode, and writes the key into
            // _highlightedKey so a following Select at the same point can match it, without moving
            // the line.
            OperatorUtilities.SelectEdge(InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView, mouseStateData.WindowPoint, out _selectionItem,
                                            out _selectedComponent, out _highlightedKey, out _selectionPoint, out _);
        }

        protected override void Highlight(bool enable)
        {
            if (!enable)
            {
                // To suppress the render line artifacts when the line visibility is set to false 
                _lineKey.SetPoints(new []{Point.Origin(), Point.Origin()});
            }
            // Only line visibility is toggled, because HighlightingSetup hid everything else in
            // the subsegment.
            _subsegmentKey.GetVisibilityControl().SetLines(enable);
        }

        /// <summary>
        /// Gets edge points
        /// </summary>
        /// <param name="points">Points to get</param>
        public bool GetEdgePoints(out Point[] points)
        {
            // Works on whatever _selectionItem the latest Select, Highlight or SetItem left
            // behind.
            return OperatorUtilities.GetTrimmedEdgePoints(InteractiveCanvas.GraphicsModel, _selectionItem, out points);
        }
        
        /// <summary>
        /// Overriden
        /// </summary>
        /// <param name="interactiveView"></param>
        public override void SetupGraphicsViewSettings(TInteractiveView interactiveView)
        {
            base.SetupGraphicsViewSettings(interactiveView);
            // Lines are forced selectable so edges can be picked; RestoreGraphicsViewSettings pops
            // this push before the base restore.
            interactiveView.GraphicsView.PushSelectabilitySafe(SpinFire.Graphics.GraphicsView.DisabledSelectability.SetLines(Selectability.Value.ForcedOn));
            interactiveView.GraphicsView.Update();
        }

        /// <summary>
        /// Overriden
        /// </summary>
        /// <param name="interactiveView"></param>
        public override void RestoreGraphicsViewSettings(TInteractiveView interactiveView)
        {
            interactiveView.GraphicsView.PopSelectabilitySafe();
            interactiveView.GraphicsView.Update();
            base.RestoreGraphicsViewSettings(interactiveView);
        }
        #endregion

        /// <summary>
        /// Sets the selection point from a coordinate input
        /// </summary>
        /// <param name="inputPoint">Input point</param>
        public void SetSelectFromCoordinateInput(Point inputPoint)
        {
            // Replaces the picked point without any pick; SelectionPoint returns it until the next
            // pick overwrites _selectionPoint.
            _selectionPoint = inputPoint;
        }

        /// <summary>
        /// Selected Edge Model object constructor
        /// </summary>
        /// <param name="isAutoComplete">Indicates if using auto complete or not</param>
        /// <param name="interactiveCanvas">Interactive canvas reference</param>
        /// <param name="highlightingSegmentKey">Unique help segment key.</param>
        public SelectedEdgeModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey, bool isSelectAsNeighborEdge = false, bool isAutoComplete = false, bool isCoplanar = false, List<Point> visitedPoints = null,
            bool disableSurfaceHighlight = false, bool inAssemblies = true, bool inSubAssemblies = true) : base(interactiveCanvas, highlightingSegmentKey)
        {
            _isAutoComplete = isAutoComplete;
            _visitedPoints = visitedPoints;
            _isSelectAsNeighborEdge = isSelectAsNeighborEdge;
            IsCoplanar = isCoplanar;
            // Creating the subsegment and line here means Highlight, Select and Dispose can use
            // _lineKey and _subsegmentKey without null checks.
            HighlightingSetup();
        }
    }
}
