/*
 * Carries a conversion progress figure as an integer set at construction. The class places no
 * limit on its range.
 */
using System;

namespace SpinFire.Common.EventArguments
{
    public class ConversionProgressChangedEventArgs : EventArgs
    {
        private readonly int _progress;

        public int Progress => _progress;

        public ConversionProgressChangedEventArgs(int progress)
        {
            _progress = progress;
        }
    }
}
