namespace SpinFire.Common.Messages.Centro
{
	/// <summary>
	/// Message to communicate that Centro part is updated.
	/// </summary>
	public class CentroPartUpdatedMessage
    {
		#region Properties
		private string partKey;
        private readonly string filePath;

        /// <summary>
        /// The part key stays settable after construction, but the file path is fixed.
        /// </summary>
        public string PartKey { get => partKey; set => partKey = value; }
        public string FilePath => filePath;

        /// <summary>
        /// True when the part's resource set was read again from the server.
        /// </summary>
        public bool PartSetDidRefresh { get; set; }

        /// <summary>
        /// The message that follows this one, if any (e.g. an AutoOpenCentroPartMessage).
        /// </summary>
        public object PostMessage { get; set; }
		#endregion

		#region Constructor

		public CentroPartUpdatedMessage(string partKey, string filePath)
		{
            PartKey = partKey;
            this.filePath = filePath;
		}

		#endregion
	}
}
