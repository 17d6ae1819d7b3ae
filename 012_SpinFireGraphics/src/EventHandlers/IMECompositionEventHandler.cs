/*
 * Routes custom IME composition events to an injected IIMECompositionEventHandler, passing the
 * composition result string and the current composition string. Subscribe hands the dispatcher
 * this handler's event type, the custom IMEComposition identifier. Handle reports the event
 * handled only when it is an IMECompositionEvent and the injected callback returns true; otherwise
 * it reports not handled.
 */
using HPS;
using SpinFire.Graphics.Events;
using SpinFire.Graphics.Interfaces;

namespace SpinFire.Graphics.EventHandlers
{
    public class IMECompositionEventHandler : BaseEventHandler
    {
        #region Fields

        protected readonly IIMECompositionEventHandler _imeCompositionEventHandler;

        #endregion

        #region Properties

        public override System.IntPtr EventType => EventTypes.IMEComposition;

        #endregion

        #region Methods

        protected bool Handle(IMECompositionEvent imeCompositionEvent)
        {
            return _imeCompositionEventHandler.OnIMEComposition(imeCompositionEvent.CompositionResult, imeCompositionEvent.Composition);
        }

        public void Subscribe(EventDispatcher eventDispatcher)
        {
            Subscribe(eventDispatcher, EventType);
        }

        public override HandleResult Handle(Event in_event)
        {
            // Events of any other type fall through to kNotHandled without the callback being
            // called.
            if ((in_event is IMECompositionEvent imeCompositionEvent) && Handle(imeCompositionEvent))
            {
                return HandleResult.kHandled;
            }
            return HandleResult.kNotHandled;
        }

        #endregion

        #region Constructor

        public IMECompositionEventHandler(IIMECompositionEventHandler imeCompositionEventHandler)
        {
            _imeCompositionEventHandler = imeCompositionEventHandler;
        }

        #endregion
    }
}
