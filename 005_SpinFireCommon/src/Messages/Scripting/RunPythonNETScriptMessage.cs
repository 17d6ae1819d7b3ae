namespace SpinFire.Common.Messages.Scripting
{
	/// <summary>
	/// Request to run a script; name and body are stored as passed, with no check for null or empty
	/// text.
	/// </summary>
	public class RunPythonNETScriptMessage
	{
		#region Properties

		private readonly object sender;
		private readonly string scriptBody;
		private readonly string scriptName;

		public object Sender => sender;
		public string ScriptBody => scriptBody;
		public string ScriptName => scriptName;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sender"> Sender object message</param>
		/// <param name="scriptName">Script name</param>
		/// <param name="scriptBody">Python.NET script body</param>
		public RunPythonNETScriptMessage(object sender, string scriptName, string scriptBody)
		{
			this.sender = sender;
			this.scriptBody = scriptBody;
			this.scriptName = scriptName;
		}

		#endregion
	}
}
