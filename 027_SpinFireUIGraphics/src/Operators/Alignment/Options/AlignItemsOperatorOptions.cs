/*
 * Options object for the align operator's panel. Every member forwards to the operator passed in,
 * so setting AlignType restarts the picks and FlipAxisEnabled reflects the operator's current pick
 * state.
 */
using SpinFire.UI.Graphics.Operators.Markups.Options;

namespace SpinFire.UI.Graphics.Operators.Alignment.Options
{
    public class AlignItemsOperatorOptions : MarkupOperatorOptions
    {
        private readonly AlignItemsOperator _alignItemsOperator;

        public AlignType AlignType
        {
            get => _alignItemsOperator.AlignType;
            set => _alignItemsOperator.AlignType = value;
        }

        public bool FlipAxisEnabled => _alignItemsOperator.FlipAxisEnabled;

        public void FlipAxis() => _alignItemsOperator.FlipAxis();

        public AlignItemsOperatorOptions(AlignItemsOperator alignItemsOperator)
        {
            _alignItemsOperator = alignItemsOperator;
        }
    }
}
