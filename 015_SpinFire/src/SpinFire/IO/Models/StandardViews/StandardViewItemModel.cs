/*
 * Describes one named standard view: a camera direction, the camera model that shows it, and flags
 * for read-only and for use by a layout. Key identifies the view in layout data. For a Custom
 * direction, Key is the Name with spaces removed, so "My View" gives "MyView". For any other
 * direction, Key is the enum name, so Front gives "Front" whatever the Name is. Equality compares
 * the name, the direction and the camera's settings, and ignores the two flags.
 */
using System;
using SpinFire.IO.Utilities;

namespace SpinFire.IO.Models.StandardViews
{
    public class StandardViewItemModel
    {
        #region Variables

        private string _name;
        private StandardViewsUtilities.CameraDirection _cameraDirection;
        private CameraModel _cameraModel;
        private bool _isReadOnly;
        private bool _isUsedByLayout;

        #endregion Variables

        #region Properties

        public String Key
        {
            // For a Custom view, a null Name makes Replace throw. Two Custom views whose names
            // differ only in spaces share one Key.
            get { return CameraDirection == StandardViewsUtilities.CameraDirection.Custom ? Name.Replace(" ", string.Empty) : CameraDirection.ToString(); }
        }

        public String Name
        {
            get { return _name; }
            set
            {
                _name = value;
            }
        }

        public StandardViewsUtilities.CameraDirection CameraDirection
        {
            get { return _cameraDirection; }
            set
            {
                _cameraDirection = value;
            }
        }

        public CameraModel CameraModel
        {
            get { return _cameraModel; }
            set
            {
                _cameraModel = value;
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }

        public bool IsUsedByLayout
        {
            get { return _isUsedByLayout; }
            set
            {
                _isUsedByLayout = value;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Two nulls count as equal and a single null does not. Otherwise Equals decides.
        /// </summary>
        public static bool AreEqual(StandardViewItemModel firstModel, StandardViewItemModel secondModel)
        {
            if (firstModel == null || secondModel == null)
                return firstModel == null && secondModel == null;

            return firstModel.Equals(secondModel);
        }

        /// <summary>
        /// Compares the Name, the direction, and the camera's look, projection and up values.
        /// IsReadOnly and IsUsedByLayout are ignored. Both items must have a non-null CameraModel,
        /// or the camera comparison throws.
        /// </summary>
        public override bool Equals(Object compareObject)
        {
            var compareModel = compareObject as StandardViewItemModel;

            // If parameter is null return false
            if (compareModel == null)
                return false;

            // Return true if the fields match
            return (compareModel.Name == Name) &&
                    compareModel.CameraDirection == CameraDirection &&
                    compareModel.CameraModel.LookDirection.Equals(CameraModel.LookDirection) &&
                    compareModel.CameraModel.Projection.Equals(CameraModel.Projection) &&
                    compareModel.CameraModel.UpDirection.Equals(CameraModel.UpDirection);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Methods
    }
}
