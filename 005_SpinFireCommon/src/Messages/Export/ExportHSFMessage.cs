namespace SpinFire.Common.Messages.Export
{
	/// <summary>
	/// Message to communicate that model should be exported to HSF file.
	/// </summary>
	public class ExportHSFMessage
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
		public ExportHSFMessage(string saveFilePath)
		{
			// The path is held without validation; handlers receive it exactly as given.
			this.saveFilePath = saveFilePath;
		}

		#endregion
	}
}
