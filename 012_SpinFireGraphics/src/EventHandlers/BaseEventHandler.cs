/*
 * Base for HPS event handlers that each report the event type they handle; disposal runs at most
 * once, shutting the handler down before the base disposal.
 */
using SpinFire.Graphics.Interfaces;
using System;

namespace SpinFire.Graphics.EventHandlers
{
    public abstract class BaseEventHandler : HPS.EventHandler, IEventHandler
    {
        private bool _disposed;

        public abstract IntPtr EventType { get; }

        public sealed override void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            base.Shutdown();
            GC.SuppressFinalize(this);  
            _disposed = true;
            base.Dispose();
        }
    }
}
