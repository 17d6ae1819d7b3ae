namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to communicate that history count is changed.
    /// </summary>
    public class HistoryCountMessage
    {
    }
}
