/*
 * Has no members, so its type is the whole message.
 */
namespace SpinFire.Messages
{
    public class TemplatesEditorDeleteMessage
    {
        public TemplatesEditorDeleteMessage()
        {
        }
    }
}
