/*
 * Builds a chain of picked edges one at a time. Each Select goes through the base to the current
 * SelectedEdgeModel, then records that edge's two end points in EdgeEndPoints. CreateNextItem
 * passes those end points to the next edge as NeighborEdgesPoints, along with the keys of the
 * edges already committed. In neighbor mode, one VisitedPoints list is shared with every edge
 * model; once the selection finishes without auto-complete, that list is rebuilt into one ordered
 * path of points. SetupGraphicsViewSettings and RestoreGraphicsViewSettings push and pop a
 * selectability state in which only lines can be picked.
 */
using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using SpinFire.LinearAlgebra.Utilities;
namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfEdgeModel<TInteractiveCanvas, TInteractiveView> :
        SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        #region Private Members

        /// <summary>
        /// When this is false, m_VisitedPoints stays null, so VisitedPoints returns null and Select
        /// skips all neighbor, closing and path logic; Reset uses a null-conditional call for that
        /// reason.
        /// </summary>
        private readonly bool m_IsSelectAsNeighborEdge;
        private readonly bool m_IsAutoComplete;
        private readonly bool m_IsCoplanar;
        private readonly bool m_IsAutoClose;
        /// <summary>
        /// Holds the first and last point of the most recently picked edge. It is null until a pick
        /// and after Reset, and CreateNextItem hands it to the next edge as NeighborEdgesPoints.
        /// </summary>
        private Point[] m_EdgeEndPoints;
        private readonly List<Point> m_VisitedPoints;

        #endregion Private Members

        #region Constructors

        public SelectedSequenceOfEdgeModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey, bool isSelectAsNeighborEdge = false, bool isAutoComplete = false, bool isCoplanar = false, bool isAutoClose = false,
            bool inAssemblies = true, bool inSubAssemblies = true, bool drawReversePath = false, bool drawPreviewLines = false)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
            
            m_IsCoplanar = isCoplanar;
            m_IsAutoComplete = isAutoComplete;
            m_IsAutoClose = isAutoClose;
            m_IsSelectAsNeighborEdge = isSelectAsNeighborEdge;
            // The same list instance is passed to every SelectedEdgeModel that CreateNextItem
            // builds, so points those models add end up here too.
            if (m_IsSelectAsNeighborEdge)
                m_VisitedPoints = new List<Point>();
            // The base constructor built the first item before these fields were set, so it is rebuilt here.
            Reset();
        }

        #endregion Constructors
        #region Public Properties

	    public Point[] EdgeEndPoints
	    {
	        get
	        {
	            return m_EdgeEndPoints;
	        }
            private set
            {
                m_EdgeEndPoints = value;
            }
	    }

        public List<Point> VisitedPoints
        {
            get
            {
                return m_VisitedPoints;
            }
        }

        public SelectedEdgeModel<TInteractiveCanvas, TInteractiveView> SelectedEdgeModel
        {
            get { return SelectedSingleItemModel as SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>; }
        }

        public List<SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>> SelectedEdgeModels
        {
            get
            {
                return SelectedSingleItemModels?.ConvertAll(x => (SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>)x);
            }
        }

        public override string InformationMessageResourceKey { get { return "PickEdge"; } }

        #endregion Public Properties
        #region Protected Methods

        protected override SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> CreateNextItem()
        {
            // The base SelectNextItem commits the current item before calling this, so the
            // exclusion list already holds the edge just picked. During the base constructor the
            // committed list exists but is empty, and the flag fields still hold their defaults;
            // that is why the constructor calls Reset again.
            return new SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey, m_IsSelectAsNeighborEdge, m_IsAutoComplete, m_IsCoplanar, VisitedPoints)
            {
                NeighborEdgesPoints = EdgeEndPoints,
                ExcludeFromSelectionKeyList = SelectedEdgeModels.Select(x => x.SelectedKey).ToArray()
            };
        }

        #endregion Protected Methods
        #region Public Methods

        /// <summary>
        /// Returns true while more edges are expected and false once SelectionFinished is set. The
        /// base still commits the current edge and creates a new one in either case.
        /// </summary>
        public override bool SelectNextItem()
        {
            base.SelectNextItem();
            return !SelectionFinished;
        }

        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // Everything below runs only after the current edge model accepted the pick. The
            // method returns true whenever that pick succeeded, whether or not the selection has
            // finished.
            if (base.Select(interactiveView, mouseStateData))
            {
                if (m_IsSelectAsNeighborEdge)
                {
                    // Selects all of the neighbor edges, and the first edge.

                    if (m_IsAutoComplete && SelectedEdgeModels.Count > 0 && VisitedPoints.Count > 0)
                    {
                        // Complete the selection automatically.
                        SelectionFinished = Math3DUtilities.AutoCompletePolygon(SelectedEdgeModel.SelectedKey, VisitedPoints, InteractiveCanvas.GraphicsModel, interactiveView.GraphicsView);
                    }

                    if (SelectedEdgeModel.LastSelectedEndPoints != null)
                    {
                        // This happens when picking a closed edge
                        EdgeEndPoints = new[] { SelectedEdgeModel.LastSelectedEndPoints[0], SelectedEdgeModel.LastSelectedEndPoints.Last() };
                    }
                    else
                    {
                        // For an edge that is not closed, the end points are the first and last
                        // points of the edge's full point list.
                        Point[] edgePoints;
                        SelectedEdgeModel.GetEdgePoints(out edgePoints);
                        EdgeEndPoints = new[] { edgePoints[0], edgePoints.Last() };
                    }

                    // A single edge whose first and last points coincide within the 1e-05
                    // tolerance ends the selection by itself.
                    if (m_IsAutoClose && !SelectionFinished)
                    {
                        // Complete the selection automatially if the edge is closed.
                        SelectionFinished = Math3DUtilities.Equal(EdgeEndPoints[0], EdgeEndPoints[1], 1e-05);
                    }

                    // The current edge is not yet in SelectedSingleItemModels, so it is added to a
                    // copy of that list before the whole chain is walked.
                    if (SelectionFinished && !m_IsAutoComplete)
                    {
                        List<SelectedEdgeModel<TInteractiveCanvas, TInteractiveView>> selectedEdgeModels = SelectedEdgeModels.ToList();
                        selectedEdgeModels.Add(SelectedEdgeModel);

                        Point[] firstEdgeEndPoints;
                        selectedEdgeModels[0].GetEdgePoints(out firstEdgeEndPoints);
                        // The path starts with the first edge's points in their stored order, and
                        // is then oriented so it ends where the second edge joins.
                        VisitedPoints.AddRange(firstEdgeEndPoints);

                        if (selectedEdgeModels.Count > 1)
                        {
                            Point[] secondEdgeEndPoints;
                            selectedEdgeModels[1].GetEdgePoints(out secondEdgeEndPoints);

                            // If the first edge's start is nearer the second edge than its end is,
                            // the list is reversed so the joint comes last. Example: the first
                            // edge runs A→B and the second touches A; the distance from A is 0, so
                            // the list becomes B…A.
                            if (Math.Min((firstEdgeEndPoints[0] - secondEdgeEndPoints[0]).LengthSquared(), (firstEdgeEndPoints[0] - secondEdgeEndPoints.Last()).LengthSquared())
                                < Math.Min((firstEdgeEndPoints.Last() - secondEdgeEndPoints[0]).LengthSquared(), (firstEdgeEndPoints.Last() - secondEdgeEndPoints.Last()).LengthSquared()))
                            {
                                VisitedPoints.Reverse();
                            }

                            // For each further edge, the tail point is popped and the edge's
                            // points are appended, reversed when its last point is nearer the
                            // tail, so each joint is stored once. Example: with path [B, A] and
                            // next edge [C, A], the tail A matches the last point, so the path
                            // becomes [B, A, C].
                            for (int i = 1; i < selectedEdgeModels.Count; i++)
                            {
                                Point currentEndPoint = VisitedPoints[VisitedPoints.Count - 1];
                                VisitedPoints.RemoveAt(VisitedPoints.Count - 1);

                                Point[] nextEdgeEndPoints;
                                selectedEdgeModels[i].GetEdgePoints(out nextEdgeEndPoints);

                                VisitedPoints.AddRange((currentEndPoint - nextEdgeEndPoints[0]).LengthSquared() > (currentEndPoint - nextEdgeEndPoints.Last()).LengthSquared()
                                                           ? Enumerable.Reverse(nextEdgeEndPoints)
                                                           : nextEdgeEndPoints);
                            }
                        }
                    }
                }

                return true;
            }

            return false;
        }

        public override void SetupGraphicsViewSettings(TInteractiveView interactiveView)
        {
            base.SetupGraphicsViewSettings(interactiveView);

            // The disabled-selectability state switches every other geometry type off, and lines
            // are forced on, so only edges can be picked while this model is active.
            interactiveView.GraphicsView.PushSelectabilitySafe(GraphicsView.DisabledSelectability
                .SetLines(Selectability.Value.ForcedOn));
            interactiveView.GraphicsView.Update();
        }

        public override void RestoreGraphicsViewSettings(TInteractiveView interactiveView)
        {
            // This is the reverse of setup: this class's selectability is popped before the base
            // restores its own settings.
            interactiveView.GraphicsView.PopSelectabilitySafe();
            interactiveView.GraphicsView.Update();

            base.RestoreGraphicsViewSettings(interactiveView);
        }

        public override void Reset()
        {
            // This must be cleared before base.Reset, which calls CreateNextItem; otherwise the
            // new first edge would receive the old end points as neighbors.
            EdgeEndPoints = null;
            VisitedPoints?.Clear();
            base.Reset();
        }

        #endregion Public Methods
    }
}
