/*
 * Draws an arc markup in two forms plus a marker at its center, each in its own child segment
 * under the markup segment. DrawLine rebuilds the geometry. The slice segment gets the arc through
 * the three points, either as an arc or as line geometry. The line segment gets an elliptical arc
 * built around the computed circle center. The center segment gets a circle marker. ShowArc picks
 * which of the first two is visible, and SetVisible combines that choice with the model's overall
 * visibility. Depth settings and Dispose act on all three segments.
 */
using System.Windows.Media;
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class ArcModel : MarkupGraphicItemModel
    {
        //show or hide slices
        private bool _showArc;

        /// <summary>
        /// True shows the slice segment and hides the line segment; false does the reverse. The
        /// constructor starts it at true.
        /// </summary>
        public bool ShowArc
        {
            get { return _showArc; }
            set
            {
                _showArc = value;
                // The segments are null until the first DrawLine, which then reapplies the stored
                // value through this same setter.
                if (_arcLineSegment != null)
                    _arcLineSegment.GetVisibilityControl().SetEverything(!_showArc)
                        .SetFaces(false).SetEdges(true);
                if (_arcSliceSegment != null)
                    _arcSliceSegment.GetVisibilityControl().SetEverything(_showArc).SetFaces(false);
            }
        }

        private bool _showArcCenterPoint;

        public bool ShowArcCenterPoint
        {
            get { return _showArcCenterPoint; }
            set
            {
                // Equal values are ignored, and the marker shows only when the model itself is
                // also visible.
                if (value != _showArcCenterPoint)
                {
                    _showArcCenterPoint = value;
                    ArcCenterMarker?.SetVisible(_showArcCenterPoint && IsVisible);
                }
            }
        }

        protected override void SetVisible(bool isVisible)
        {
            // Example: with isVisible true and ShowArc false, the center marker shows if enabled,
            // and the line segment shows everything except faces. The slice segment is hidden.
            ArcCenterMarker?.SetVisible(isVisible && ShowArcCenterPoint);
            _arcLineSegment?.GetVisibilityControl().SetEverything(isVisible && !_showArc).SetFaces(false).SetEdges(true);
            _arcSliceSegment?.GetVisibilityControl().SetEverything(isVisible && _showArc).SetFaces(false);
            base.SetVisible(isVisible);
        }

        //line segments
        private SegmentKey _arcSliceSegment; // arc used to represent a slice
        private SegmentKey _arcLineSegment; // arc used to represent a line
        private SegmentKey _arcCenterPointSegment; // arc center

        // CircleWithCircleMarkerModel for the arc center point
        private CircleWithCircleMarkerModel ArcCenterMarker;

        private RGBAColor _currentLineColor;

        public void SetArcColor(Color color)
        {
            RGBAColor currentArcColor = color.RGBAColorFromColor();
            // Comparing converted colors skips a needless rewrite. Only the slice segment takes
            // this color; the line segment keeps its style color.
            if (_currentLineColor != currentArcColor)
            {
                _currentLineColor = currentArcColor;
                _arcSliceSegment.GetMaterialMappingControl().SetLineColor(_currentLineColor);
            }
        }

        /// <summary>
        /// Draw an Arc from 3 points
        /// </summary>
        public void DrawLine(Point firstPoint, Point secondPoint, Point thirdPoint, Point centerPoint,
            bool showCenterPoint, bool insertAsLine = false)
        {
            // Each of the three segments is created once and reused on later calls. All three push
            // the SelectedEdge named style.
            if (_arcSliceSegment == null)
            {
                _arcSliceSegment = MarkupItemSegment.Subsegment();
                _arcSliceSegment.GetStyleControl().PushNamed(StyleManager.Style.SelectedEdge.ToName());
            }

            if (_arcLineSegment == null)
            {
                _arcLineSegment = MarkupItemSegment.Subsegment();
                _arcLineSegment.GetStyleControl().PushNamed(StyleManager.Style.SelectedEdge.ToName());
                
            }

            if (_arcCenterPointSegment == null)
            {
                _arcCenterPointSegment = MarkupItemSegment.Subsegment();
                _arcCenterPointSegment.GetStyleControl().PushNamed(StyleManager.Style.SelectedEdge.ToName());
            }

            // Assigning the current value runs the setter, so newly created segments get the
            // current ShowArc visibility.
            ShowArc = _showArc;
            SetDepthRange();

            // Only geometry directly in these two segments is removed, so a redraw replaces the
            // old arc instead of adding to it.
            _arcSliceSegment.Flush(Search.Type.Geometry, Search.Space.SegmentOnly);
            _arcLineSegment.Flush(Search.Type.Geometry, Search.Space.SegmentOnly);

            // With insertAsLine, the arc is built in a temporary child segment and copied into the
            // slice segment as line geometry. The temporary segment is then deleted, so only the
            // line form remains.
            if (insertAsLine)
            {
                SegmentKey tmpSegment = _arcSliceSegment.Subsegment();
                CircularArcKey arcKey = tmpSegment.InsertCircularArc(firstPoint, secondPoint, thirdPoint);
                _arcSliceSegment.InsertLineFromGeometry(arcKey);
                tmpSegment.Delete();
            }
            else
                _arcSliceSegment.InsertCircularArc(firstPoint, secondPoint, thirdPoint);

            CircleParameters infoHolder = default(CircleParameters);
            Point3D startPoint = firstPoint.ToPoint3D(), pointB = secondPoint.ToPoint3D(),
                endPoint = thirdPoint.ToPoint3D();
            Point arcCenter;
            Vector direction;
            // When the three points define a circle, the solver supplies its center and plane
            // normal. Otherwise the caller's centerPoint and the X axis are used.
            if (MathUtilities.CreateCircleByThreePoints(startPoint, pointB, endPoint, out infoHolder))
            {
                Point3D centerArc = infoHolder.Center;
                arcCenter = centerArc.ToHpsPoint();
                Vector3D normalArc = infoHolder.Normal;
                direction = normalArc.ToHpsVector();
            }
            else
            {
                arcCenter = centerPoint;
                direction = Vector.XAxis();
            }

            // The major axis ends at firstPoint. The minor axis is the normal crossed with the
            // radius vector, so it lies in the arc plane at right angles to the radius. It has the
            // radius length when the normal has unit length. Start 0 and end 1 set the arc's
            // parameter range.
            EllipticalArcKit ellipticalArcKit = new EllipticalArcKit();
            ellipticalArcKit.SetCenter(arcCenter)
                .SetMajor(firstPoint)
                .SetMinor(arcCenter + direction.Cross(firstPoint - arcCenter))
                .SetStart(0).SetEnd(1);
            _arcLineSegment.InsertEllipticalArc(ellipticalArcKit);

            // A new marker model is made on every call, using the sizes 5 and 3 and the black and
            // yellow colors given here.
            ArcCenterMarker =
                new CircleWithCircleMarkerModel(_arcCenterPointSegment, 5, new RGBAColor(0f, 0f, 0f), 3,
                    new RGBAColor(1f, 1f, 0f));
            ArcCenterMarker.Draw(Selectability.Value.On);
            ArcCenterMarker.SetVisible(showCenterPoint);
            // The field is set directly rather than through the property, so the marker just drawn
            // is not toggled a second time.
            _showArcCenterPoint = showCenterPoint;
            // The marker is placed by translating its segment to the caller's centerPoint, not to
            // the computed circle center.
            ArcCenterMarker.CircleSegment.GetModellingMatrixControl()
                .Translate(centerPoint.x, centerPoint.y, centerPoint.z);
        }

        public override void SetDepthRange()
        {
            DepthRangeUtilities.SetZDepth(_arcLineSegment, 0.0031f);
            DepthRangeUtilities.SetZDepth(_arcSliceSegment, 0.0031f);
            DepthRangeUtilities.SetZDepth(_arcCenterPointSegment, 0.0031f);
        }

        public override void UnsetDepthRange()
        {
            MarkupUtilities.UnsetZDepth(_arcLineSegment);
            MarkupUtilities.UnsetZDepth(_arcSliceSegment);
            MarkupUtilities.UnsetZDepth(_arcCenterPointSegment);
        }

        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
        }

        /// <summary>
        /// Each segment is flushed and deleted only if DrawLine created it. The marker model is
        /// disposed after its host segment is deleted.
        /// </summary>
        public override void Dispose()
        {
            _arcSliceSegment?.Flush();
            _arcSliceSegment?.Delete();

            _arcLineSegment?.Flush();
            _arcLineSegment?.Delete();

            _arcCenterPointSegment?.Flush();
            _arcCenterPointSegment?.Delete();

            if (ArcCenterMarker != null)
                ArcCenterMarker.Dispose();

            base.Dispose();
        }

        public ArcModel(SegmentKey markupSegment) : base(markupSegment)
        {
            // Both flags start true, so an arc drawn with no further changes shows the slice form
            // and the center marker.
            _showArc = true;
            _showArcCenterPoint = true;
        }
    }
}
