/*
 * Adds nothing to the popup base; only its type marks it for measurements.
 */
namespace SpinFire.Graphics.Messages
{
    public class UpdateMeasurementPopupMessage : UpdatePopupMessage
    {
        public UpdateMeasurementPopupMessage(bool showPopup, string contentString) : base(showPopup, contentString)
        {
        }
    }
}
