/*
 * Draws one circular arc through three points as a markup line, with its own line color, arrow
 * color and optional weight. The constructor stores both colors. The first DrawLine creates a
 * child segment under the markup segment and applies the stored colors and any stored weight to
 * it. After that, the setters write straight to that segment. Each DrawLine replaces the previous
 * arc, and the segment itself lasts until Dispose.
 */
using System.Windows.Media;
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;
using SpinFire.LinearAlgebra.Primitives;
using SpinFire.Visualize.Utilities;
using Interfaces = SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class AngleLineModel : MarkupGraphicItemModel, Interfaces.ILine, Interfaces.IArrow
    {
        /// <summary>
        /// When true, SetLineColor ignores every request, so the line color given to the
        /// constructor stays.
        /// </summary>
        private readonly bool lockLineColor;
        private GraphicsModel _ctrl;
        private SegmentKey _lineSegment;
        private CircularArcKey _markupLine;
        private Color _currentLineColor;
        private Color _currentArrowsColor;
        /// <summary>
        /// Null until SetLineWeight is first called. While null, the segment keeps its inherited
        /// weight.
        /// </summary>
        private float? _lineWeight;

        public void SetLineColor(Color color)
        {
            // Skipping an equal color avoids rewriting the segment's material when nothing
            // changed.
            if (lockLineColor || _currentLineColor == color)
                return;
            _currentLineColor = color;
            _lineSegment.GetMaterialMappingControl().SetLineColor(_currentLineColor.RGBAColorFromColor());
        }

        public void SetArrowColor(Color color)
        {
            if (_currentArrowsColor != color)
            {
                _currentArrowsColor = color;
                ApplyArrowColor();
            }
        }

        public void SetLineWeight(float lineWeight)
        {
            // The first call always stores the weight; later calls store it only if it differs by
            // more than the 1e-9 tolerance. The weight is written now only if DrawLine has already
            // made the segment; otherwise DrawLine applies it.
            if (_lineWeight == null || !Math3DUtilities.Equal((float) _lineWeight, lineWeight, 1e-9f))
            {
                _lineWeight = lineWeight;
                if (_lineSegment != null)
                    _lineSegment.GetLineAttributeControl().SetWeight(lineWeight);
            }
        }

        private void ApplyArrowColor()
        {
            // The arrow color reaches the segment as a line pattern from the style manager's
            // distance-line style, not as a material color.
            _lineSegment.GetLineAttributeControl().SetPattern(_ctrl.StyleManager.GetDistanceLineStyle(_currentArrowsColor));
        }

        public void DrawLine(Point pointA, Point pointB, Point pointC)
        {
            if (_lineSegment == null)
            {
                _lineSegment = MarkupItemSegment.Subsegment();
                ApplyArrowColor();
                _lineSegment.GetMaterialMappingControl().SetLineColor(_currentLineColor.RGBAColorFromColor());
                // The arc cannot be picked by selection.
                _lineSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off);
                if (_lineWeight != null)
                    _lineSegment.GetLineAttributeControl().SetWeight((float) _lineWeight);
                SetDepthRange();
            }

            // Removing the old arc first keeps one arc in the segment, so repeated calls move the
            // arc rather than stacking copies.
            RemoveLine();
            _markupLine = _lineSegment.InsertCircularArc(pointA, pointB, pointC);
        }

        public void RemoveLine()
        {
            if (_markupLine != null)
            {
                _markupLine.Delete();
                _markupLine = null;
            }
        }

        public override void SetDepthRange()
        {
            DepthRangeUtilities.SetZDepth(_lineSegment, 0.0031f);
        }

        public override void UnsetDepthRange()
        {
            MarkupUtilities.UnsetZDepth(_lineSegment);
        }

        /// <summary>
        /// Empty: the arc's position comes only from the points given to DrawLine.
        /// </summary>
        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
        }

        public override void Dispose()
        {
            RemoveLine();
            // The arc is removed before its segment is deleted, and both go before the base class
            // disposes.
            _lineSegment.Delete();
            base.Dispose();
        }

        public AngleLineModel(GraphicsModel graphicsModel, SegmentKey markupSegment, Color lineColor, Color arrowsColor, bool lockLineColor = false) : base(markupSegment)
        {
            _ctrl = graphicsModel;
            _currentLineColor = lineColor;
            _currentArrowsColor = arrowsColor;
            this.lockLineColor = lockLineColor;
        }
    }
}
