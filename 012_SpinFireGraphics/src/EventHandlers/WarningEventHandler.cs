/*
 * Handles HPS warning events by wrapping the incoming event as a WarningEvent and storing a
 * Warning record through EventHandlerManager. The record holds the current local time in the
 * culture's general format, the code and the message, and the event is always reported handled.
 */
using HPS;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Models;
using System;

namespace SpinFire.Graphics.EventHandlers
{
    public class WarningEventHandler : BaseEventHandler
    {
        #region Properties

        public override IntPtr EventType => HPS.Object.ClassID<HPS.WarningEvent>();

        #endregion

        #region Methods

        public override HandleResult Handle(Event inEvent)
        {
            var warning = new HPS.WarningEvent(inEvent);

            EventHandlerManager.AddEventToStorage(new EventHandlerModel(EventHandlerModel.EventType.Warning, $"{DateTime.Now:G}", warning.code.ToString(), warning.message));

            return HandleResult.kHandled;
        }

        #endregion
    }
}
