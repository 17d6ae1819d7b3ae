/*
 * Holds an AutoCompleteEnabled flag for tube-length markup, raising AutoCompleteEnabledChanged
 * with the new value only when it changes.
 */
using SpinFire.UI.Graphics.EventArguments;
using SpinFire.UI.Graphics.Operators.Markups.Options;
using System;

namespace SpinFire.UI.Graphics.Operators.Markups.Linear.Options
{
    public class TubeLengthOperatorOptions : MarkupOperatorOptions
    {
        private bool _autoCompleteEnabled;

        public event EventHandler<AutoCompleteEnabledEventArgs> AutoCompleteEnabledChanged;

        public bool AutoCompleteEnabled
        {
            get => _autoCompleteEnabled;
            set
            {
                if (_autoCompleteEnabled != value)
                {
                    _autoCompleteEnabled = value;
                    AutoCompleteEnabledChanged?.Invoke(this, new AutoCompleteEnabledEventArgs(_autoCompleteEnabled));
                }
            }
        }

        /// <summary>
        /// Moving the field from false to true goes through the setter and fires the event, but no
        /// handler can be attached yet during construction.
        /// </summary>
        public TubeLengthOperatorOptions() => AutoCompleteEnabled = true;
    }
}
