// Stand-in for the ZetaLongPaths library (not served by a package registry): a file, over
// System.IO.FileInfo.
using System;
using System.IO;

namespace ZetaLongPaths
{
    public class ZlpFileInfo
    {
        public ZlpFileInfo(string path)
        {
            OriginalPath = path;
            FullName = Path.GetFullPath(path);
        }

        /// <summary>The path as given to the constructor.</summary>
        public string OriginalPath { get; }

        public string FullName { get; }

        public string Name => Path.GetFileName(FullName);

        public string DirectoryName => Path.GetDirectoryName(FullName);

        public DateTime LastWriteTime => File.GetLastWriteTime(FullName);

        public FileStream OpenRead() => File.OpenRead(FullName);

        public FileStream OpenWrite() => File.OpenWrite(FullName);
    }
}
