namespace SpinFire.Common.Messages.Centro
{
	/// <summary>
	/// Message to communicate that connection state is set.
	/// </summary>
	public class IsConnectedSetMessage
	{
		#region Properties

		private readonly bool isConnected;

		public bool IsConnected => isConnected;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="isConnected">Connection state.</param>
		public IsConnectedSetMessage(bool isConnected)
		{
			// Holds the new connection state as given; the message is sent whether it is true or
			// false.
			this.isConnected = isConnected;
		}

		#endregion
	}
}
