namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate, that import process should be canceled; this applies to CAD Import and Exchange Load Model only so far
	/// </summary>
	public class CancelImportMessage
	{
	}
}
