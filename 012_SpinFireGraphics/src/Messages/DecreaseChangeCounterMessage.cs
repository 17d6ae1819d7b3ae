/*
 * Has no members; only its type distinguishes it.
 */
namespace SpinFire.Graphics.Messages
{
    public class DecreaseChangeCounterMessage
    {
    }
}
