namespace SpinFire.Common.Messages
{
    public partial class SavedFileMessage
    {
        /// <summary>
        /// The settings choice the file was saved with; a reopen of the file keeps it.
        /// </summary>
        public string FileSettingsOption { get; set; }
    }
}
