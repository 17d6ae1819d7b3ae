using System;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that file should be saved.
	/// </summary>
	public class SaveFileMessage
	{
		#region Properties

		private readonly SaveType type;
		private readonly string savePath;
		private readonly Action postAction;
		private readonly bool close;

		public SaveType Type => type;
		public string SavePath => savePath;
		public Action PostAction => postAction;
		public bool Close => close;

		#endregion

		/// <summary>
		/// The save type decides how SavePath is read; with the default Save and no path, savePath
		/// stays null.
		/// </summary>
		public enum SaveType
		{
			Save,       // Save file
			SaveAs,     // Save as Dialog
			SaveACopy,  // Save a copy dialog
			SaveClose,  // Save and Close dialog
			SaveMonolithicFile	// Save into monolithic file format .hdxml
		}

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="type">Save type.</param>
		/// <param name="savePath">Path file (for SaveAs and SaveACopy).</param>
		public SaveFileMessage(SaveType type = SaveType.Save, string savePath = null, Action postAction = null, bool close = false)
		{
			this.type = type;
			this.savePath = savePath;
			this.postAction = postAction;
			this.close = close;
		}

		#endregion
	}
}
