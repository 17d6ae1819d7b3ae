/*
 * Base for custom HPS events; it passes the given event type identifier to HPS.Event.
 */
namespace SpinFire.Graphics.Events
{
    public abstract class BaseEvent : HPS.Event
    {
        protected BaseEvent(nint eventType)
            : base(eventType)
        {
        }
    }
}
