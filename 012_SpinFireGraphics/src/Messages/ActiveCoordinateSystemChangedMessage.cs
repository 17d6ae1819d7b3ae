/*
 * Has no members; its type alone is what it conveys.
 */
namespace SpinFire.Graphics.Messages
{
    public class ActiveCoordinateSystemChangedMessage
    {
    }
}
