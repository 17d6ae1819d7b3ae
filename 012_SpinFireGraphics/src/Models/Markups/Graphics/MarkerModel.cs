/*
 * Base class for vertex markers. The constructor makes a child segment under the target, has the
 * subclass build its marker geometry through CreateSharedMarker, and then hides everything in that
 * segment, so a marker starts hidden with IsVisible false. IsVisible switches only marker
 * visibility on that segment, and only when the value changes. Dispose deletes the segment, then
 * lets the subclass release its parts, and does nothing on a second call.
 */
namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public abstract class MarkerModel
    {
        private bool           _isVisible;
        private HPS.SegmentKey _markerSegmentKey;


        protected HPS.SegmentKey MarkerSegmentKey
        {
            get { return this._markerSegmentKey; }
            private set { this._markerSegmentKey = value; }
        }

        
        public bool IsVisible
        {
            get { return this._isVisible; }
            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.SetVisible(value);
                }
            }
        }
        
        
        private static void CreateVertexMarker(MarkerModel markerModel)
        {
            markerModel.CreateSharedMarker();
        }
        

        private void SetVisible(bool isVisible)
        {
            this.MarkerSegmentKey.GetVisibilityControl().SetMarkers(isVisible);
        }

        public void Dispose()
        {
            if (this.MarkerSegmentKey != null)
            {
                this.MarkerSegmentKey.Delete();
                this.MarkerSegmentKey = null;
                this.DeleteSharedMarker();
            }
        }


        protected virtual HPS.SegmentKey CreateSharedMarker()
        {
            return null;
        }


        protected virtual void DeleteSharedMarker()
        {
        }

        
        protected MarkerModel(HPS.SegmentKey targetSegmentKey)
        {
            this.MarkerSegmentKey = targetSegmentKey.Subsegment();

            // This virtual call runs the subclass override before the subclass constructor body,
            // so an override can rely only on MarkerSegmentKey.
            CreateVertexMarker(this);

            this.MarkerSegmentKey.GetVisibilityControl().SetEverything(false);
        }
    }
}
