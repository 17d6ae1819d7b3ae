/*
 * Reports a version number for a part, together with the part key, a resource version key and the
 * path of the updated file.
 */
namespace SpinFire.Common.Messages
{
    public class CentroVersionNumberUpdatedMessage
    {
        private readonly string resourceKey;
        private readonly string filePath;

        /// <summary>
        /// PartKey and VersionNumber stay settable after construction, unlike the resource key and
        /// file path.
        /// </summary>
        public string PartKey { get; set; }
        public string VersionNumber { get; set; }

        public string ResourceVersionKey => resourceKey;
        public string FilePath => filePath;

        /// <summary>
        /// The folder of the updated file, where the part's resources are kept.
        /// </summary>
        public string CentroFolder => System.IO.Path.GetDirectoryName(filePath);

        /// <summary>
        /// The order is part key, version number, resource version key, then file path; all four
        /// are strings, so a swapped argument still compiles.
        /// </summary>
        public CentroVersionNumberUpdatedMessage(string partKey, string versionNumber, string resourceVersionKey,
            string filePath)
        {
            VersionNumber = versionNumber;
            PartKey = partKey;
            resourceKey = resourceVersionKey;
            this.filePath = filePath;
        }
    }
}
