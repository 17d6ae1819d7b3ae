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
