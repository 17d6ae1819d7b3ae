using System;

namespace SpinFire.Controls.BusyIndicator
{
    /// <summary>
    /// EventArgs containing the new value for the BusyProperty
    /// </summary>
    public class IsBusyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The IsBusyProperty
        /// </summary>
        private readonly bool _isBusy;

        /// <summary>
        /// The IsBusyProperty of the Busyindicator that just got changed
        /// </summary>
        public bool IsBusy => _isBusy;

        /// <summary>
        /// The value is fixed at construction; handlers can only read it.
        /// </summary>
        public IsBusyChangedEventArgs(bool isBusy)
        {
            _isBusy = isBusy;
        }
    }
}
