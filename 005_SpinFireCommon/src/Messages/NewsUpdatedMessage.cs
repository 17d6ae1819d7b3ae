namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that news are updated.
	/// </summary>
	public class NewsUpdatedMessage
	{
	}
}
