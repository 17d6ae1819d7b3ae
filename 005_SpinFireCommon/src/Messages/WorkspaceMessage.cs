namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that Workspace is changed.
	/// </summary>
	public class WorkspaceMessage
	{
	}
}
