/*
 * Defines two immutable event payloads: one carries the 3D vector a camera moved by, and the other
 * carries a new activation state. Each value is set once in its constructor and only read
 * afterwards.
 */
using System;
using System.Windows.Media.Media3D;


namespace SpinFire.Viewer.EventArguments
{
    public class CameraMovedEventArgs : EventArgs
    {
        #region private fields

        /// <summary>
        /// Vector3D is a struct, so these args hold their own copy of the delta passed in.
        /// </summary>
        private readonly Vector3D delta;
        #endregion

        #region public properties

        public Vector3D Delta
        {
            get
            {
                return this.delta;
            }
        }
        #endregion

        public CameraMovedEventArgs(Vector3D delta)
        {
            this.delta = delta;
        }
    }

    public class ActivatedChangedEventArgs : EventArgs
    {
        #region private fields

        private readonly bool isActivated;
        #endregion

        #region public properties

        public bool IsActivated
        {
            get
            {
                return this.isActivated;
            }
        }
        #endregion

        public ActivatedChangedEventArgs(bool isActivated)
        {
            this.isActivated = isActivated;
        }
    }
}
