/*
 * Builds the selected-vertex marker as a circle-with-circle marker in a child of MarkerModel's
 * segment. The base constructor creates it once through CreateSharedMarker, and the base Dispose
 * releases it through DeleteSharedMarker.
 */
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class SelectedVertexMarkerModel : MarkerModel
    {
        private HPS.SegmentKey _markerSegment;
        private CircleWithCircleMarkerModel _circleWithCircleMarker;

        protected override HPS.SegmentKey CreateSharedMarker()
        {
            if (this._markerSegment == null)
            {
                this._markerSegment = MarkerSegmentKey.Subsegment();
                // A fixed depth range of 0.07 to 0.08 is set on this segment, instead of the
                // z-depth helper that the other markers use.
                this._markerSegment.GetDrawingAttributeControl().SetDepthRange(0.07f, 0.08f);
                
                _circleWithCircleMarker = new CircleWithCircleMarkerModel(this._markerSegment,
                                                                          6,
                                                                          new HPS.RGBAColor(0,   0,   0),
                                                                          5,
                                                                          new HPS.RGBAColor(1,   1,   0));
                _circleWithCircleMarker.Draw(HPS.Selectability.Value.On);
            }
        
            return this._markerSegment;
        }
    
        
        protected override void DeleteSharedMarker()
        {
            // The null check and the reset stop a second call from disposing the circle marker
            // twice.
            if (this._markerSegment != null)
            {
                _circleWithCircleMarker.Dispose();
                _markerSegment.Delete();
                _markerSegment = null;
            }
        }

        public SelectedVertexMarkerModel(HPS.SegmentKey targetSegmentKey) : base(targetSegmentKey)
        {
            
        }
    }
}
