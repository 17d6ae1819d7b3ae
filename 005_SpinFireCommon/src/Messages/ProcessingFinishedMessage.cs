/*
 * Reports the end of a long-running process with optional information text, error data and two
 * notification flags, all fixed in the constructor, where each defaults to null, default or false.
 */
using System;
using SpinFire.Core.Diagnostics;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that long running process is finished.
	/// </summary>
	public class ProcessingFinishedMessage
	{
		#region Properties

		private readonly string information;
		private readonly ErrorData error;
		private readonly bool showAsNotification;
		private readonly bool showNotificationOnce;

		public string Information => information;
		public ErrorData Error => error;
		/// <summary>
		/// Derived, not stored: true when the error data reports itself empty.
		/// </summary>
		public bool IsSuccess => Error.IsEmpty;

		public bool ShowAsNotification => showAsNotification;

		public bool ShowNotificationOnce => showNotificationOnce;

		#endregion
		
		#region Object override methods

        /// <summary>
        /// The hash uses only Information and Error, so messages that differ just in the
        /// notification flags hash alike.
        /// </summary>
        public override int GetHashCode() => new { Information, Error }.GetHashCode();

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public ProcessingFinishedMessage(string information = null, ErrorData errorData = default(ErrorData), bool showAsNotification = false, bool showNotificationOnce = false)
		{
			this.information = information;
            error = errorData;
			this.showAsNotification = showAsNotification;
			this.showNotificationOnce = showNotificationOnce;
		}

        #endregion
    }
}
