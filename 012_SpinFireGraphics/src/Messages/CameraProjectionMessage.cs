/*
 * Carries one camera projection value, set in the constructor and read through a getter-only
 * property.
 */
using SpinFire.IO.Options.Visualization;

namespace SpinFire.Graphics.Messages
{
    public class CameraProjectionMessage
    {
        private readonly CameraProjection _cameraProjection;
        public CameraProjection CameraProjection => _cameraProjection;
        public CameraProjectionMessage(CameraProjection cameraProjection)
        {
            this._cameraProjection = cameraProjection;
        }
    }
}
