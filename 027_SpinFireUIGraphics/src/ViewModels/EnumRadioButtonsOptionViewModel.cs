/*
 * Presents an enum option as a row of radio buttons, one EnumRadioButtonViewModel for each entry
 * of the model's EnumItemByObject, with captions for the two ends read from the model. The
 * option's Value holds the selected KeyValuePair<object, string>, which SelectedKeyValuePair
 * exposes typed. Each button reads that value to decide whether it is checked. A language update
 * replaces each button's pair by position and re-selects the checked one, so Value carries the
 * translated text.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models.Options;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class EnumRadioButtonsOptionViewModel : BaseEnumOptionViewModel
    {
        private readonly List<EnumRadioButtonViewModel> _enumRadioButtonViewModels;

        public override OptionType OptionViewModelType
        {
            get { return OptionType.EnumRadioButtons; }
        }

        public List<EnumRadioButtonViewModel> EnumRadioButtonViewModels
        {
            get { return _enumRadioButtonViewModels; }
        }

        public string MinDisplayName
        {
            get { return ((IEnumRadioButtonsOptionModel) OptionModel).MinDisplayName; }
        }

        public string MaxDisplayName
        {
            get { return ((IEnumRadioButtonsOptionModel) OptionModel).MaxDisplayName; }
        }

        public override object Value
        {
            get { return base.Value; }
            set
            {
                base.Value = value;

                // Only while _isInitialized is false, every button re-raises IsChecked, so both
                // the previously checked and the newly checked button refresh.
                if (!_isInitialized)
                {
                    foreach (EnumRadioButtonViewModel enumRadioButtonViewModel in EnumRadioButtonViewModels)
                    {
                        enumRadioButtonViewModel.NotifyOfIsCheckedChange();
                    }
                }
            }
        }

        public KeyValuePair<object, string> SelectedKeyValuePair
        {
            // Throws InvalidCastException if Value holds anything other than a
            // KeyValuePair<object, string>.
            get { return (KeyValuePair<object, string>) Value; }
            set { Value = value; }
        }

        public override void Handle(UpdateLanguageMessage message)
        {
            UpdateEnumDictionaryDisplayValues(this);
            // Index i must line up with the order in which the constructor created the buttons
            // from EnumItemByObject.
            for (int i = 0; i < EnumRadioButtonViewModels.Count; i++)
            {
                EnumRadioButtonViewModels[i].KeyValuePair =
                    ((BaseEnumOptionModel)OptionModel).EnumItemByObject.ElementAt(i);
                // IsChecked compares keys only, so it still finds the selected button after its
                // pair was swapped; reassigning SelectedKeyValuePair then stores the translated
                // pair in Value.
                if (EnumRadioButtonViewModels[i].IsChecked)
                {
                    SelectedKeyValuePair = EnumRadioButtonViewModels[i].KeyValuePair;
                }
            }

            NotifyOfPropertyChange(() => MinDisplayName);
            NotifyOfPropertyChange(() => MaxDisplayName);
            base.Handle(message);
        }

        public EnumRadioButtonsOptionViewModel(BaseEnumOptionModel optionModel, IEventAggregator events,
            IOptionPanelViewModel optionPanelViewModel) : base(optionModel, events, optionPanelViewModel)
        {
            _enumRadioButtonViewModels = new List<EnumRadioButtonViewModel>();
            foreach (KeyValuePair<object, string> keyValuePair in optionModel
                .EnumItemByObject)
            {
                // Each button gets this instance as its parent, which it uses to read and set the
                // selection.
                EnumRadioButtonViewModels.Add(new EnumRadioButtonViewModel(this, keyValuePair));
            }
        }
    }
}
