namespace SpinFire.UI.Graphics.Messages
{
    /// <summary>
    /// Denotes a request to open or close the UserControl that contains the shortcuts for the Graphics Toolbar.
    /// </summary>
    /// <seealso cref="ToggleOnlyGraphicsToolBarMessage"/>
    public class ToggleOnlyGraphicsToolBarMessage
    {
        private readonly bool _isVisible;

        /// <summary>
        /// Gets a value indicating whether [the UserControl is Visible]
        /// </summary>
        /// <value>
        /// <c>true</c> if [the UserControl is Visible]; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleOnlyGraphicsToolBarMessage"/> class.
        /// </summary>
        /// <param name="isVisible">The value; <c>true</c> if [the UserControl is Visible]; otherwise, <c>false</c>.</param>
        public ToggleOnlyGraphicsToolBarMessage(bool isVisible)
        {
            // Carries the target state explicitly rather than asking to flip it, so receivers do
            // not depend on the current visibility.
            _isVisible = isVisible;
        }
    }
}
