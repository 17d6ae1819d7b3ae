/*
 * Carries a file path together with the part key, version key and version number that identify one
 * version of a document. All four are read-only strings set once by the constructor.
 */
namespace SpinFire.Common.Messages
{
    public class SelectedDocumentVersionMessage
    {
        #region Private

        readonly string filePath;
        readonly string partKey;
        readonly string versionKey;
        readonly string versionNumber;

        #endregion

        public string FilePath => filePath;
        public string VersionKey => versionKey;
        public string VersionNumber => versionNumber;
        public string PartKey => partKey;

        /// <summary>
        /// The order is path, part key, version key, then version number; all are strings, so
        /// misordered arguments still compile.
        /// </summary>
        public SelectedDocumentVersionMessage(string filePath, string partKey, string versionKey, string versionNumber)
        {
            this.filePath = filePath;
            this.partKey = partKey;
            this.versionKey = versionKey;
            this.versionNumber = versionNumber;
        }
    }
}
