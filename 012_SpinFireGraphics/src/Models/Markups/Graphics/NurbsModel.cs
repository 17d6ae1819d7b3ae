/*
 * Draws a NURBS curve as markup line geometry in a child segment of the markup segment, with a
 * color that can be locked at construction. CreateNurbsLineModel builds the curve in a temporary
 * child segment and copies it into the line segment as line geometry. It then deletes the
 * temporary segment, so only the line form is kept. The segment cannot be selected and uses the
 * SelectedEdge style.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;
using System.Windows.Media;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class NurbsModel : MarkupGraphicItemModel, Interfaces.ILine
    {
        private readonly bool lockLineColor;
        //markupSegments
        private SegmentKey _lineSegment;

        private Color _currentLineColor;

        public void SetLineColor(Color color)
        {
            // Nothing changes when the color is locked or unchanged. Otherwise both line and edge
            // color are set, so the curve takes the color either way it is drawn.
            if (lockLineColor || _currentLineColor == color)
                return;
            _currentLineColor = color;
            _lineSegment.GetMaterialMappingControl()
                .SetLineColor(_currentLineColor.RGBAColorFromColor())
                .SetEdgeColor(_currentLineColor.RGBAColorFromColor());
        }

        public SegmentKey CreateNurbsLineModel(NURBSCurveKit nurbsKit)
        {
            _lineSegment = MarkupItemSegment.Subsegment();
            _lineSegment.GetStyleControl().PushNamed(StyleManager.Style.SelectedEdge.ToName());
            SetDepthRange();
            _lineSegment.GetSelectabilityControl()
                .SetEverything(Selectability.Value.Off);
            SetVisible(true);
            SegmentKey segmentKey = _lineSegment.Subsegment();
            NURBSCurveKey key = segmentKey.InsertNURBSCurve(nurbsKit);
            key.Set(nurbsKit);
            _lineSegment.InsertLineFromGeometry(key);
            segmentKey.Delete();
            // Only the line color is set here from the constructor color; SetLineColor also sets
            // the edge color.
            _lineSegment.GetMaterialMappingControl()
                .SetLineColor(_currentLineColor.RGBAColorFromColor());
            return _lineSegment;
        }

        public override void SetDepthRange()
        {
            DepthRangeUtilities.SetZDepth(_lineSegment, 0.0031f);
        }

        public override void UnsetDepthRange()
        {
            MarkupUtilities.UnsetZDepth(_lineSegment);
        }

        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
        }

        public override void Dispose()
        {
            _lineSegment.Delete();
            base.Dispose();
        }

        public NurbsModel(SegmentKey markupSegment, Color nurbsColor, bool lockNurbsColor = false) : base(markupSegment)
        {
            _currentLineColor = nurbsColor;
            lockLineColor = lockNurbsColor;
        }
    }
}
