namespace SpinFire.Common.Messages.Export
{
	/// <summary>
	/// Message to communicate that model should be save as image file.
	/// </summary>
	public class ExportImageMessage
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ExportImageMessage()
		{
		}

		#endregion
	}
}
