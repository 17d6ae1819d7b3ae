/*
 * Immutable notice that a Centro version changed, carrying a resource version key and a file path;
 * both are set once in the constructor and only read afterwards.
 */
namespace SpinFire.Common.Messages.Centro
{
	/// <summary>
	/// Message to communicate that Centro version is updated.
	/// </summary>
	public class CentroVersionUpdatedMessage
	{
		#region Properties

		private readonly string resourceVersionKey;
        private readonly string filePath;

		public string ResourceVersionKey => resourceVersionKey;
		public string FilePath => filePath;

		#endregion

		#region Constructor

		public CentroVersionUpdatedMessage(string resourceVersionKey, string filePath)
		{
            this.resourceVersionKey = resourceVersionKey;
            this.filePath = filePath;
		}

		#endregion
	}
}
