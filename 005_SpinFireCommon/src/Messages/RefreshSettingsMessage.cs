using System.Configuration;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that some settings was refreshed/reset.
	/// </summary>
	public class RefreshSettingsMessage
	{
		#region Properties

		private readonly object sender;
        private readonly ApplicationSettingsBase settings;

		public object Sender => sender;
        public ApplicationSettingsBase Settings => settings;
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="settings">Settings object.</param>
		public RefreshSettingsMessage(object sender, ApplicationSettingsBase settings)
		{
			this.sender = sender;
            this.settings = settings;
		}

		#endregion
	}
}
