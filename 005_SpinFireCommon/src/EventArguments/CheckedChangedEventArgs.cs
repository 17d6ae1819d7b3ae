/*
 * Carries a nullable checked state, so a third, unset state can be reported besides true and
 * false.
 */
using System;

namespace SpinFire.Common.EventArguments
{
    public class CheckedChangedEventArgs : EventArgs
    {
        private readonly bool? _isChecked;

        public bool? IsChecked => _isChecked;

        public CheckedChangedEventArgs(bool? isChecked) => _isChecked = isChecked;
    }
}
