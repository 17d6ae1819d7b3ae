/*
 * Reports that a file's thumbnail was updated, carrying its path, image bytes and Centro resource
 * version key, number and project name. All properties except the version key have public setters,
 * so any receiver can overwrite them; the version key is assigned only in the constructor.
 */
namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to communicate that file thumbnail was updated.
    /// </summary>
    public class ThumbnailUpdatedMessage
    {
        #region Properties

        private string path;
        public string Path { get => path; set => path = value; }

        /// <summary>
        /// Stores the array reference given, so the sender and every receiver share the same bytes.
        /// </summary>
        private byte[] imageData;
        public byte[] ImageData { get => imageData; set => imageData = value; }

		private string centroResourceVersionKey;
		public string CentroResourceVersionKey { get => centroResourceVersionKey; private set => centroResourceVersionKey = value; }

		private string centroResourceVersionNumber;
		public string CentroResourceVersionNumber { get => centroResourceVersionNumber; set => centroResourceVersionNumber = value; }

		private string centroResourceProjectName;
		public string CentroResourceProjectName { get => centroResourceProjectName; set => centroResourceProjectName = value; }

		#endregion

		#region Constructor

		public ThumbnailUpdatedMessage(string path, byte[] imageData, string centroResourceVersionKey, string centroResourceVersionNumber, string centroResourceProjectName)
		{
            Path = path;
            ImageData = imageData;
            CentroResourceVersionKey = centroResourceVersionKey;
            CentroResourceVersionNumber = centroResourceVersionNumber;
            CentroResourceProjectName = centroResourceProjectName;
		}

		#endregion
	}
}
