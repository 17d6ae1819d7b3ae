/*
 * Holds which kind of distance a linear markup measures; a new instance starts at CenterLine until
 * a caller sets another.
 */
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear.Options
{
    public class DistanceOperatorOptions : MarkupOperatorOptions
    {
        public DistanceType DistanceType { get; set; }

        public DistanceOperatorOptions() => DistanceType = DistanceType.CenterLine;
    }
}
