/*
 * An empty class whose meaning rests on its type alone.
 */
namespace SpinFire.Graphics.Messages
{
    public class AngularUnitMessage
    {
    }
}
