/*
 * Specializes the angle markup so its second leg is a leader-patterned line colored by axis: red
 * for X, green for Y and blue for Z. The constructor locks Line2's color so that base color
 * changes do not override it. Changing the axis recolors Line2 if it already exists; otherwise the
 * color is applied when Draw creates the leg.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Utilities;

namespace SpinFire.Graphics.Models.Markups.Graphics
{
    public class DraftAngleGraphicModel : AngleGraphicModel
    {
        private IO.Data.Primitives.Axis _axis;
        private RGBAColor _lineColor;

        public void SetAxisDirection(IO.Data.Primitives.Axis axisDirection)
        {
            if (_axis != axisDirection)
            {
                _axis = axisDirection;
                UpdateColor();
            }
        }

        private void UpdateColor()
        {
            // An axis value other than X, Y or Z keeps the previous color.
            switch (_axis)
            {
                case IO.Data.Primitives.Axis.XAxis:
                    _lineColor = ColorUtilities.RGBA.AxisTriadRed;
                    break;
                case IO.Data.Primitives.Axis.YAxis:
                    _lineColor = ColorUtilities.RGBA.AxisTriadGreen;
                    break;
                case IO.Data.Primitives.Axis.ZAxis:
                    _lineColor = ColorUtilities.RGBA.AxisTriadBlue;
                    break;
            }

            if (Line2 != null)
                Line2.SetLineColor(_lineColor);
        }

        /// <summary>
        /// Replaces the default style entirely, so this leg gets no end circles and uses the stored
        /// axis color.
        /// </summary>
        protected override void ApplyLine2Style(GraphicsModel graphicsModel, UniversalLineModel lineModel)
        {
            lineModel.SetPattern(StyleManager.GetLinePatternDefinition(StyleManager.LinePatternDefinition.Leader));
            lineModel.SetWeight(2.0f);
            lineModel.SetLineColor(_lineColor);
        }

        public DraftAngleGraphicModel(SegmentKey segmentKey) : base(segmentKey)
        {
            _lockLine2Color = true;
            UpdateColor();
        }
    }
}
