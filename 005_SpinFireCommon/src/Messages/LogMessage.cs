using Caliburn.Micro;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate a log request from a screen.
	/// </summary>
	public class LogMessage
	{
		#region Properties
		/// <summary>
		/// The sender is stored as given; a null screen is not rejected here.
		/// </summary>
		private readonly IScreen sender;

		public IScreen Sender => sender;
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sender">Sender screen instance.</param>
		public LogMessage(IScreen sender)
		{
			this.sender = sender;
		}

		#endregion
	}
}
