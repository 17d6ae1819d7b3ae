/*
 * An empty class whose meaning lies only in its type.
 */
namespace SpinFire.Graphics.Messages
{
    public class LengthUnitMessage
    {
    }
}
