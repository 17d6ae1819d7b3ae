/*
 * Options for the draft angle markup operator: the axis the angle is taken against, Z by default,
 * and a flip flag.
 */
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Operators.Markups.Angular.Options
{
    public class DraftAngleOperatorOptions : MarkupOperatorOptions
    {
        public Axis AxisDirection { get; set; }

        public bool FlipAxis { get; set; }

        public DraftAngleOperatorOptions()
        {
            AxisDirection = Axis.ZAxis;
        }
    }
}
