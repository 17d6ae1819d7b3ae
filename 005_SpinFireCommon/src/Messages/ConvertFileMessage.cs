/*
 * Carries a single file path, stored unchecked and exposed read-only.
 */
namespace SpinFire.Common.Messages
{
    public class ConvertFileMessage
    {
        private readonly string filePath;

        public string FilePath => filePath;

        public ConvertFileMessage(string filePath)
        {
            this.filePath = filePath;
        }
    }
}
