/*
 * Reports the state of a Python.NET script run as Started or Finished, set once in the
 * constructor.
 */
namespace SpinFire.Common.Messages.Scripting
{
	public class PythonNETScriptStatusMessage
	{
		/// <summary>
		/// Default numbering gives Started 0 and Finished 1.
		/// </summary>
		public enum PythonNETScriptStatus
		{
			Started,
			Finished
		}

		#region Properties

		private readonly PythonNETScriptStatus status;

		public PythonNETScriptStatus Status => status;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="status">Status of Python.NET script execution</param>
		public PythonNETScriptStatusMessage(PythonNETScriptStatus status)
		{
			this.status = status;
		}

		#endregion
	}
}
