/*
 * Carries the 2D offset of a grip move to event subscribers, taking the x and y parts of an HPS
 * Vector and dropping any z part.
 */
using HPS;
using EventArgs = System.EventArgs;

namespace SpinFire.UI.Graphics.EventArguments
{
    /// <summary>
    /// EventArgs class for use in tracking the 'Grip2DMoved' events
    /// </summary>
    public class Grip2DMovedEventArgs : EventArgs
    {
        private float _deltaX;
        private float _deltaY;

        public float DeltaX
        {
            get => _deltaX;
            set => _deltaX = value;
        }

        public float DeltaY
        {
            get => _deltaY;
            set => _deltaY = value;
        }

        /// <summary>
        /// Both deltas stay writable after construction, so a handler can change them.
        /// </summary>
        public Grip2DMovedEventArgs ( Vector delta )
        {
            DeltaX = delta.x;
            DeltaY = delta.y;
        }
    }
}
