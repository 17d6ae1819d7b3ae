/*
 * Places one circle-within-circle marker, with a fixed outer diameter of MARKER_OUTER_DIAMETER, in
 * the markup segment and moves it to a given point. DrawMarker must run before SetVisible or
 * Dispose, because both forward to the inner marker before calling the base.
 */
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class MarkerGraphicModel : MarkupGraphicItemModel
    {
        private const float MARKER_OUTER_DIAMETER = 5f;

        private CircleWithCircleMarkerModel _innerMarker;

        public void DrawMarker(HPS.Point center, bool showPoint, HPS.RGBAColor markerColor)
        {
            // Each call builds a new marker in markerColor. showPoint only sets the marker's
            // visibility, and the translation moves just its circle segment.
            _innerMarker = new CircleWithCircleMarkerModel(MarkupItemSegment, MARKER_OUTER_DIAMETER, new HPS.RGBAColor(0, 0, 0), 3, markerColor);
            _innerMarker.Draw(HPS.Selectability.Value.On);
            _innerMarker.SetVisible(showPoint);
            _innerMarker.CircleSegment.GetModellingMatrixControl().Translate(center.x, center.y, center.z);
        }

        protected override void SetVisible(bool isVisible)
        {
            _innerMarker.SetVisible(isVisible);
            base.SetVisible(isVisible);
        }

        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
        }

        public override void Dispose()
        {
            _innerMarker.Dispose();
            base.Dispose();
        }

        public MarkerGraphicModel(HPS.SegmentKey markupSegment) : base(markupSegment)
        {
        }
    }
}
