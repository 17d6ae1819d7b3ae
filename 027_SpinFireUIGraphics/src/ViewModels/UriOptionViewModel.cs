/*
 * Validates a string option as a URI. While the option is disabled, any shown error is cleared and
 * validation passes. Otherwise SharedUriUtilities.IsValidUri classifies the value, and an empty or
 * malformed value gets a localised message. That message is both stored in Error and returned.
 */
using System;
using Caliburn.Micro;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.Utilities;
using Application = System.Windows.Application;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class UriOptionViewModel : StringOptionViewModel
    {
        public override OptionType OptionViewModelType
        {
            get { return OptionType.Uri; }
        }

        protected override string GetValidationError(object value)
        {
            // A disabled option never reports an error.
            if (!IsEnabled)
            {
                if (!string.IsNullOrEmpty(Error))
                {
                    Error = null;

                    // These checks make sure the current value is reverted to the configured value if needed
                    if (!string.IsNullOrEmpty(OptionModel.NewValue as string))
                    {
                        RefreshValue();
                    }
                }
                return null;
            }

            string errorMessage;
            SharedUriUtilities.UriValidationResult result = SharedUriUtilities.IsValidUri(value as string, out errorMessage);
            // The message text comes from application resources, one key for a missing URL and
            // another for a badly formatted one.
            switch (result)
            {
                case SharedUriUtilities.UriValidationResult.IsNotValidEmpty:
                    Error = Application.Current.TryFindResource("URLIsMissing").ToString();
                    break;
                case SharedUriUtilities.UriValidationResult.IsNotValid:
                    Error = Application.Current.TryFindResource("URLHasWrongFormat").ToString();
                    break;
                // Any other result counts as valid and clears the Error property.
                default:
                    Error = null;
                    return null;
            }

            return Error;
        }

        public UriOptionViewModel(UriOptionModel uriOptionModel, IEventAggregator events, IOptionPanelViewModel optionPanelViewModel) :
            base(uriOptionModel, events, optionPanelViewModel)
        { }
    }
}
