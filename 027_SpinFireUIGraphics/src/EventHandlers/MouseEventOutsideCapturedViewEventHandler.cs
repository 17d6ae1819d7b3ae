using HPS;
using SpinFire.Graphics;
using SpinFire.Graphics.EventHandlers;
using SpinFire.Graphics.Events;
using SpinFire.UI.Graphics.EventArguments;

namespace SpinFire.UI.Graphics.EventHandlers
{
    /// <summary>
    /// Handles mouse events that occur outside a captured view and forwards them to the
    /// subscribers of <see cref="MouseEventOutsideCapturedView"/>.
    /// </summary>
    public class MouseEventOutsideCapturedViewEventHandler : BaseEventHandler
    {
        public event System.EventHandler<MouseEventOutsideCapturedViewEventArgs> MouseEventOutsideCapturedView;

        public override System.IntPtr EventType => EventTypes.MouseEventOutsideCapturedView;

        /// <summary>
        /// Subscribes the event type to the event dispatcher.
        /// </summary>
        /// <param name="eventDispatcher"></param>
        public void Subscribe(EventDispatcher eventDispatcher)
        {
            base.Subscribe(eventDispatcher, EventType);
        }

        public override HandleResult Handle(Event inputEvent)
        {
            // Events of another type, or arriving while nobody subscribes, are reported unhandled
            // without building event args.
            if ( inputEvent is MouseEventOutsideCapturedViewEvent customEvent && MouseEventOutsideCapturedView != null )
            {
                var e = new MouseEventOutsideCapturedViewEventArgs(customEvent.MouseEvent, customEvent.CapturedGraphics3DView, customEvent.GetTimeStamp());
                MouseEventOutsideCapturedView?.Invoke(this, e);
                // Copies the subscribers' verdict back onto the dispatched event, so it sees the
                // same result as the return value below.
                customEvent.IsHandled.Value = e.IsHandled;
                // The last subscriber to set IsHandled decides, since all share one args instance.
                return e.IsHandled ? HandleResult.kHandled : HandleResult.kUnhandled;
            }
            return HandleResult.kUnhandled;
        }
    }
}
