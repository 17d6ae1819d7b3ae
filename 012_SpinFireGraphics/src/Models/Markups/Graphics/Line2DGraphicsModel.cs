/*
 * Abstract base for markup lines. It owns a line subsegment under the markup item, in which only
 * lines can be picked, and keeps it hidden until a subclass's DrawLine calls SetVisible(true). It
 * maps cap styles to glyphs and asks the style manager for a matching line pattern, falling back
 * to SetDefaultLinePattern, which subclasses may override. Highlight pushes the shared highlight
 * style onto the line segment and Unhighlight pops it, so the two calls must be paired.
 */
using SpinFire.IO.Data.Markups.Shapes;
using SpinFire.Graphics.Utilities;
using HPS;
using LinePattern = SpinFire.IO.Data.Markups.Shapes.LinePattern;


namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public abstract class Line2DGraphicsModel : MarkupGraphicItemModel
    {
        protected readonly GraphicsModel _graphicsModel;
        protected SegmentKey _lineSegment;                                          // keeps line geometry                                       
        /// <summary>
        /// Fetched once in the constructor from the line segment; all weight and pattern changes go
        /// through it.
        /// </summary>
        protected readonly LineAttributeControl _lineAttributeControl;

        /// <summary>
        /// Bundles what a subclass needs to define and apply its own default pattern: the name to
        /// register, the pattern kit and the options kit.
        /// </summary>
        protected struct DefaultLinePattern
        {
            public string LinePatternName;
            public LinePatternKit LinePatternKit;
            public LinePatternOptionsKit LinePatternOptionsKit;
        }

        #region Private Methods

        /// <summary>
        /// Arrows point outward at both ends: left at the start and right at the end. Diamond,
        /// circle and square look the same at either end. NoCap and unknown values give null.
        /// </summary>
        private static GlyphUtilities.Glyph? MapLineCapToHPSType(CapStyle capStyle, bool isStart)
        {
            switch (capStyle)
            {
                case CapStyle.Arrow:
                    return isStart ? GlyphUtilities.Glyph.SolidTriangleLeft : GlyphUtilities.Glyph.SolidTriangleRight;
                case CapStyle.Diamond:
                    return GlyphUtilities.Glyph.SolidDiamond;
                case CapStyle.Circle:
                    return GlyphUtilities.Glyph.SolidCircle;
                case CapStyle.Square:
                    return GlyphUtilities.Glyph.SolidBox;
                case CapStyle.NoCap:
                default:
                    return null;
            }
        }

        #endregion

        #region Protected Methods

        protected virtual void SetDefaultLinePattern()
        {
            _lineAttributeControl.UnsetPattern();
        }

        protected override void Highlight()
        {
            _lineSegment.GetStyleControl().PushSegment(_graphicsModel.StyleManager.HighlightSegmentKey);
        }

        protected override void Unhighlight()
        {
            _lineSegment.GetStyleControl().Pop();
        }

        protected override void SetVisible(bool isVisible)
        {
            _lineSegment.GetVisibilityControl().SetLines(isVisible);
        }

        #endregion

        #region Public Methods

        public void SetColor(System.Windows.Media.Color color)
        {
            _lineSegment.GetMaterialMappingControl().SetLineColor(ColorUtilities.RGBAColorFromColor(color));
        }

        public void SetParameters(float width, CapStyle startCap, CapStyle endCap, LinePattern pattern)
        {
            // The weight is in world space, so it scales with the view like the geometry does.
            _lineAttributeControl.SetWeight(width, HPS.Line.SizeUnits.WorldSpace);

            // A plain solid line with no caps needs no generated pattern.
            if (startCap == CapStyle.NoCap && endCap == CapStyle.NoCap && pattern == LinePattern.SolidLine)
            {
                SetDefaultLinePattern();
                return;
            }

            GlyphUtilities.Glyph? startBoundaryCapGlyph = MapLineCapToHPSType(startCap, true);
            GlyphUtilities.Glyph? endBoundaryCapGlyph = MapLineCapToHPSType(endCap, false);
            string createdLinePatternName;
            // The style manager finds or defines a pattern for this combination of caps, width and
            // pattern and returns its name; when it returns false, the default pattern is used
            // instead.
            if (_graphicsModel.StyleManager.GetExistingOrDefineNewCapLinePattern(startBoundaryCapGlyph, endBoundaryCapGlyph, width, pattern, out createdLinePatternName))
            {
                _lineAttributeControl.SetPattern(createdLinePatternName);
                return;
            }

            //default pattern
            SetDefaultLinePattern();
        }

        /// <summary>
        /// After this method set the points are drawn to the screen.
        /// </summary>
        public virtual void DrawLine(HPS.Point[] points)
        {
            // Only makes the segment visible; subclasses insert their geometry after calling this.
            SetVisible(true);
        }

        public void SetLinesSelectability(bool value)
        {
            _lineSegment.GetSelectabilityControl().SetLines(value);
        }

        /// <summary>
        /// Deletes the line segment together with its geometry, then lets the base class clean up.
        /// </summary>
        public override void Dispose()
        {
            _lineSegment.Delete();
            _lineSegment.Dispose();
            _lineSegment = null;

            base.Dispose();
        }
        #endregion

        public abstract void ReplacePoint(ulong index, HPS.Point point);

        protected Line2DGraphicsModel(GraphicsModel graphicsModel, HPS.SegmentKey markupSegment)
            : base(markupSegment)
        {
            _graphicsModel = graphicsModel;

            _lineSegment = MarkupItemSegment.Subsegment();
            // Only lines in this segment can be picked.
            _lineSegment.GetSelectabilityControl().SetEverything(Selectability.Value.Off).SetLines(Selectability.Value.On);
            // Hidden until the first DrawLine.
            _lineSegment.GetVisibilityControl().SetEverything(false);
            _lineAttributeControl = _lineSegment.GetLineAttributeControl();
        }
    }
}
