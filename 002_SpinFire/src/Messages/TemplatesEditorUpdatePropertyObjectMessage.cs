/*
 * Passes along a single untyped object, set once when constructed and read-only outside.
 */
namespace SpinFire.Messages
{
    public class TemplatesEditorUpdatePropertyObjectMessage
    {
        public object PropertyObject { get; private set; }

        public TemplatesEditorUpdatePropertyObjectMessage(object propertyObject)
        {
            PropertyObject = propertyObject;
        }
    }
}
