namespace SpinFire.Graphics
{
    using HPS;

    /// <summary>
    /// Mouse state class that stores timestamp information
    /// </summary>
    public class ExtendedMouseState : MouseState
    {
        /// <summary>
        /// Mouse event timestamp
        /// </summary>
        private double timeStamp;

        /// <summary>
        /// Gets or sets mouse event timestamp
        /// </summary>
        public double TimeStamp
        {
            // Holds the caller-supplied timestamp of the mouse event on top of the base mouse
            // state.
            get => timeStamp;
            set => timeStamp = value;
        }
    }
}
