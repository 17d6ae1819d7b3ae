using System.Text;

namespace SpinFire.Graphics.Models.Export
{
    /// <summary>
    /// The encoding of the entry names in an .ACT3D archive: UTF-8 without a byte order mark, so names
    /// outside ASCII keep their characters and the archive reads back anywhere.
    /// </summary>
    public sealed class ZipEntryNameEncoding : UTF8Encoding
    {
        public ZipEntryNameEncoding() : base(false)
        {
        }
    }
}
