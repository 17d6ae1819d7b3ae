/*
 * Has no members; its type alone is the signal.
 */
namespace SpinFire.Graphics.Messages
{
    public class IncreaseChangeCounterMessage
    {
    }
}
