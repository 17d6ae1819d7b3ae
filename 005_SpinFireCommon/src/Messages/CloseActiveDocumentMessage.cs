namespace SpinFire.Common.Messages
{
    /// <summary>
    /// Message to Close current project of SpinFire.
    /// </summary>
    public class CloseActiveDocumentMessage
    { }
}
