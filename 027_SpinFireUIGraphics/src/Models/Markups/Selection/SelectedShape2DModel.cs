/*
 * Base for 2D markup shapes drawn by dragging between two points. A subclass supplies a
 * Shape2DGraphicsModel through AddShape2DGraphicsModel; it stays hidden until the two points
 * differ. After every successful Select or Highlight, the shape is scaled and moved to fill the
 * box spanned by the last selected world point and the current point. The graphics model must be
 * added before SetupCommonSettings, SetPreviewLineWidth, Reset or Dispose run, since each of them
 * dereferences it.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models.Markups.Graphics;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using System;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    public abstract class SelectedShape2DModel : SequenceOfScreenPointModel<Interactive2DCanvas, Interactive2DView>
    {
        #region Private Members

        private Shape2DGraphicsModel m_Shape2DGraphicsModel;

        private bool m_IsDisposed;

        #endregion Private Members
        #region Constructors

        protected SelectedShape2DModel(Interactive2DCanvas interactive2DCanvas, SegmentKey highlightingSegmentKey)
            : base(interactive2DCanvas, highlightingSegmentKey, true)
        {
        }

        #endregion Constructors
        #region Private Methods

        private void UpdateTransformation()
        {
            // Needs at least one selected point and a current world point; otherwise the shape is
            // left as it is.
            if (SelectedWorldPoints.Count > 0 && ScreenPointModel.WorldPoint.HasValue)
            {
                Point firstSelectedPoint = SelectedWorldPoints[SelectedWorldPoints.Count - 1];
                Point secondPoint = ScreenPointModel.WorldPoint.Value;

                // Points that coincide within the 1e-05 tolerance leave the shape as it was, which
                // keeps it hidden before the first real drag.
                if (!Math3DUtilities.Equal(firstSelectedPoint, secondPoint, 1e-05))
                {
                    m_Shape2DGraphicsModel.IsVisible = true;
                    // Example: last point (0,0) and current point (4,2) give a delta of (4,2) and
                    // a center of (2,1). The matrix scales by (4, 2, 1) and moves to (2, 1, 0).
                    // Absolute values make a drag to the left or downward produce the same box.
                    Vector delta = secondPoint - firstSelectedPoint;
                    Point center = firstSelectedPoint + delta / 2.0f;
                    m_Shape2DGraphicsModel.MarkupItemSegment.SetModellingMatrix(MatrixKit.GetDefault().Scale(Math.Abs(delta.x), Math.Abs(delta.y), 1.0f)
                                                                                                        .Translate(center.x, center.y, 0.0f));
                }
            }
        }

        #endregion Private Methods
        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (m_IsDisposed)
                return;

            if (disposing)
            {
                m_Shape2DGraphicsModel.Dispose();
                m_Shape2DGraphicsModel = null;
            }

            m_IsDisposed = true;
            base.Dispose(disposing);
        }

        protected void AddShape2DGraphicsModel(Shape2DGraphicsModel shape2DGraphicsModel)
        {
            m_Shape2DGraphicsModel = shape2DGraphicsModel;
            m_Shape2DGraphicsModel.Draw();
            // The shape is drawn once but stays hidden until UpdateTransformation finds two
            // distinct points.
            m_Shape2DGraphicsModel.IsVisible = false;

            DepthRangeUtilities.SetZDepth(m_Shape2DGraphicsModel.MarkupItemSegment, 2e-05f);
        }

        protected override void SetupCommonSettings()
        {
            base.SetupCommonSettings();

            m_Shape2DGraphicsModel.SetLinesColor(InteractiveCanvas.Graphics2DModel.MarkupLineColor);
            m_Shape2DGraphicsModel.SetFillColor(InteractiveCanvas.Graphics2DModel.ShapeBackgroundColor);
        }

        #endregion Protected Methods
        #region Public Methods

        public override bool Select(Interactive2DView interactive2DView, MouseStateData mouseStateData)
        {
            if (base.Select(interactive2DView, mouseStateData))
            {
                UpdateTransformation();
                return true;
            }
            return false;
        }

        public override bool Highlight(Interactive2DView interactive2DView, MouseStateData mouseStateData)
        {
            if (base.Highlight(interactive2DView, mouseStateData))
            {
                UpdateTransformation();
                return true;
            }
            return false;
        }

        public override void SetPreviewLineWidth(float lineWidth, Line.SizeUnits sizeUnits = Line.SizeUnits.Pixels)
        {
            m_Shape2DGraphicsModel.SetLineParameters(lineWidth, CapStyle.NoCap, CapStyle.NoCap, SpinFire.IO.Data.Markups.Shapes.LinePattern.SolidLine);
        }

        public override void Reset()
        {
            // The shape is hidden before the base reset so no stale box stays on screen.
            m_Shape2DGraphicsModel.IsVisible = false;
            base.Reset();
        }

        #endregion Public Methods
    }
}
