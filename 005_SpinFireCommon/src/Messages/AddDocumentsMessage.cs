/*
 * Carries an array of file paths and says how documents are added: as an empty 2D document, as an
 * empty 3D document, or from the given files. FromFiles is the default.
 */
namespace SpinFire.Common.Messages
{
    public class AddDocumentsMessage
    {
        #region Private

        private readonly AddDocumentType type;
        private readonly string[] filePaths;

        #endregion

        public AddDocumentType AddType => type;
        public string[] FilePaths => filePaths;

        public AddDocumentsMessage(string[] filePaths, AddDocumentType addDocumentType = AddDocumentType.FromFiles)
        {
            type = addDocumentType;
            // The array is kept by reference, not copied, so later changes by the sender show
            // through FilePaths.
            this.filePaths = filePaths;
        }

        public enum AddDocumentType
        {
            Empty2D,
            Empty3D,
            FromFiles,
        }
    }
}
