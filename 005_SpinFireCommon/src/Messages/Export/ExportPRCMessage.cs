namespace SpinFire.Common.Messages.Export
{
	/// <summary>
	/// Message to communicate that model should be exported to PRC file.
	/// </summary>
	public class ExportPRCMessage
	{
		#region Properties

		/// <summary>
		/// Save file
		/// </summary>
		private readonly string saveFilePath;
		
		/// <summary>
		/// Save file
		/// </summary>
		public string SaveFilePath => saveFilePath;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="saveFilePath">Save file path.</param>
		public ExportPRCMessage(string saveFilePath)
		{
			// Kept as passed, so a null or empty path reaches the handler unchanged.
			this.saveFilePath = saveFilePath;
		}

		#endregion
	}
}
