/*
 * Has no members, so its type alone is the signal.
 */
namespace SpinFire.Graphics.Messages
{
    public class WeightUnitMessage
    {
    }
}
