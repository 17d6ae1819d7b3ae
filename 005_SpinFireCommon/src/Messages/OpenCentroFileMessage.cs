namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to open a file saved from or to Centro, optionally without adding it to the recent
    /// files, with the settings choice the file was saved with.
    /// </summary>
    public class OpenCentroFileMessage
    {
        public string FilePath { get; }

        public bool AddToMRU { get; }

        public string FileSettingsOption { get; set; }

        public OpenCentroFileMessage(string filePath, bool addToMRU = true)
        {
            FilePath = filePath;
            AddToMRU = addToMRU;
        }
    }
}
