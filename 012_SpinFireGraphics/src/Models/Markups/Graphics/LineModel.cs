/*
 * Draws a straight markup line or polyline in a child segment of the markup segment. The line uses
 * the selected-edge style and a selectability set at construction. Each DrawLine goes through
 * CreateLine, which makes a fresh child segment, sets its selectability, style and depth range,
 * and marks the model visible before the line is inserted. The color, dash and weight setters
 * write to the current segment, so they need a DrawLine first. Color and dash changes are ignored
 * when the line color is locked.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;
using System.Windows.Media;
// ReSharper disable ObjectCreationAsStatement

// ReSharper disable once ObjectCreationAsStatement

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class LineModel : MarkupGraphicItemModel, Interfaces.ILine
    {

        /// <summary>
        /// When true, both SetLineColor and SetDashed return without changing anything.
        /// </summary>
        private readonly bool lockLineColor;
        /// <summary>
        /// Applied to the lines of each segment CreateLine makes; defaults to On.
        /// </summary>
        private readonly Selectability.Value selectability;
        private SegmentKey _lineSegment;
        private LineKey _markupLine;
        private RGBAColor _currentLineColor;

        public void SetLineColor(Color color)
        {
            if (lockLineColor)
                return;
            RGBAColor currentLineColor = color.RGBAColorFromColor();
            if (_currentLineColor != currentLineColor)
            {
                _currentLineColor = currentLineColor;
                _lineSegment.GetMaterialMappingControl().SetLineColor(_currentLineColor);
            }
        }

        public void SetDashed(bool dashed)
        {
            if (lockLineColor)
                return;
            // Dashed applies the named dashed pattern. False unsets the pattern, so the pattern
            // inherited from the style or parent applies.
            if (dashed)
                _lineSegment.GetLineAttributeControl()
                    .SetPattern(StyleManager.LinePatternDefinition.Dashed.ToName());
            else
                _lineSegment.GetLineAttributeControl().UnsetPattern();
        }

        /// <summary>
        /// Draw a Line from 2 points
        /// </summary>
        public void DrawLine(Point pointA, Point pointB)
        {
            CreateLine();
            _markupLine = _lineSegment.InsertLine(pointA, pointB);
        }

        /// <summary>
        /// Draw a Line from an array of points
        /// </summary>
        public SegmentKey DrawLine(Point[] points)
        {
            CreateLine();
            _markupLine = _lineSegment.InsertLine(points);
            // Returns the segment holding the new line so callers can work on it directly.
            return _lineSegment;
        }

        /// <summary>
        /// Points are shifted so insertPoint becomes the origin. For example, points (5,2,0) and
        /// (7,2,0) with insertPoint (5,2,0) give a line from (0,0,0) to (2,0,0). The model then
        /// adds itself to the markup model's items.
        /// </summary>
        public void CreateHighlightedLineModel(MarkupGraphicsModel markupGraphicsModel, Point[] points, Point insertPoint)
        {
            Point[] newPoints = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                newPoints[i] = new Point(points[i] - insertPoint);
            }
            DrawLine(newPoints);
            markupGraphicsModel.Items.Add(this);
        }

        private void CreateLine()
        {
            // Makes a new child segment on every call; a segment from an earlier call is not
            // reused.
            _lineSegment = MarkupItemSegment.Subsegment();
            _lineSegment.GetSelectabilityControl().SetLines(selectability);
            _lineSegment.GetStyleControl().PushNamed(StyleManager.Style.SelectedEdge.ToName());
            SetDepthRange();
            SetVisible(true);
        }

        public override void SetDepthRange()
        {
            DepthRangeUtilities.SetZDepth(_lineSegment, 0.0031f);
        }

        public override void UnsetDepthRange()
        {
            MarkupUtilities.UnsetZDepth(_lineSegment);
        }

        public void SetLineWeight(float weight)
        {
            _lineSegment.GetLineAttributeControl().SetWeight(weight);
        }

        // override
        public override void Translate(float deltaX, float deltaY, float deltaZ)
        {
        }

        public override void Dispose()
        {
            _markupLine.Delete();
            _lineSegment.Delete();//Delete segment only. Objects will be deleted as part of it.
            base.Dispose();
        }

        public LineModel(SegmentKey markupSegment, bool lockLineColor = false, Selectability.Value selectability = Selectability.Value.On) : base(markupSegment)
        {
            this.lockLineColor = lockLineColor;
            this.selectability = selectability;
        }
    }
}
