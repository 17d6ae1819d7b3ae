/*
 * Holds a standard view's camera as a look direction, an up direction and a projection type.
 * Setting LookDirection stores the value normalized and then calls the partial
 * OnCameraOrientationChanged hook. If no part of this partial class implements that hook, the C#
 * compiler drops the call. UpDirection and Projection are plain stores that never run the hook. A
 * new camera starts looking along the normalized (1,1,1) diagonal, with Y up and an orthographic
 * projection.
 */
using System;
using SpinFire.IO.Data.Utilities;
using SpinFire.IO.Options.Visualization;
using SpinFire.LinearAlgebra.Primitives;

namespace SpinFire.IO.Models.StandardViews
{
    public partial class CameraModel
    {
        #region Variables

        private Vector3D _lookDirection;
        private Vector3D _upDirection;
        private CameraProjection _projection;

        #endregion Variables

        #region Properties

        public Vector3D LookDirection
        {
            get { return _lookDirection; }
            set
            {
                // The incoming value is compared before it is normalized, against the stored
                // vector, which is already normalized.
                if (_lookDirection.Equals(value))
                    return;

                // The field only changes here or in the constructor, so the hook runs after the
                // stored direction has been updated.
                _lookDirection = value.Normalize();
                OnCameraOrientationChanged();
            }
        }

        public Vector3D UpDirection
        {
            get { return _upDirection; }
            set { _upDirection = value; }
        }

        public CameraProjection Projection
        {
            get { return _projection; }
            set
            {
                _projection = value;               
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        ///     Constructor.
        /// </summary>
        public CameraModel()
        {
            // Set the defaults
            _lookDirection = (new Vector3D(1, 1, 1)).Normalize();
            // Y is up unless a view sets another up direction.
            _upDirection = new Vector3D(0, 1, 0);
            // The constructor writes the field directly and so bypasses the setter, which is why
            // it raises the hook by hand.
            OnCameraOrientationChanged();

            // Orthographic is the default projection type
            Projection = CameraProjection.Orthographic;
        }

        #endregion Constructors

        /// <summary>
        /// Hook run after each change of the look direction.
        /// </summary>
        partial void OnCameraOrientationChanged();
    }
}
