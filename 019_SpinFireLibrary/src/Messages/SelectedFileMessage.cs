using System.Collections.Generic;

namespace SpinFire.Library.Messages
{
    /// <summary>
    /// The files selected in the library's file list (none when the selection was cleared).
    /// </summary>
    public class SelectedFileMessage
    {
        public List<string> Paths { get; }

        public SelectedFileMessage(List<string> paths)
        {
            Paths = paths;
        }
    }
}
