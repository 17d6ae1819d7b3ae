using HPS;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// A point picked on an arc or circle for aligning items: where it was picked, the same point put
    /// onto the fitted circle, and the offset from the pick to the circle's centre.
    /// </summary>
    public class SelectedChordModel<TInteractiveCanvas, TInteractiveView> : SelectedArcModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>The picked point in world space, or null when no arc is picked.</summary>
        public Point3D? WorldCoordinatesPointOnArc => CircularArcProperties.HasValue ? SelectionPoint.ToPoint3D() : null;

        /// <summary>The picked point moved onto the fitted circle, or null when no arc is picked.</summary>
        public Point3D? PointOnArc
        {
            get
            {
                if (!CircularArcProperties.HasValue)
                    return null;
                var arc = CircularArcProperties.Value;
                Vector3D fromCenter = SelectionPoint.ToPoint3D() - arc.Center;
                double length = fromCenter.Length();
                return length > 0 ? arc.Center + fromCenter * (arc.Radius / length) : null;
            }
        }

        /// <summary>The offset from the picked point to the circle's centre (zero when no arc is picked).</summary>
        public Vector Point1 => CircularArcProperties.HasValue ? (CircularArcProperties.Value.Center - SelectionPoint.ToPoint3D()).ToHpsVector() : new Vector(0, 0, 0);

        public SelectedChordModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
        }
    }

    public static class ChordPointExtensions
    {
        /// <summary>The point as a renderer point.</summary>
        public static Point ToPoint(this Point3D point) => point.ToHpsPoint();
    }
}
