using HPS;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Views;
using SpinFire.Visualize.Utilities;

namespace SpinFire.UI.Graphics.Models.Markups.Selection
{
    /// <summary>
    /// A picked full circle (a closed circular edge); open arcs are not taken.
    /// </summary>
    public class SelectedCircleModel<TInteractiveCanvas, TInteractiveView> : SelectedArcModel<TInteractiveCanvas, TInteractiveView>
        where TInteractiveCanvas : InteractiveCanvas
        where TInteractiveView : InteractiveView
    {
        /// <summary>The radius of the circle, or null when no circle is picked.</summary>
        public double? radius => CircleArc?.Radius;

        /// <summary>The centre of the circle (the origin when no circle is picked).</summary>
        public Point centerPt => CircleArc?.Center.ToHpsPoint() ?? Point.Origin();

        /// <inheritdoc />
        public override string InformationMessageResourceKey => "PickCircle";

        /// <inheritdoc />
        protected override bool Accepts(bool isClosed) => isClosed;

        public SelectedCircleModel(TInteractiveCanvas interactiveCanvas, SegmentKey highlightingSegmentKey)
            : base(interactiveCanvas, highlightingSegmentKey)
        {
        }
    }
}
