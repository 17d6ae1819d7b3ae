/*
 * Has no members; receiving its type is the whole signal.
 */
namespace SpinFire.Graphics.Messages
{
    public class CloseMeasurementInformationPanelMessage
    {
    }
}
