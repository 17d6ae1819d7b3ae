namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// A downloaded resource file that could not be deleted because a workspace document has it
    /// open; it is removed once the document closes.
    /// </summary>
    public class HiddenOpenedFile
    {
        public string PartKey { get; }

        public string FilePath { get; }

        public HiddenOpenedFile(string partKey, string filePath)
        {
            PartKey = partKey;
            FilePath = filePath;
        }
    }
}
