/*
 * Empty message requesting that a Python.NET script stop.
 */
namespace SpinFire.Common.Messages.Scripting
{
	public class StopPythonNETScriptMessage
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public StopPythonNETScriptMessage()
		{
		}

		#endregion
	}
}
