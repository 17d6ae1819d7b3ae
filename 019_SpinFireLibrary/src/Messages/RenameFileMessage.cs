namespace SpinFire.Library.Messages
{
    /// <summary>
    /// Asks the library to rename the file at OriginalPath to NewPath (same folder).
    /// </summary>
    public class RenameFileMessage
    {
        public string NewPath { get; }
        public string OriginalPath { get; }

        public RenameFileMessage(string newPath, string originalPath)
        {
            NewPath = newPath;
            OriginalPath = originalPath;
        }
    }
}
