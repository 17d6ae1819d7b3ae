/*
 * Handles HPS information events by wrapping the incoming event as an InformationEvent and storing
 * an Info record through EventHandlerManager. The record holds the current local time in the
 * culture's general format, the code and the message, and the event is always reported handled.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using System;

namespace SpinFire.Graphics.EventHandlers
{
    public class InformationEventHandler : BaseEventHandler
    {
        #region Properties

        public override IntPtr EventType => HPS.Object.ClassID<InformationEvent>();

        #endregion

        #region Methods

        public override HandleResult Handle(Event in_event)
        {
            var info = new InformationEvent(in_event);

            EventHandlerManager.AddEventToStorage(new EventHandlerModel(EventHandlerModel.EventType.Info, $"{DateTime.Now:G}", info.code.ToString(), info.message));

            return HandleResult.kHandled;
        }

        #endregion
    }
}
