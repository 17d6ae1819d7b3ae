/*
 * Builds a vertex marker from a red cross glyph at the local origin plus a circle-with-circle
 * marker on the same child segment, all under the segment that MarkerModel sets up. The base
 * constructor calls CreateSharedMarker, so these parts exist from construction until Dispose runs
 * DeleteSharedMarker, and the Set...Data methods and RemoveMarkerData must be called within that
 * window. Each setter calls the circle marker's matching method and tags the cross's segment with
 * a signature at user-data index zero, so the latest call replaces the previous tag on that
 * segment.
 */
using SpinFire.Controls.Utilities;


namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class HighlightedVertexMarkerModel : MarkerModel
    {
        private HPS.SegmentKey _markerSegment;
        private HPS.SegmentKey _subSegment;
        private HPS.MarkerKey  _marker;

        private CircleWithCircleMarkerModel _circleWithCircleMarker;


        protected override HPS.SegmentKey CreateSharedMarker()
        {
            // The null check makes creation run once, even if CreateSharedMarker is called again.
            if (this._markerSegment == null)
            {
                this._markerSegment = this.MarkerSegmentKey.Subsegment();
                
                // Set a low (close) Z-depth so as to place the marker beyond the markup mesh but before other graphics
                Utilities.DepthRangeUtilities.SetZDepth(this._markerSegment, 0.00001f);

                this._subSegment = this._markerSegment.Subsegment();
                // The glyph size is 14 multiplied by VisualUtilities.PixelsPerPoint, and the
                // product is applied in pixel units.
                this._subSegment.GetMarkerAttributeControl().SetSymbol(Utilities.GlyphUtilities.GetName(Utilities.GlyphUtilities.Glyph.Cross))
                                .SetSize(14 * VisualUtilities.PixelsPerPoint, HPS.Marker.SizeUnits.Pixels);
                this._subSegment.GetMaterialMappingControl().SetMarkerColor(new HPS.RGBAColor(1, 0, 0));
                this._marker = this._subSegment.InsertMarker(HPS.Point.Origin());

                this._circleWithCircleMarker = new CircleWithCircleMarkerModel(this._subSegment,
                                                          7,
                                                          new HPS.RGBAColor(0,   0,   0),
                                                          5,
                                                          new HPS.RGBAColor(1,   1,   1));
                this._circleWithCircleMarker.Draw(HPS.Selectability.Value.On);
            }
        
            return this._markerSegment;
        }
    
        protected override void DeleteSharedMarker()
        {
            if (this._markerSegment != null)
            {
                // The circle marker is disposed and the marker key deleted before their segments,
                // and the field is cleared so that a second call does nothing.
                _circleWithCircleMarker.Dispose();
                _marker.Delete();
                _subSegment.Delete();
                _markerSegment.Delete();
                _markerSegment = null;
            }
        }

        public void SetMarkerMidPointData()
        {
            _circleWithCircleMarker.SetMarkerMidPointData();
            _subSegment.SetUserData(System.IntPtr.Zero, Utilities.MarkupUtilities.MarkerPointSignature);
        }
    
        public void SetMarkerCenterPointData()
        {
            _circleWithCircleMarker.SetMarkerCenterPointData();
            _subSegment.SetUserData(System.IntPtr.Zero, Utilities.MarkupUtilities.MarkerCenterPointSignature);
        }

        public void SetMarkerDrawingPointData()
        {
            _circleWithCircleMarker.SetMarkerDrawingPointData();
            _subSegment.SetUserData(System.IntPtr.Zero, Utilities.MarkupUtilities.MarkerDrawingPointSignature);
        }


        public void RemoveMarkerData()
        {
            _circleWithCircleMarker.RemoveMarkerData();
            _subSegment.UnsetUserData(System.IntPtr.Zero);
        }


        public HighlightedVertexMarkerModel(HPS.SegmentKey targetSegmentKey)
            : base(targetSegmentKey)
        {

        }
    }
}
