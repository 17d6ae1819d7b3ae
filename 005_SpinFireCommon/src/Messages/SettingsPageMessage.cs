using System;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that settings page was selected.
	/// </summary>
	public class SettingsPageMessage
	{
		#region Properties
		private readonly SettingsPage? page;

		public SettingsPage? Page => page;
		#endregion

		/// <summary>
		/// Enum type
		/// </summary>
		public enum SettingsPage
		{
			// Application settings
			ApplicationSettings = 0,
			// 3DViewer Settings
			Viewer3DSettings,
			// 2DViewer Settings
			Viewer2DSettings,
			// CAD Importer options.
			Importers,
			// License & Support
			Manage
		}

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="page">Selected page.</param>
		public SettingsPageMessage(SettingsPage? page = null)
		{
			this.page = page;
		}

		#endregion
	}
}
