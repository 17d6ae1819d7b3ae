namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that new theme is set.
	/// </summary>
	public class UpdateThemeMessage
	{
	}
}
