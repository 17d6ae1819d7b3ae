using System;

namespace SpinFire.Common.Messages
{
	/// <summary>
	/// Message to communicate that long running process is started.
	/// </summary>
	public class ProcessingStartedMessage
	{
		#region Properties
		private readonly string header;
		private readonly bool isIndeterminate;
        private readonly Action cancelAction;

		public string HeaderMessage => header;
		public bool IsIndeterminate => isIndeterminate;
        public Action CancelAction => cancelAction;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="headerMessage">Header message</param>
        /// <param name="isIndeterminate">Indeterminate mode</param>
        public ProcessingStartedMessage(string headerMessage, bool isIndeterminate = true, Action cancelAction = null)
		{
			// Values are kept exactly as passed; a null header is not replaced.
			this.header = headerMessage;
			this.isIndeterminate = isIndeterminate;
            this.cancelAction = cancelAction;
		}

		#endregion
	}
}
