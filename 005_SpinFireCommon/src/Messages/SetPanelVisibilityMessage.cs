/*
 * Carries the same panel type and visibility as its base class, under a distinct message type.
 */
namespace SpinFire.Common.Messages
{
    public class SetPanelVisibilityMessage : UpdatePanelVisibilityMessage
    {
        public SetPanelVisibilityMessage(PanelType type, bool isVisible) : base(type, isVisible)
        {
        }
    }
}
