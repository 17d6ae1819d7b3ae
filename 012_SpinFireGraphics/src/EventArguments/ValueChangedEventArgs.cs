/*
 * Holds a change as untyped new and old values, in that constructor order, both read-only
 * afterwards.
 */
using System;

namespace SpinFire.Graphics.EventArguments
{
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(object newValue, object oldValue)
        {
            NewValue = newValue;
            OldValue = oldValue;
        }

        public object NewValue { get; }
        public object OldValue { get; }
    }
}
