/*
 * Carries a file path and a resource key together; both strings are stored as given and exposed
 * read-only.
 */
namespace SpinFire.Common.Messages
{
    public class ShareLinkMessage
    {
        #region Private

        private readonly string filePath;
        private readonly string resourceKey;

        #endregion

        public string FilePath => filePath;
        public string ResourceKey => resourceKey;

        public ShareLinkMessage(string filePath, string resourceKey)
        {
            this.filePath = filePath;
            this.resourceKey = resourceKey;
        }
    }
}
