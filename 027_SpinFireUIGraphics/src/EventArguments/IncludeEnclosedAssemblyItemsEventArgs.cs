namespace SpinFire.UI.Graphics.EventArguments
{
    /// <summary>
    /// EventArgs class for use in tracking the 'IncludeEnclosedAssemblyItems' events.
    /// </summary>
    public class IncludeEnclosedAssemblyItemsEventArgs : System.EventArgs
    {
        private readonly bool _isEnabled;

        public bool IsEnabled => _isEnabled;
        /// <summary>
        /// The flag is fixed at construction, so every subscriber reads the same on/off state.
        /// </summary>
        public IncludeEnclosedAssemblyItemsEventArgs ( bool isEnabled ) : base ( ) { _isEnabled = isEnabled; }
    }
}
