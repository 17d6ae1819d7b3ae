namespace SpinFire.Library.Messages
{
    /// <summary>
    /// Asks the library to stop the running converter processes (sent when the program closes).
    /// </summary>
    public class StopConversionProcessesMessage
    {
    }
}
