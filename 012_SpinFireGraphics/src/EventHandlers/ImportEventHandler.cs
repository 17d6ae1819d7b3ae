/*
 * Reacts to HPS import status events. When memory optimization was enabled at construction and the
 * status message is a rooted file path, it runs MemoryOptimizer.Optimize. The status event is only
 * wrapped when the flag is on, and every event is reported handled, whether or not optimization
 * ran.
 */
using HPS;
using SpinFire.Common.Utilities;
using SpinFire.Graphics.Utilities;
using System;
using System.IO;

namespace SpinFire.Graphics.EventHandlers
{
    public class ImportEventHandler : BaseEventHandler
    {
        #region Fields
        private readonly bool _optimizeMemory;
        #endregion
        public override IntPtr EventType => HPS.Object.ClassID<ImportStatusEvent>();

        #region Public methods
        public override HandleResult Handle(Event in_event)
        {
            if (_optimizeMemory && Path.IsPathRooted(new ImportStatusEvent(in_event).import_status_message))
                MemoryOptimizer.Optimize();

            return HandleResult.kHandled;
        }

        public ImportEventHandler(bool optimizeMemory)
        {
            _optimizeMemory = optimizeMemory;
        }
        #endregion
    }
}
