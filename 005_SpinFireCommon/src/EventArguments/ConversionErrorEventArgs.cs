/*
 * Carries the text of a conversion error. It is set once at construction and is read-only
 * afterwards.
 */
using System;

namespace SpinFire.Common.EventArguments
{
    public class ConversionErrorEventArgs : EventArgs
    {
        private readonly string _error;

        public string Error => _error;

        public ConversionErrorEventArgs(string error)
        {
            _error = error;
        }
    }
}
