/*
 * Represents one radio button of an EnumRadioButtonsOptionViewModel. The checked state is not
 * stored: it is derived by comparing this button's key with the parent's SelectedKeyValuePair.
 * Checking a button writes its pair into the parent, whose Value setter can then make every button
 * re-raise IsChecked.
 */
using System.Collections.Generic;
using Caliburn.Micro;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class EnumRadioButtonViewModel : PropertyChangedBase
    {
        private readonly EnumRadioButtonsOptionViewModel _enumRadioButtonsOptionViewModel;
        private KeyValuePair<object, string> _keyValuePair;

        public KeyValuePair<object, string> KeyValuePair
        {
            get { return _keyValuePair; }
            set { _keyValuePair = value; }
        }

        public bool IsChecked
        {
            get { return Equals(_enumRadioButtonsOptionViewModel.SelectedKeyValuePair.Key, KeyValuePair.Key); }
            set
            {
                // Unchecking is ignored; a button becomes unchecked only when another pair is
                // selected in the parent.
                if (value)
                {
                    _enumRadioButtonsOptionViewModel.SelectedKeyValuePair = KeyValuePair;
                    NotifyOfIsCheckedChange();
                }
            }
        }

        public void NotifyOfIsCheckedChange()
        {
            NotifyOfPropertyChange(() => IsChecked);
        }

        public EnumRadioButtonViewModel(EnumRadioButtonsOptionViewModel optionViewModel,
            KeyValuePair<object, string> keyValuePair)
        {
            _enumRadioButtonsOptionViewModel = optionViewModel;
            KeyValuePair = keyValuePair;
        }
    }
}
