namespace SpinFire.Common.Messages.Centro
{
    /// <summary>
    /// Follow-up message (CentroPartUpdatedMessage.PostMessage) asking that the updated part be
    /// opened once its resources are read.
    /// </summary>
    public class AutoOpenCentroPartMessage
    {
    }
}
