using System.Text;

namespace SpinFire.Common.Utilities
{
    /// <summary>UTF-8 that writes no byte-order mark.</summary>
    public class UTF8EncodingWithoutPreamble : UTF8Encoding
    {
        public UTF8EncodingWithoutPreamble() : base(false)
        {
        }
    }
}
