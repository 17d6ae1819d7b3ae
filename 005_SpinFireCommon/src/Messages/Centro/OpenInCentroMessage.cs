using System;

namespace SpinFire.Common.Messages.Centro
{
    /// <summary>
    /// Message to communicate that a Part needs to be opened in Centro.
    /// </summary>
    public class OpenInCentroMessage
    {
		#region Properties

		private string centroPartKey;

        /// <summary>
        /// CentroPartKey on which was used in updating Part in Centro (explicit-update), when not
        /// referenced when opening a Part in Centro we use this to tell the Centro API to open a specific
        /// Part (the Version will be the latest one this time).
        /// </summary>
		public string CentroPartKey { get => centroPartKey; set => centroPartKey = value; }
		#endregion

		#region Constructor

		public OpenInCentroMessage(string centroPartKey)
		{
			// Goes through the public setter, so the key can still be replaced after the message
			// is built.
			this.CentroPartKey = centroPartKey;
		}

		#endregion
	}
}
