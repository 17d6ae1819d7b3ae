/*
 * Options for the two-edge angle markup operator; its one setting, showing the intersection point
 * coordinates, starts off.
 */
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular.Options
{
    public class TwoEdgeAngleOperatorOptions : MarkupOperatorOptions
    {
        public bool ShowIntersectionPointCoordinates { get; set; }

        public TwoEdgeAngleOperatorOptions()
        {
            ShowIntersectionPointCoordinates = false;
        }
    }
}
