namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that long running process message changed.
	/// </summary>
	public class ProcessingMessageMessage
	{
		#region Properties
		private readonly string processingMessage;

		public string ProcessingMessage => processingMessage;
		#endregion

		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="processingMessage">Header message</param>
		public ProcessingMessageMessage(string processingMessage)
		{
			// Holds the new status text for a running process; a null text is passed through
			// unchanged.
			this.processingMessage = processingMessage;
		}

		#endregion
	}
}
