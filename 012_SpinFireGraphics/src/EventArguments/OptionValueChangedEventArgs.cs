/*
 * Extends the generic new/old value event data with the OptionModel whose value changed; the base
 * constructor stores both values.
 */
using SpinFire.Graphics.Models.Options;

namespace SpinFire.Graphics.EventArguments
{
    public class OptionValueChangedEventArgs : ValueChangedEventArgs
    {
        public OptionModel OptionModel { get; }

        public OptionValueChangedEventArgs(OptionModel optionModel, object newValue, object oldValue) :
            base(newValue, oldValue)
        {
            OptionModel = optionModel;
        }
    }
}
