/*
 * Carries one library action, chosen from the nested MessageType enum, plus an optional untyped
 * payload whose meaning depends on the action. The payload defaults to null, so actions that need
 * no data can be sent with the type alone.
 */
namespace SpinFire.Common.Messages
{
    public class LibraryActionMessage
    {
        #region Private

        private readonly MessageType messageType;
        private readonly object data;

        #endregion

        #region Properties

        public MessageType Type => messageType;
        public object Data => data;

        #endregion

        #region Constructors

        /// <summary>
        /// Data is an object, so a receiver must cast it to whatever the chosen action expects; a
        /// wrong cast shows up only at the receiver.
        /// </summary>
        public LibraryActionMessage(MessageType type, object data = null)
        {
            messageType = type;
            this.data = data;
        }

        #endregion

        /// <summary>
        /// Members take their integer values from their order, so inserting one in the middle
        /// shifts the values of all that follow it.
        /// </summary>
        public enum MessageType
        {
            AddConnection,
            AddCentroConnection,
            OpenFile,
            LoadOnlyAssemblyTree,
            ImportFile,
            AddDocument,
            ExpandSelected,
            CollapseSelected,
            ConvertDocument,
            ConvertDocuments,
            CopyFile,
            PasteFile,
            RenameFile,
            Delete,
            DeleteCentroConnection,
            GetProperties,
            GetInformation,
            LaunchPartURL,
            Refresh,
            RefreshFileList,
            ResizePreview,
            SearchFiles,
            ToggleFilter,
            Explore,
            NewFolder,
            ResetSelection,
            ShowConversion,
            HideConversion,
            ShowTiles,
            ShowDetails,
            DownloadResource,
            UploadResource,
            FileTreeUpdatedOnFileOpening,
            FolderFilteredChanged,
            LibraryCreateFinished,
            OpenWelcomeScreen,
            RebuildList,
            RefreshLocalItems,
            ResourceDetails
        }
    }
}
