/*
 * Draws one straight line between two points in a child segment that is created on first use; the
 * segment takes a line colour and a line pattern that the style manager derives from the arrow
 * colour. The first DrawLine builds the segment, applies pattern, colour, non-selectability and
 * depth, and inserts the line, and later calls only replace that line's two endpoints. The colour
 * setters act only when the value changes and write straight to the segment, so with a changed
 * colour they need DrawLine to have run.
 */
using System.Windows.Media;


namespace SpinFire.Graphics.Models.Markups.Graphics
{
    using Interfaces;


    public class DistanceLineModel : MarkupGraphicItemModel, ILine, IArrow
    {
        /// <summary>
        /// When true, which can only be set at construction, SetLineColor never changes the colour
        /// given to the constructor.
        /// </summary>
        private readonly bool                  _lockLineColor;
        private          HPS.SegmentKey        _lineSegment;
        private          HPS.LineKey           _lineKey;
        private          System.Windows.Media.Color _lineColor;
        private          System.Windows.Media.Color _arrowColor;
        private          GraphicsModel         _graphicsModel;


        public void SetLineColor(System.Windows.Media.Color color)
        {
            if (!_lockLineColor && _lineColor != color)
            {
                _lineColor = color;
                _lineSegment.GetMaterialMappingControl().SetLineColor(Utilities.ColorUtilities.RGBAColorFromColor(_lineColor));
            }
        }


        public void SetArrowColor(System.Windows.Media.Color color)
        {
            if (_arrowColor != color)
            {
                _arrowColor = color;
                this.SetArrowPattern();
            }
        }


        private void SetArrowPattern()
        {
            _lineSegment.GetLineAttributeControl().SetPattern(this._graphicsModel.StyleManager.GetDistanceLineStyle(_arrowColor));
        }


        public void DrawLine(HPS.Point pointA, HPS.Point pointB)
        {
            if (this._lineSegment == null)
            {
                this._lineSegment = MarkupItemSegment.Subsegment();
                this.SetArrowPattern();
                this._lineSegment.GetMaterialMappingControl().SetLineColor(Utilities.ColorUtilities.RGBAColorFromColor(_lineColor));
                this._lineSegment.GetSelectabilityControl().SetEverything(HPS.Selectability.Value.Off);
                this.SetDepthRange();
            }

            if (_lineKey == null)
            {
                _lineKey = this._lineSegment.InsertLine(pointA, pointB);
            }
            else
            {
                // Replaces the points from index 0 with both new endpoints, so the existing line
                // moves instead of a second one being inserted.
                _lineKey.EditPointsByReplacement(0, new HPS.Point[] { pointA, pointB });
            }
        }


        public override void SetDepthRange()
        {
            Utilities.DepthRangeUtilities.SetZDepth(this._lineSegment, 0.0031f);
        }
       
        
        public override void UnsetDepthRange()
        {
            Utilities.MarkupUtilities.UnsetZDepth(this._lineSegment);
        }


        public override void Dispose()
        {
            // The null check and the reset below let Dispose run twice, or on a line that was
            // never drawn, without touching any HPS keys.
            if (this._lineSegment != null)
            {
                this._lineKey.Delete();
                this._lineSegment.Delete();
                this._lineSegment = null;
            }

            base.Dispose();
        }


        public DistanceLineModel(GraphicsModel     graphicsModel,
                                 HPS.SegmentKey    markupSegment,
                                 System.Windows.Media.Color lineColor,
                                 System.Windows.Media.Color arrowColor,
                                 bool              lockLineColor = false)
            : base(markupSegment)
        {
            this._graphicsModel = graphicsModel;
            this._lineColor     = lineColor;
            this._arrowColor    = arrowColor;
            this._lockLineColor = lockLineColor;
        }
    }
}
