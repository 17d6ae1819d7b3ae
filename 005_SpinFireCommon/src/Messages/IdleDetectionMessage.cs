namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to start / stop idle detection.
    /// </summary>
    public class IdleDetectionMessage
    {
        #region Properties

        /// <summary>
        /// True if enabled.
        /// </summary>
        public bool Enable { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IdleDetectionMessage"/> class.
        /// </summary>
        /// <param name="enable">True if enabled.</param>
        public IdleDetectionMessage(bool enable)
        {
            // Enable is get-only, so the flag is fixed once the message is created.
            Enable = enable;
        }

        #endregion
    }
}
