namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that Frequency Update has changed.
	/// </summary>
	public class FrequencyUpdateChangedMessage
	{
	}
}
