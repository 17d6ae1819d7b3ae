namespace SpinFire.Common.Messages.Export
{
	/// <summary>
	/// Message to communicate that model should be exported to AutoCAD file.
	/// </summary>
	public class ExportAutoCADMessage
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
		public ExportAutoCADMessage(string saveFilePath)
		{
			// Stored unchanged; the message holds only the destination path of the export.
			this.saveFilePath = saveFilePath;
		}

		#endregion
	}
}
