/*
 * Handles HPS error events by wrapping the incoming event as an ErrorEvent and storing an Error
 * record through EventHandlerManager. The record holds the current local time in the culture's
 * general format, the code and the message, and the event is always reported handled.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using System;

namespace SpinFire.Graphics.EventHandlers
{
    public class ErrorEventHandler : BaseEventHandler
    {
        #region Properties

        public override IntPtr EventType => HPS.Object.ClassID<ErrorEvent>();

        #endregion

        #region Methods

        public override HandleResult Handle(Event in_event)
        {
            var error = new ErrorEvent(in_event);

            EventHandlerManager.AddEventToStorage(new EventHandlerModel(EventHandlerModel.EventType.Error, $"{DateTime.Now:G}", error.code.ToString(), error.message));

            return HandleResult.kHandled;
        }

        #endregion
    }
}
