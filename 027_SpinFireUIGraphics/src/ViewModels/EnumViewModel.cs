/*
 * Wraps one key/display-text pair of an enum option for binding, exposing Key and Value separately
 * plus an IsHidden flag.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using SpinFire.Controls.Interfaces;

namespace SpinFire.UI.Graphics.ViewModels
{
    public class EnumViewModel : PropertyChangedBase, IEnumViewModel
    {
        private KeyValuePair<object, string> _keyValuePair;
        private bool _isHidden;

        public KeyValuePair<object, string> KeyValuePair
        {
            get { return _keyValuePair; }
            set
            {
                // KeyValuePair equality compares both key and text, so a pair with the same key
                // but translated text still counts as a change and raises Value.
                if (!Equals(_keyValuePair, value))
                {
                    _keyValuePair = value;
                    NotifyOfPropertyChange(() => Value);
                }
            }
        }

        public object Key
        {
            get { return KeyValuePair.Key; }
        }

        public string Value
        {
            get { return KeyValuePair.Value; }
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                // Raises IsHidden on every assignment, even when the flag does not change.
                _isHidden = value;
                NotifyOfPropertyChange(() => IsHidden);
            }
        }

        public void NotifyOfValueChanged()
        {
            NotifyOfPropertyChange(() => Value);
        }

        public EnumViewModel(KeyValuePair<object, string> keyValuePair)
        {
            // Writes the field directly, so construction raises no notification.
            _keyValuePair = keyValuePair;
        }
    }
}
