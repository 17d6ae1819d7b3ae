/*
 * Draws a closed 2D outline as two pieces of geometry: a line whose last point repeats the first,
 * and a filled polygon in a separate face segment. When faces are selectable, the face segment is
 * a subsegment of the markup item in which only faces can be picked, and highlighting is applied
 * there. Otherwise it is a separate root segment that shows only while it is included under the
 * line segment; SetFillColor adds or removes that include depending on the fill's alpha. DrawLine
 * must run before ReplacePoint, because both keys come from it.
 */
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    /// <summary>
    /// This is a closed line (also e.g. can be used for Cloud callout) because start and end points should always overlap.
    /// </summary>
    public class ClosedPolyline2DGraphicsModel : Polyline2DGraphicsModel
    {
        #region Private Members

        /// <summary>
        /// Either a subsegment of the markup item or a separate root segment, chosen once in the
        /// constructor from areFacesSelectable.
        /// </summary>
        private HPS.SegmentKey _faceSegment;
        private HPS.PolygonKey _polygonKey;
        /// <summary>
        /// Non-null only while the face segment is included under the line segment, which happens
        /// only in the non-selectable case.
        /// </summary>
        private HPS.IncludeKey _faceIncludeKey;
        private bool _areFacesSelectable;
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces the line-only version so that faces in the face segment show and hide together
        /// with the outline.
        /// </summary>
        protected override void SetVisible(bool isVisible)
        {
            _lineSegment.GetVisibilityControl().SetLines(isVisible);
            _faceSegment.GetVisibilityControl().SetFaces(isVisible);
        }

        protected override void Highlight()
        {
            // Highlight and Unhighlight must act on the same segment, because Unhighlight pops
            // whatever style was pushed last.
            if (_areFacesSelectable == true)
                _faceSegment.GetStyleControl().PushSegment(_graphicsModel.StyleManager.HighlightSegmentKey);
            else
                base.Highlight();
        }

        protected override void Unhighlight()
        {
            if (_areFacesSelectable == true)
                _faceSegment.GetStyleControl().Pop();
            else
                base.Unhighlight();
        }

        #endregion

        #region Public Methods

        public override void DrawLine(HPS.Point[] points)
        {
            // One extra slot holds the closing point; for example, four corners become five line
            // points, the fifth equal to the first.
            HPS.Point[] closedPolylinePoints = new HPS.Point[points.Length + 1];
            System.Array.Copy(points, closedPolylinePoints, points.Length);
            closedPolylinePoints[points.Length] = points[0];
            base.DrawLine(closedPolylinePoints);

            // When the caller's first and last points coincide, the last point is nudged by
            // float.Epsilon in x and y before the polygon is built. This changes the caller's
            // array, not the line already inserted.
            if ((points[0] - points[points.Length - 1]).Length() < float.Epsilon)
            {//zero area
                points[points.Length - 1] += new HPS.Vector(float.Epsilon, float.Epsilon, 0.0f);
            }

            // The polygon gets the original points, without the closing copy.
            _polygonKey = _faceSegment.InsertPolygon(points);
        }

        public override void ReplacePoint(ulong index, HPS.Point point)
        {
            base.ReplacePoint(index, point);

            // Point 0 also sits at the end of the line as the closing point, so both copies move
            // together. Other indices match between line and polygon because the closing point is
            // appended last.
            if(index == 0)
                base.ReplacePoint(_lineKey.GetPointCount() - 1, point);

            _polygonKey.EditPointsByReplacement(index, new HPS.Point[] { point }); 
        }

        public void SetFillColor(System.Windows.Media.Color color)
        {
            // In the non-selectable case, a fully transparent fill removes the fill entirely
            // instead of drawing an invisible face. In the selectable case the faces stay, with
            // the given color and alpha.
            if (_areFacesSelectable == false && color.A == 0)
            {
                if (_faceIncludeKey != null)
                {
                    _faceIncludeKey.Delete();
                    _faceIncludeKey.Dispose();
                    _faceIncludeKey = null;
                }

                _faceSegment.GetMaterialMappingControl().UnsetFaceMaterial();
                return;
            }

            _faceSegment.GetMaterialMappingControl().SetFaceColor(ColorUtilities.RGBAColorFromColor(color));
            // The face segment is included only once; later calls only change the color.
            if (_areFacesSelectable == false && _faceIncludeKey == null)
                _faceIncludeKey = _lineSegment.IncludeSegment(_faceSegment);
        }

        public override void Dispose()
        {
            _faceSegment.Delete();
            _faceSegment.Dispose();
            _faceSegment = null;
            _faceIncludeKey = null;
            _polygonKey = null;

            base.Dispose();
        }

        #endregion

        public ClosedPolyline2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment, bool areFacesSelectable = false)
            : base(graphicsModel, markupSegment)
        {
            _areFacesSelectable = areFacesSelectable;
            // Selectable faces need their own subsegment of the markup item in which only faces
            // can be picked. Otherwise a root segment keeps the polygon out of the markup tree
            // until SetFillColor includes it.
            if (_areFacesSelectable == true)
            {
                _faceSegment = MarkupItemSegment.Subsegment();
                _faceSegment.GetSelectabilityControl().SetEverything(HPS.Selectability.Value.Off).SetFaces(HPS.Selectability.Value.On);
            }
            else
                _faceSegment = HPS.Database.CreateRootSegment();
        }
    }
}
