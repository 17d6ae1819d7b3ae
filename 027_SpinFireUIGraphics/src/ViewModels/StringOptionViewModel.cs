/*
 * Handles a plain string option, validating Value through the indexer and trimming the text when
 * it is applied.
 */
using Caliburn.Micro;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class StringOptionViewModel : OptionViewModel
    {
        public override OptionType OptionViewModelType => OptionType.String;

        /// <summary>
        /// Only the Value property is validated; any other name reports no error.
        /// </summary>
        public override string this[string propertyName]
        {
            get
            {
                if (propertyName == "Value")
                {
                    return GetValidationError(Value);
                }

                return null;
            }
        }

        public override void ApplyValue()
        {
            // Nothing is written when there is no pending change.
            if (!ValueHasPendingChanges)
            {
                return;
            }

            // Leading and trailing whitespace is removed before storing, so "  abc " is saved as
            // "abc". A NewValue that is not a string becomes null.
            var stringValue = (OptionModel.NewValue as string)?.Trim();

            OptionModel.ConvertedValue = stringValue;
            ConfiguredValue = stringValue;
            Value = ConfiguredValue;
        }

        public StringOptionViewModel(StringOptionModel stringOptionModel,
            IEventAggregator events,
            IOptionPanelViewModel optionPanelViewModel)
            : base(stringOptionModel, events, optionPanelViewModel)
        {
        }
    }
}
