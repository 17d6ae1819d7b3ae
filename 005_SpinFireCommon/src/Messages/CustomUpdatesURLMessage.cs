namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that custom update url is changed.
	/// </summary>
	public class CustomUpdatesURLMessage
	{
	}
}
