/*
 * Immutable request for the latest Centro version, holding a part key, a resource version key and
 * a file path.
 */
namespace SpinFire.Common.Messages.Centro
{
	/// <summary>
	/// Message to request the latest Centro version.
	/// </summary>
	public class GetCentroLatestVersionMessage
    {
		#region Properties
		private readonly string partKey;
		private readonly string resourceVersionKey;
        private readonly string filePath;

        public string PartKey => partKey;
		public string ResourceVersionKey => resourceVersionKey;
		public string FilePath => filePath;

		#endregion

		#region Constructor

		/// <summary>
		/// Stores the arguments as given; null or empty keys pass through unchecked.
		/// </summary>
		public GetCentroLatestVersionMessage(string partKey, string resourceVersionKey, string filePath)
		{
            this.partKey = partKey;
            this.resourceVersionKey = resourceVersionKey;
            this.filePath = filePath;
		}

		#endregion
	}
}
