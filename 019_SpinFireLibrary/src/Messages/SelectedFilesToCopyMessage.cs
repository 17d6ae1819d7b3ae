using System.Collections.Generic;

namespace SpinFire.Library.Messages
{
    /// <summary>
    /// The files copied in the library, to be pasted into a folder.
    /// </summary>
    public class SelectedFilesToCopyMessage
    {
        public List<string> Paths { get; }

        public SelectedFilesToCopyMessage(List<string> paths)
        {
            Paths = paths;
        }
    }
}
