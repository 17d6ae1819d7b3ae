namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that CS section visibility states changed.
	/// </summary>
	public class CompareSettingsUpdateSectionVisibilityMessage
	{
	}
}
