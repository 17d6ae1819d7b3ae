/*
 * An empty class; its type is the entire signal.
 */
namespace SpinFire.Graphics.Messages
{
    public class ResetChangeCounterMessage
    {
    }
}
