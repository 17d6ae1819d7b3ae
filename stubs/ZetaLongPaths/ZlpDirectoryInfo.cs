// Stand-in for the ZetaLongPaths library (not served by a package registry): a folder, over
// System.IO.Directory.
using System.IO;
using System.Linq;

namespace ZetaLongPaths
{
    public class ZlpDirectoryInfo
    {
        public ZlpDirectoryInfo(string path)
        {
            FullName = Path.GetFullPath(path);
        }

        public string FullName { get; }

        public string Name => Path.GetFileName(FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

        public Native.FileAttributes Attributes => (Native.FileAttributes)(uint)File.GetAttributes(FullName);

        public ZlpFileInfo[] GetFiles(string pattern) =>
            Directory.GetFiles(FullName, pattern).Select(f => new ZlpFileInfo(f)).ToArray();

        public ZlpDirectoryInfo[] GetDirectories() =>
            Directory.GetDirectories(FullName).Select(d => new ZlpDirectoryInfo(d)).ToArray();
    }
}
