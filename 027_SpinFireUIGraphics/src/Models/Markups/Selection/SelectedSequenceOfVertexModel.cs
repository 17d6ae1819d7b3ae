/*
 * Collects a sequence of picked vertices, appending each accepted point to VisitedPoints. While
 * the cursor moves, it draws a preview polyline through those points to the point under the
 * cursor. The line lives in its own subsegment of the highlighting segment, created in the
 * constructor and deleted on Dispose. The first pick fixes a reference view-data scale; a later
 * pick with a different scale shows a message box and is rejected. Setup and restore push and pop
 * the vertex style, point visibility and selectability as a matched set.
 */
using HPS;
using SpinFire.Common.Properties;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public class SelectedSequenceOfVertexModel<TInteractiveCanvas, TInteractiveView> : SelectedSequenceOfItemModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        #region Private Members

        private bool m_IsDisposed;
        private bool m_VerticesVisibleAtSetup;

        private LineKey m_LineKey;
        private SegmentKey m_LineSegmentKey;
        private OperatorUtilities.SelectedGeometryViewData m_ViewData;
        private readonly List<Point> m_VisitedPoints;

        #endregion Private Members
        #region Public Properties

        public List<Point> VisitedPoints
        {
            get
            {
                return m_VisitedPoints;
            }
        }

        /// <summary>
        /// Returns a copy with the first point appended. Example: [A, B, C] becomes [A, B, C, A].
        /// It needs at least one visited point, because it indexes element 0.
        /// </summary>
        public List<Point> VisitedPointsClosed
        {
            get
            {
                List<Point> visitedPointsClosed = VisitedPoints.ToList();
                visitedPointsClosed.Add(VisitedPoints[0]);
                return visitedPointsClosed;
            }
        }

        public SelectedVertexModel<TInteractiveCanvas, TInteractiveView> SelectedVertexModel
        {
            get { return SelectedSingleItemModel as SelectedVertexModel<TInteractiveCanvas, TInteractiveView>; }
        }

        public override string InformationMessageResourceKey { get { return SelectedVertexModel.InformationMessageResourceKey; } }

        #endregion Public Properties
        #region Constructors

        public SelectedSequenceOfVertexModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
            // These are the same defaults that Reset restores. They are replaced by the first
            // accepted pick.
            m_ViewData = new OperatorUtilities.SelectedGeometryViewData { Scale = 1.0, ViewId = 1 };
            m_VisitedPoints = new List<Point>();
            CreateLineModel();
        }

        #endregion Constructors
        #region Private Methods

        /// <summary>
        /// The subsegment shows only lines, styled as a measurement line. The line starts with both
        /// ends at the origin, so nothing visible is drawn until Highlight sets real points.
        /// </summary>
        private void CreateLineModel()
        {
            m_LineSegmentKey = HighlightingSegmentKey.Subsegment();
            m_LineSegmentKey.GetVisibilityControl().SetEverything(false);
            m_LineSegmentKey.GetVisibilityControl().SetLines(true);
            m_LineSegmentKey.GetStyleControl().PushNamed(StyleManager.GetStyleName(StyleManager.Style.MeasurementLine));
            m_LineKey = m_LineSegmentKey.InsertLine(Point.Origin(), Point.Origin());
        }

        #endregion Private Methods
        #region Protected Methods
        
        protected override SelectedSingleItemModel<TInteractiveCanvas, TInteractiveView> CreateNextItem()
        {
            // Each vertex item gets a new subsegment of its own under the highlighting segment.
            return new SelectedVertexModel<TInteractiveCanvas, TInteractiveView>(InteractiveCanvas, HighlightingSegmentKey.Subsegment(), true);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_IsDisposed)
                return;

            if (disposing)
            {
                // The line is deleted before the segment that holds it, and then the segment key
                // itself is disposed.
                m_LineKey.Delete();
                m_LineSegmentKey.Delete();
                m_LineSegmentKey.Dispose();
            }

            m_IsDisposed = true;
            base.Dispose(disposing);
        }

        #endregion Protected Methods
        #region Public Methods

        public override void SetupGraphicsViewSettings(TInteractiveView interactiveView)
        {
            base.SetupGraphicsViewSettings(interactiveView);

            bool useLegacyPointSelection = Viewer3DSettings.Default.LegacyPointSelectionEnabled;
            m_VerticesVisibleAtSetup = Viewer3DSettings.Default.VerticesVisible;
            if (m_VerticesVisibleAtSetup)
            {
                // Vertices are shown only when the setting is on; RestoreGraphicsViewSettings
                // undoes this under the value read here.
                InteractiveCanvas.GraphicsModel.ModelSegmentKey.GetStyleControl().PushSegment(InteractiveCanvas.GraphicsModel.StyleManager.VerticesStyleSegmentKey);
                PushSelectablePointVisibility(interactiveView, useLegacyPointSelection);
            }

            // Lines are forced on, and markers, faces and edges are switched on on top of the
            // disabled base state, so a vertex can be picked from any of them.
            interactiveView.GraphicsView.PushSelectabilitySafe(GraphicsView.DisabledSelectability
                .SetLines(Selectability.Value.ForcedOn)
                .SetMarkers(Selectability.Value.On)
                .SetFaces(Selectability.Value.On)
                .SetEdges(Selectability.Value.On));
            interactiveView.GraphicsView.Update();
        }

        public override bool Select(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            if (base.Select(interactiveView, mouseStateData))
            {
                // The first accepted pick stores its view data, and later picks are checked
                // against it.
                if (VisitedPoints.Count == 0)
                {
                    OperatorUtilities.SelectedGeometryViewData firstViewData;
                    if (!OperatorUtilities.GetSelectionGeometryViewData(SelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out firstViewData))
                    {
                        return false;
                    }
                    m_ViewData = firstViewData;
                }
                else
                {
                    OperatorUtilities.SelectedGeometryViewData viewData;
                    if (!OperatorUtilities.GetSelectionGeometryViewData(SelectedVertexModel.SelectedKey, InteractiveCanvas.GraphicsModel.Type, out viewData))
                    {
                        return false;
                    }
                    // Only the scale is compared. When it differs, the point is not recorded and
                    // Select returns false even though the item pick itself succeeded.
                    if (!EqualityUtilities.AreEqual(m_ViewData.Scale, viewData.Scale))
                    {
                        string title = System.Windows.Application.Current.TryFindResource("MeasurementFailedMessageBoxTitle").ToString();
                        MessageBox.Show(System.Windows.Application.Current.TryFindResource("SelectedSequenceOfVertexFailed").ToString(), title,
                                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation, null, false);
                        return false;
                    }
                }

                // The point is recorded only after the view-data checks pass.
                VisitedPoints.Add(SelectedVertexModel.Point);
                return true;
            }

            return false;
        }

        public override void RestoreGraphicsViewSettings(TInteractiveView interactiveView)
        {
            if (m_VerticesVisibleAtSetup)
            {
                // The pops run in reverse order of setup: point visibility, then the vertex style
                // segment, then selectability, and finally the base settings.
                interactiveView.GraphicsView.PopVisibility();
                InteractiveCanvas.GraphicsModel.ModelSegmentKey.GetStyleControl().Flush(InteractiveCanvas.GraphicsModel.StyleManager.VerticesStyleSegmentKey);
            }

            interactiveView.GraphicsView.PopSelectabilitySafe();
            interactiveView.GraphicsView.Update();

            base.RestoreGraphicsViewSettings(interactiveView);
        }

        public override bool Highlight(TInteractiveView interactiveView, MouseStateData mouseStateData)
        {
            // The base result is ignored; the return value reflects only this method's own point
            // lookup under the cursor.
            base.Highlight(interactiveView, mouseStateData);

            Point point;
            OperatorUtilities.PointSelectionData pointSelectionData;
            Key selectedKey;

            bool success = OperatorUtilities.SelectPoint(interactiveView.GraphicsView, InteractiveCanvas.GraphicsModel, mouseStateData.WindowPoint, out point, out pointSelectionData, out selectedKey);

            if (success)
            {
                // This works on a copy plus the candidate point, so VisitedPoints stays unchanged.
                // Example: with visited [A] and the cursor at P, the line becomes A→P; with no
                // visited points the list holds one point and the line is left as it was.
                List<Point> visitedPoints = new List<Point>(VisitedPoints) { point };

                if (visitedPoints.Count >= 2)
                {
                    LineKit lineKit = new LineKit();
                    lineKit.SetPoints(visitedPoints.ToArray());
                    m_LineKey.Set(lineKit);
                }
            }
            return success;
        }

        public override void Reset()
        {
            // Restores the default view data, empties the points and collapses the line to the
            // origin before base.Reset creates a new first vertex item.
            m_ViewData.Scale = 1.0;
            m_ViewData.ViewId = 1;
            VisitedPoints?.Clear();
            m_LineKey.SetPoints(new[] { Point.Origin(), Point.Origin() });
            base.Reset();
        }

        #endregion Public Methods
    }
}
