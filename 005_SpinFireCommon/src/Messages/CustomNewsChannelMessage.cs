/*
 * Empty class with no fields or state, so its type alone identifies it.
 */
namespace SpinFire.Common.Messages
{
    public class CustomNewsChannelMessage
    {
        public CustomNewsChannelMessage()
        {
        }
    }
}
