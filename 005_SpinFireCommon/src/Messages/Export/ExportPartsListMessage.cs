namespace SpinFire.Common.Messages.Export
{
	/// <summary>
	/// Message to communicate that Parts List should be saved as Excel/XML file.
	/// </summary>
	public class ExportPartsListMessage
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ExportPartsListMessage()
		{
		}

		#endregion
	}
}
