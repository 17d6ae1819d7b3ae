namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message that send that external process is finished
	/// </summary>
	public class ProcessExitedMessage
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ProcessExitedMessage()
		{
		}
	}
}
