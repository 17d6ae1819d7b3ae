namespace SpinFire.Library.Messages
{
    /// <summary>
    /// Asks the library to create the folder at Path.
    /// </summary>
    public class NewFolderMessage
    {
        public string Path { get; }

        public NewFolderMessage(string path)
        {
            Path = path;
        }
    }
}
