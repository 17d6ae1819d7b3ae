/*
 * An empty class, meaningful only through its distinct type.
 */
namespace SpinFire.Graphics.Messages
{
    public class CloseMeasurementInformationPanelOnlyMessage
    {
    }
}
