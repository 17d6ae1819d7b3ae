/*
 * Reports a change between two RegisterChangesUtilities.State values. It holds the previous state
 * and the new state, read-only and set at construction in that order.
 */
using System;
using SpinFire.Common.Utilities;

namespace SpinFire.Common.EventArguments
{
    public class StateChangedEventArgs : EventArgs
    {
        private readonly RegisterChangesUtilities.State _oldState;
        public RegisterChangesUtilities.State OldState => _oldState;

        private readonly RegisterChangesUtilities.State _newState;
        public RegisterChangesUtilities.State NewState => _newState;

        public StateChangedEventArgs(RegisterChangesUtilities.State oldState, RegisterChangesUtilities.State newState)
        {
            _oldState = oldState;
            _newState = newState;
        }
    }
}
