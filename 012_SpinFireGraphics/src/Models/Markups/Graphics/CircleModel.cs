/*
 * Draws a markup circle in its own child segment of the item segment, with edges shown and faces
 * hidden, and adds a circle-with-circle marker at the circle's center. DrawCircle must run first,
 * because SetVisible, the depth methods and Dispose all use the segment, circle key and marker it
 * creates, and on a model that was never drawn they dereference null. Translate is overridden with
 * an empty body, so a move passed down by MarkupGraphicsModel.Translate leaves this item where it
 * is.
 */
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class CircleModel : MarkupGraphicItemModel
    {
        private HPS.SegmentKey _segment;
        private HPS.CircleKey  _circle;

        private CircleWithCircleMarkerModel _marker;
        
        
        public void DrawCircle(HPS.Point insertPoint, HPS.Point center, float radius, HPS.Vector normal)
        {
            // The center is made relative to insertPoint, so a parent translation by insertPoint,
            // as AddToView applies to the markup segment, puts it back in place; center (5,2,0)
            // with insertPoint (3,2,0) becomes (2,0,0).
            center = new HPS.Point(center.x - insertPoint.x, center.y - insertPoint.y, center.z - insertPoint.z);

            this._segment = MarkupItemSegment.Subsegment();

            this._segment.GetStyleControl().PushNamed(Managers.StyleManager.GetStyleName(Managers.StyleManager.Style.SelectedEdge));

            SetDepthRange();

            this._segment.GetVisibilityControl()
                         .SetFaces(false)
                         .SetEdges(true)
                         .SetMarkers(true);

            this._circle = this._segment.InsertCircle(center, radius, normal);

            this._segment.GetSelectabilityControl().SetEdges(HPS.Selectability.Value.On);
            _marker = new CircleWithCircleMarkerModel(this._segment,
                                                      5,
                                                      new HPS.RGBAColor(0,   0,   0),
                                                      3,
                                                      new HPS.RGBAColor(1,   1,   0));
            _marker.Draw(HPS.Selectability.Value.On);
            _marker.SetVisible(true);
            // The marker is built on the untranslated child segment, so its own segment is shifted
            // by the same relative center the circle was inserted at.
            _marker.CircleSegment.GetModellingMatrixControl().Translate(center.x, center.y, center.z);
        }


        protected override void SetVisible(bool isVisible)
        {
            _marker?.SetVisible(isVisible);
            // Faces are switched off again after SetEverything so that they stay hidden when the
            // circle is shown, matching the set-up in DrawCircle.
            _segment.GetVisibilityControl().SetEverything(isVisible).SetFaces(false);
            base.SetVisible(isVisible);
        }


        public override void SetDepthRange()
        {
            Utilities.DepthRangeUtilities.SetZDepth(this._segment, 0.0031f);
        }


        public override void UnsetDepthRange()
        {
            Utilities.MarkupUtilities.UnsetZDepth(this._segment);
        }


        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
        }


        public override void Dispose()
        {
            this._circle.Delete();
            this._segment.Delete();
            _marker.Dispose();
            base.Dispose();
        }


        public CircleModel(HPS.SegmentKey markupSegment)
            : base(markupSegment)
        {

        }
    }
}
