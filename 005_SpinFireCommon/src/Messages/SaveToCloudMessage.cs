namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to communicate that the active document was saved to Centro, and whether its share
    /// link was made.
    /// </summary>
    public class SaveToCloudMessage
    {
        public bool ShareLink { get; }

        public SaveToCloudMessage(bool shareLink)
        {
            ShareLink = shareLink;
        }
    }
}
