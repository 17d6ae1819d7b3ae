/*
 * Empty apart from its constructor; the type alone carries meaning.
 */
namespace SpinFire.Messages
{
    public class TemplatesEditorUpdatePageMessage
    {
        public TemplatesEditorUpdatePageMessage()
        {
        }
    }
}
