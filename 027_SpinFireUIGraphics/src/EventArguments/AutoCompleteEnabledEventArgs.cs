namespace SpinFire.UI.Graphics.EventArguments
{
    /// <summary>
    /// EventArgs class for use in tracking the 'AutoCompleteEnabled' events
    /// </summary>
    public class AutoCompleteEnabledEventArgs : System.EventArgs
    {
        private readonly bool _isEnabled;

        public bool IsEnabled => _isEnabled;
        /// <summary>
        /// Immutable after construction; subscribers cannot change the reported state.
        /// </summary>
        public AutoCompleteEnabledEventArgs ( bool isEnabled ) : base ( ) { _isEnabled = isEnabled; }
    }
}
