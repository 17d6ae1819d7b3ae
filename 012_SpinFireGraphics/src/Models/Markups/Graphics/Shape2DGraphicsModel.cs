/*
 * Base for closed, filled 2D markup shapes. It creates a ClosedPolyline2DGraphicsModel on the
 * markup segment and forwards line, fill, selectability, visibility and highlight changes to it.
 * Subclasses supply the geometry in Draw(width, height), and the parameterless Draw passes the
 * fixed UNITS_PER_CENTIMETER and POINT_SIZE.
 */
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Shapes;
using System.Windows.Media;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public abstract class Shape2DGraphicsModel : MarkupGraphicItemModel
    {
        private const float UNITS_PER_CENTIMETER = 1.0f;

        private const float POINT_SIZE = 1.0f;

        protected ClosedPolyline2DGraphicsModel _closedPolyline2DGraphicsModel;

        public abstract void Draw(float width, float height);

        /// <summary>
        /// Sets the polyline's visibility, then the segment's. Whenever the shape is shown, edges
        /// on the markup segment are switched off again after the base call.
        /// </summary>
        protected override void SetVisible(bool isVisible)
        {
            _closedPolyline2DGraphicsModel.IsVisible = isVisible;
            base.SetVisible(isVisible);

            if (isVisible)
            {
                MarkupItemSegment.GetVisibilityControl().SetEdges(false);
            }
        }

        /// <summary>
        /// Highlight is applied to the segment before the polyline and removed in the reverse
        /// order.
        /// </summary>
        protected override void Highlight()
        {
            base.Highlight();
            _closedPolyline2DGraphicsModel.IsHighlighted = true;
        }

        protected override void Unhighlight()
        {
            _closedPolyline2DGraphicsModel.IsHighlighted = false;
            base.Unhighlight();
        }

        public void Draw()
        {
            Draw(UNITS_PER_CENTIMETER, POINT_SIZE);
        }

        public void SetLineParameters(float weight, CapStyle startCap, CapStyle endCap, LinePattern pattern)
        {
            _closedPolyline2DGraphicsModel.SetParameters(weight, startCap, endCap, pattern);
        }

        public void SetLinesColor(Color color)
        {
            _closedPolyline2DGraphicsModel.SetColor(color);
        }

        public void SetFillColor(Color color)
        {
            _closedPolyline2DGraphicsModel.SetFillColor(color);
        }

        public void SetLinesSelectability(bool value)
        {
            _closedPolyline2DGraphicsModel.SetLinesSelectability(value);
        }

        /// <summary>
        /// The polyline field is nulled here, so the forwarding methods must not be called after
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            _closedPolyline2DGraphicsModel.Dispose();
            _closedPolyline2DGraphicsModel = null;

            base.Dispose();
        }

        protected Shape2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment) : base(markupSegment)
        {
            _closedPolyline2DGraphicsModel =
                new ClosedPolyline2DGraphicsModel(
                graphicsModel,
                MarkupItemSegment,
                true);
        }
    }
}
