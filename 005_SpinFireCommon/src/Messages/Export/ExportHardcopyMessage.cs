namespace SpinFire.Common.Messages.Export
{
    /// <summary>
    /// Message to communicate that model should be save as hardcopy file.
    /// </summary>
    public class ExportHardcopyMessage
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExportHardcopyMessage()
        {
        }

        #endregion
    }
}
