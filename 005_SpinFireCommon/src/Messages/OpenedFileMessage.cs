/*
 * Reports that a file was opened, with its path, Centro part key, resource version key and number,
 * project name and load time. Only the project name can be changed after construction; the other
 * Centro values have private setters and the path is read-only.
 */
using System;

namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to communicate that file was opened.
    /// </summary>
    public class OpenedFileMessage
    {
        #region Properties

        private readonly string path;
        private string centroPartKey;

        public string CentroResourceVersionKey { get; private set; }
        public string CentroResourceVersionNumber { get; private set; }
        public string CentroResourceProjectName { get; set; }
        public string Path => path;
        private readonly TimeSpan loadingTime;

        public string CentroPartKey { get => centroPartKey; private set => centroPartKey = value; }

        public TimeSpan LoadingTime => loadingTime;

		#endregion

		#region Constructor

		/// <summary>
		/// Omitting loadingTime leaves it at default(TimeSpan), which is zero.
		/// </summary>
		public OpenedFileMessage(string path, string centroPartKey, string centroResourceVersionKey, string centroResourceVersionNumber, string centroResourceProjectName, TimeSpan loadingTime = default(TimeSpan))
		{
            this.path = path;
            CentroPartKey = centroPartKey;
            CentroResourceVersionKey = centroResourceVersionKey;
            CentroResourceVersionNumber = centroResourceVersionNumber;
            CentroResourceProjectName = centroResourceProjectName;
            this.loadingTime = loadingTime;
		}

		#endregion
	}
}
