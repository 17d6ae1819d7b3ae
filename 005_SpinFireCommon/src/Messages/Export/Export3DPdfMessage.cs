namespace SpinFire.Common.Messages.Export
{
	/// <summary>
	/// Export of 3D representation of PDF
	/// </summary>
	public class Export3DPDFMessage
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
		/// Constructor of the Export 3D PDF message
		/// </summary>
		/// <param name="saveFilePath">Save file path</param>
		public Export3DPDFMessage(string saveFilePath)
		{
			// The target path is stored as passed, with no check that it exists or is writable.
			this.saveFilePath = saveFilePath;
		}

		#endregion
	}
}
