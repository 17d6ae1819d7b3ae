namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that new language app language setting is set.
	/// </summary>
	public class UpdateLanguageMessage
	{
	}
}
