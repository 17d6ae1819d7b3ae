/*
 * Carries no fields; receivers learn everything from the type itself.
 */
namespace SpinFire.Messages
{
    public class TemplatesEditorUpdateDisplayNameMessage
    {
        public TemplatesEditorUpdateDisplayNameMessage()
        {
        }
    }
}
