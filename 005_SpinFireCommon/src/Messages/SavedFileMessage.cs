/*
 * Reports that a file was saved, with its path, image bytes, Centro identifiers and how long
 * saving took. Path and three Centro fields have public setters; the image data, part key and
 * saving time cannot change after construction.
 */
using System;

namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to communicate that file was saved.
    /// </summary>
    public partial class SavedFileMessage
    {
        #region Properties

        public string Path { get; set; }
        /// <summary>
        /// Holds the array passed in, not a copy, so changes to it by the sender show through
        /// ImageData.
        /// </summary>
        private readonly byte[] imageData;
        private readonly TimeSpan savingTime;
        private readonly string centroPartKey;

        public string CentroResourceVersionKey { get; set; }
        public string CentroVersionNumber { get; set; }
        public string CentroResourceProjectName { get; set; }

        public byte[] ImageData => imageData;
		public TimeSpan SavingTime => savingTime;

		public string CentroPartKey => centroPartKey;

		#endregion

		#region Constructor

		public SavedFileMessage(string path, byte[] imageData, string centroPartKey, string centroResourceVersionKey, string centroVersionNumber, string centroResourceProjectName, TimeSpan savingTime)
		{
            Path = path;
            this.imageData = imageData;
            this.centroPartKey = centroPartKey;
            CentroResourceVersionKey = centroResourceVersionKey;
            CentroVersionNumber = centroVersionNumber;
            CentroResourceProjectName = centroResourceProjectName;
            this.savingTime = savingTime;
		}

		#endregion
	}
}
