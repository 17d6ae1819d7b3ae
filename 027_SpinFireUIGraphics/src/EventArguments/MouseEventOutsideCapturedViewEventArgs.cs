/*
 * Packages a mouse event that happened outside a captured 3D view, with that view and a time
 * stamp, for subscribers; only IsHandled can change after construction.
 */
using HPS;
using SpinFire.Graphics;
using EventArgs = System.EventArgs;

namespace SpinFire.UI.Graphics.EventArguments
{
    /// <summary>
    /// EventArgs class for use in tracking the 'MouseEventOutsideCapturedView' events
    /// </summary>
    public class MouseEventOutsideCapturedViewEventArgs : EventArgs
    {
        private readonly MouseEvent _mouseEvent;
        private readonly Graphics3DView _capturedGraphics3dView;
        private readonly double _timeStamp;

        private bool _isHandled;

        public MouseEvent MouseEvent => _mouseEvent;
        public Graphics3DView CapturedGraphics3DView => _capturedGraphics3dView;
        public double TimeStamp => _timeStamp;

        /// <summary>
        /// Starts false; a subscriber sets it to true to claim the event, and the dispatching
        /// handler copies it back to the source event and reports kHandled.
        /// </summary>
        public bool IsHandled { get => _isHandled; set => _isHandled = value; }

        public MouseEventOutsideCapturedViewEventArgs ( MouseEvent mouseEvent, Graphics3DView capturedGraphics3DView, double timeStamp ) : base ( ) 
        { 
            _mouseEvent = mouseEvent;
            _capturedGraphics3dView = capturedGraphics3DView;
            _timeStamp = timeStamp;
        }
    }
}
