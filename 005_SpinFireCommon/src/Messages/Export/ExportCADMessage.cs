namespace SpinFire.Common.Messages.Export
{
	/// <summary>
	/// Message to communicate that model should be exported to CAD file.
	/// </summary>
	public class ExportCADMessage
	{
		#region Properties
		private readonly string exchangeExportModelName;

		/// <summary>
		/// Save file
		/// </summary>
		private readonly string saveFilePath;

		public string ExchangeExportModelName => exchangeExportModelName;

		/// <summary>
		/// Save file
		/// </summary>
		public string SaveFilePath => saveFilePath;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ExportCADMessage(string exchangeExportModelName, string saveFilePath)
		{
			// Model name and path are stored separately and as passed; neither is checked for
			// null.
			this.exchangeExportModelName = exchangeExportModelName;
			this.saveFilePath = saveFilePath;
		}

		#endregion
	}
}
