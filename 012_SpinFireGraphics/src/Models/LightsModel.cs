namespace SpinFire.Graphics.Models
{
    using System;
    using HPS;

    /// <summary>
    /// A model of lights to add to a view to nicely show the loaded assembly.
    /// </summary>
    public class LightsModel : IDisposable
    {
        /// <summary>
        /// Both light keys are kept so that Dispose can remove the lights this model inserted.
        /// </summary>
        private readonly DistantLightKey _distantLight1Key;
        private readonly DistantLightKey _distantLight2Key;
        private bool _disposed = false;

        /// <summary>
        /// Dispose method
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
                return;

            // On the finalizer path the HPS keys are left untouched.
            if (disposing)
            {
                // Remove the inserted lights, then dispose of resources held by this instance.
                _distantLight1Key.Delete();
                _distantLight2Key.Delete();
                _distantLight1Key.Dispose();
                _distantLight2Key.Dispose();
            }

            // Flag that this instance has been disposed.
            this._disposed = true;
        }

        /// <summary>
        ///  Dispose method
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Define our lights.
        /// </summary>
        public LightsModel(SegmentKey segmentKey)
        {
            // Camera-relative lights keep their directions in camera space, so the lighting
            // follows the view as it rotates.
            var lightKit = new DistantLightKit().SetCameraRelative(true);
            lightKit.SetDirection(new Vector(1f, 1f, -1f));
            _distantLight1Key = segmentKey.InsertDistantLight(lightKit);
            // The same kit is reused with only the direction changed, so both lights stay
            // camera-relative.
            lightKit.SetDirection(new Vector(-1f, -1f, -1f));
            _distantLight2Key = segmentKey.InsertDistantLight(lightKit);

            segmentKey.GetMaterialMappingControl().SetLightColor(new RGBAColor(0.3f, 0.3f, 0.3f));
            segmentKey.GetMaterialMappingControl().SetAmbientLightColor(new RGBAColor(0.5f, 0.5f, 0.5f));
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        ~LightsModel()
        {
            // Do not re-create Dispose clean-up code here.
            this.Dispose(false);
        }
    }
}
