namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that shared settings are changed.
	/// </summary>
	public class SharedSettingsChangedMessage
	{
	}
}
