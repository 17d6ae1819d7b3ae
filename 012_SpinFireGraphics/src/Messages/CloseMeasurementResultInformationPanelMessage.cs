/*
 * Has no members, so its type is all it conveys.
 */
namespace SpinFire.Graphics.Messages
{
    public class CloseMeasurementResultInformationPanelMessage
    {
    }
}
