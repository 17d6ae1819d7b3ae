/*
 * Has no members, so it conveys only its type.
 */
namespace SpinFire.Graphics.Messages
{
    public class SectionAdd2DDocumentMessage
    {
    }
}
