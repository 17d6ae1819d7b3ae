namespace SpinFire.Common.Messages
{
    public class SelectedDocumentMessage
    {
        #region Private

        private readonly string filePath;
        private readonly bool isLoaded;
        private bool isImportEnable;

        #endregion

        #region Properties

        /// <summary>
        /// path to file.
        /// </summary>
        public string FilePath => filePath;

        /// <summary>
        /// True if file is loaded. False otherwise.
        /// </summary>        
        public bool IsLoaded => isLoaded;

        /// <summary>
        /// True if file import is enable.
        /// </summary>
        public bool IsImportEnable
        {
            get => isImportEnable;
            private set => isImportEnable = value;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults are not loaded and import enabled. The private setter keeps IsImportEnable
        /// fixed after construction, like the other fields.
        /// </summary>
        public SelectedDocumentMessage(string filePath, bool isLoaded = false, bool isImportEnable = true)
        {
            this.filePath = filePath;
            this.isLoaded = isLoaded;
            this.IsImportEnable = isImportEnable;
        }

        #endregion

    }
}
