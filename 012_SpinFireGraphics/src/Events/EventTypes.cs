/*
 * Defines two fixed, distinct custom event type identifiers that tag IME composition events and
 * mouse events outside a captured view, exposed read-only.
 */
using System;

namespace SpinFire.Graphics.Events
{
    public static class EventTypes
    {
        private static readonly nint _customEventType_IMEComposition = new IntPtr(1);
        private static readonly nint _customEventType_MouseEventOutsideCapturedView = new IntPtr(2);

        public static nint IMEComposition => _customEventType_IMEComposition;

        public static nint MouseEventOutsideCapturedView => _customEventType_MouseEventOutsideCapturedView;
    }
}
