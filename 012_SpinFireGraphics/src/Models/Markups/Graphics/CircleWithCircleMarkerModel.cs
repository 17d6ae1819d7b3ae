/*
 * Builds a two-layer circle marker: a larger solid background circle with a smaller solid
 * foreground circle at the same origin, each in its own nested subsegment under a target segment.
 * Draw creates the whole chain and must run before any other method, since they all use the
 * segment keys it stores. The user-data methods tag both circle segments with one of three
 * signatures, so picking code can tell which role a marker plays. Visibility is switched on the
 * outer segment, so both circles follow it.
 */
using HPS;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics.Utilities;
using System;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class CircleWithCircleMarkerModel
    {
        #region Structs

        /// <summary>
        /// Bundles the four circle settings so one value can be built and reused for several
        /// markers, as the angle legs do for both of their ends.
        /// </summary>
        public struct Parameters
        {
            public float BackgroundCircleSize;
            public RGBAColor BackgroundCircleColor;
            public float ForegroundCircleSize;
            public RGBAColor ForegroundCircleColor;

            public Parameters(float backgroundCircleSize,
                RGBAColor backgroundCircleColor,
                float foregroundCircleSize,
                RGBAColor foregroundCircleColor)
            {
                BackgroundCircleSize = backgroundCircleSize;
                BackgroundCircleColor = backgroundCircleColor;
                ForegroundCircleSize = foregroundCircleSize;
                ForegroundCircleColor = foregroundCircleColor;
            }
        }

        #endregion

        #region Properties

        private readonly SegmentKey _targetSegmentKey;

        /// <summary>
        /// Sizes are given in points and are turned into pixels in Draw.
        /// </summary>
        private readonly float _backgroundCircleSize;

        private readonly RGBAColor _backgroundCircleColor;

        private readonly float _foregroundCircleSize;

        private readonly RGBAColor _foregroundCircleColor;

        private MarkerKey _backgroundCircleMarker;

        private MarkerKey _foregroundCircleMarker;

        /// <summary>
        /// Outer segment that holds selectability and visibility for both circles.
        /// </summary>
        public SegmentKey CircleSegment { get; private set; }

        public SegmentKey BackgroundCircleSegment { get; private set; }

        public SegmentKey ForegroundCircleSegment { get; private set; }

        #endregion

        #region Public Members

        /// <summary>
        /// Each call adds a new segment chain under the target and replaces the stored keys, so
        /// Dispose reaches only the latest chain.
        /// </summary>
        public void Draw(Selectability.Value markerSelectability = Selectability.Value.On)
        {
            CircleSegment = _targetSegmentKey.Subsegment();
            // Turning everything off first leaves markers as the only selectable geometry, at the
            // level the caller passes in.
            CircleSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off)
                .SetMarkers(markerSelectability);

            BackgroundCircleSegment = CircleSegment.Subsegment();
            // The size is multiplied by PixelsPerPoint; if that were 1.5, a size of 5 would become
            // 7.5 pixels.
            BackgroundCircleSegment.GetMarkerAttributeControl()
                .SetSymbol(GlyphUtilities.GetName(GlyphUtilities.Glyph.SolidCircle))
                .SetSize(_backgroundCircleSize * VisualUtilities.PixelsPerPoint,
                    Marker.SizeUnits.Pixels);
            BackgroundCircleSegment.GetMaterialMappingControl().SetMarkerColor(_backgroundCircleColor);
            _backgroundCircleMarker = BackgroundCircleSegment.InsertMarker(Point.Origin());

            // The foreground segment is a child of the background one, so it inherits the
            // background settings except the symbol, size and color it overrides here.
            ForegroundCircleSegment = BackgroundCircleSegment.Subsegment();
            ForegroundCircleSegment.GetMarkerAttributeControl()
                .SetSymbol(GlyphUtilities.GetName(GlyphUtilities.Glyph.SolidCircle))
                .SetSize(_foregroundCircleSize * VisualUtilities.PixelsPerPoint,
                    Marker.SizeUnits.Pixels);
            ForegroundCircleSegment.GetMaterialMappingControl().SetMarkerColor(_foregroundCircleColor);
            _foregroundCircleMarker = ForegroundCircleSegment.InsertMarker(Point.Origin());
        }

        /// <summary>
        /// Each tag method writes at index zero on both circle segments, so a later call replaces
        /// the earlier role; RemoveMarkerData clears it.
        /// </summary>
        public void SetMarkerMidPointData()
        {
            BackgroundCircleSegment.SetUserData(IntPtr.Zero, MarkupUtilities.MarkerPointSignature);
            ForegroundCircleSegment.SetUserData(IntPtr.Zero, MarkupUtilities.MarkerPointSignature);
        }

        public void SetMarkerCenterPointData()
        {
            BackgroundCircleSegment.SetUserData(IntPtr.Zero, MarkupUtilities.MarkerCenterPointSignature);
            ForegroundCircleSegment.SetUserData(IntPtr.Zero, MarkupUtilities.MarkerCenterPointSignature);
        }

        public void SetMarkerDrawingPointData()
        {
            BackgroundCircleSegment.SetUserData(IntPtr.Zero, MarkupUtilities.MarkerDrawingPointSignature);
            ForegroundCircleSegment.SetUserData(IntPtr.Zero, MarkupUtilities.MarkerDrawingPointSignature);
        }

        public void RemoveMarkerData()
        {
            BackgroundCircleSegment.UnsetUserData(IntPtr.Zero);
            ForegroundCircleSegment.UnsetUserData(IntPtr.Zero);
        }

        /// <summary>
        /// Only marker visibility changes, on the outer segment, and the nested circles inherit it.
        /// </summary>
        public void SetVisible(bool isVisible)
        {
            CircleSegment.GetVisibilityControl().SetMarkers(isVisible);
        }

        /// <summary>
        /// Markers are deleted before the segments that hold them, and inner segments before the
        /// outer one; Draw must have run, or these keys are null.
        /// </summary>
        public void Dispose()
        {
            _foregroundCircleMarker.Delete();
            ForegroundCircleSegment.Delete();
            _backgroundCircleMarker.Delete();
            BackgroundCircleSegment.Delete();
            CircleSegment.Delete();
        }

        #endregion

        /// <summary>
        /// Both constructors only store settings; nothing is drawn until Draw is called.
        /// </summary>
        public CircleWithCircleMarkerModel(SegmentKey targetSegmentKey,
            float backgroundCircleSize,
            RGBAColor backgroundCircleColor,
            float foregroundCircleSize,
            RGBAColor foregroundCircleColor)
        {
            _targetSegmentKey = targetSegmentKey;
            _backgroundCircleSize = backgroundCircleSize;
            _backgroundCircleColor = backgroundCircleColor;
            _foregroundCircleSize = foregroundCircleSize;
            _foregroundCircleColor = foregroundCircleColor;
        }

        public CircleWithCircleMarkerModel(SegmentKey targetSegmentKey, Parameters parameters)
        {
            _targetSegmentKey = targetSegmentKey;
            _backgroundCircleSize = parameters.BackgroundCircleSize;
            _backgroundCircleColor = parameters.BackgroundCircleColor;
            _foregroundCircleSize = parameters.ForegroundCircleSize;
            _foregroundCircleColor = parameters.ForegroundCircleColor;
        }
    }
}
