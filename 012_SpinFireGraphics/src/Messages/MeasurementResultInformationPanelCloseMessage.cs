/*
 * Has no members, so only its type carries meaning.
 */
namespace SpinFire.Graphics.Messages
{
    public class MeasurementResultInformationPanelCloseMessage
    {
    }
}
