using System.Windows;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.Viewer.Interfaces;
using static SpinFire.UI.Graphics.Utilities.CoordinateUtilities;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Edits the X, Y or Z axis direction of an orientation. The fields hold vectors in global
    /// coordinates; the public axis properties show them relative to the chosen coordinate system.
    /// </summary>
    public class PickOrientationViewModel : PickViewModel
    {
        private Axis _changingAxis;

        /// <summary>
        /// _x1.._z1 belong to the X axis, _x2.._z2 to Y, _x3.._z3 to Z, all in global coordinates.
        /// </summary>
        private float _x1;
        private float _y1;
        private float _z1;
        private float _x2;
        private float _y2;
        private float _z2;
        private float _x3;
        private float _y3;
        private float _z3;

        public IOrientation ConfiguredOrientation { get; set; }

        public Axis SelectedAxisOrientation
        {
            get => _changingAxis;
            set
            {
                // Setting the same axis again does nothing, so ChangingAxis is not written and no
                // notifications are raised.
                if (_changingAxis != value)
                {
                    _changingAxis = value;
                    UpdateChangingAxis();
                    NotifyOfPropertyChange(() => SelectedAxisOrientation);
                    NotifyOfPropertyChange(() => PickAxisDescription);
                }
            }
        }

        public string PickAxisDescription
        {
            get
            {
                return string.Format(
                    Application.Current.TryFindResource("ClickThePickButtonToAlignTheAxisWithAnElementInTheScene")
                        .ToString(), Application.Current
                        .TryFindResource(SelectedAxisOrientation + "LowCase"));
            }
        }

        public float XAxisX
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorX(_x1, _y1, _z1);
            // The other two components are read back in relative terms so that all three go
            // through the same relative-to-global conversion together.
            set => SetXAxis(value, XAxisY, XAxisZ);
        }

        /// <summary>
        /// Compares the stored global value with the configured one, not the relative value shown,
        /// so changing the reference system alone never marks a change.
        /// </summary>
        public bool XAxisXHasPendingChanges => !Math3DUtilities.Equal(_x1, ConfiguredOrientation.XAxisX);

        public float XAxisY
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorY(_x1, _y1, _z1);
            set => SetXAxis(XAxisX, value, XAxisZ);
        }

        public bool XAxisYHasPendingChanges => !Math3DUtilities.Equal(_y1, ConfiguredOrientation.XAxisY);

        public float XAxisZ
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorZ(_x1, _y1, _z1);
            set => SetXAxis(XAxisX, XAxisY, value);
        }

        public bool XAxisZHasPendingChanges => !Math3DUtilities.Equal(_z1, ConfiguredOrientation.XAxisZ);

        /// <summary>
        /// An axis counts here only while it is the selected axis; the per-component flags below
        /// cover the others anyway.
        /// </summary>
        public bool XAxisOrientationHasPendingChanges =>
            SelectedAxisOrientation == Axis.X && (XAxisXHasPendingChanges || XAxisYHasPendingChanges ||
                                                  XAxisZHasPendingChanges);

        public float YAxisX
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorX(_x2, _y2, _z2);
            set => SetYAxis(value, YAxisY, YAxisZ);
        }

        public bool YAxisXHasPendingChanges => !Math3DUtilities.Equal(_x2, ConfiguredOrientation.YAxisX);

        public float YAxisY
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorY(_x2, _y2, _z2);
            set => SetYAxis(YAxisX, value, YAxisZ);
        }

        public bool YAxisYHasPendingChanges => !Math3DUtilities.Equal(_y2, ConfiguredOrientation.YAxisY);

        public float YAxisZ
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorZ(_x2, _y2, _z2);
            set => SetYAxis(YAxisX, YAxisY, value);
        }

        public bool YAxisZHasPendingChanges => !Math3DUtilities.Equal(_z2, ConfiguredOrientation.YAxisZ);

        public bool YAxisOrientationHasPendingChanges =>
            SelectedAxisOrientation == Axis.Y && (YAxisXHasPendingChanges || YAxisYHasPendingChanges ||
                                                  YAxisZHasPendingChanges);

        public float ZAxisX
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorX(_x3, _y3, _z3);
            set => SetZAxis(value, ZAxisY, ZAxisZ);
        }

        public bool ZAxisXHasPendingChanges => !Math3DUtilities.Equal(_x3, ConfiguredOrientation.ZAxisX);

        public float ZAxisY
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorY(_x3, _y3, _z3);
            set => SetZAxis(ZAxisX, value, ZAxisZ);
        }

        public bool ZAxisYHasPendingChanges => !Math3DUtilities.Equal(_y3, ConfiguredOrientation.ZAxisY);

        public float ZAxisZ
        {
            get => RelativeTo.CoordinateSystemModel.GetRelativeVectorZ(_x3, _y3, _z3);
            set => SetZAxis(ZAxisX, ZAxisY, value);
        }

        public bool ZAxisZHasPendingChanges => !Math3DUtilities.Equal(_z3, ConfiguredOrientation.ZAxisZ);

        public bool ZAxisOrientationHasPendingChanges =>
            SelectedAxisOrientation == Axis.Z && (ZAxisXHasPendingChanges || ZAxisYHasPendingChanges ||
                                                  ZAxisZHasPendingChanges);

        /// <summary>
        /// Only the relative view changes when the reference system changes; the stored global
        /// vectors stay the same.
        /// </summary>
        public override void OnRelativeToChanged()
        {
            NotifyOfPropertyChange(() => XAxisX);
            NotifyOfPropertyChange(() => XAxisY);
            NotifyOfPropertyChange(() => XAxisZ);
            NotifyOfPropertyChange(() => YAxisX);
            NotifyOfPropertyChange(() => YAxisY);
            NotifyOfPropertyChange(() => YAxisZ);
            NotifyOfPropertyChange(() => ZAxisX);
            NotifyOfPropertyChange(() => ZAxisY);
            NotifyOfPropertyChange(() => ZAxisZ);
        }

        public void UpdateChangingAxis()
        {
            ConfiguredOrientation.ChangingAxis = _changingAxis;
        }

        /// <summary>
        /// The axis is selected first so the vector is stored and later applied on the right axis.
        /// </summary>
        public void SetOrientation(Axis axis, float x, float y, float z)
        {
            SelectedAxisOrientation = axis;
            switch (axis)
            {
                case Axis.X:
                    SetXAxis(x, y, z);
                    break;
                case Axis.Y:
                    SetYAxis(x, y, z);
                    break;
                case Axis.Z:
                    SetZAxis(x, y, z);
                    break;
            }
        }

        /// <summary>
        /// A component is written only when it differs within Math3DUtilities tolerance, and
        /// pending changes are checked only when something was written.
        /// </summary>
        private void SetXAxis(float x, float y, float z)
        {
            var globalX = RelativeTo.CoordinateSystemModel.GetGlobalVectorX(x, y, z);
            var globalY = RelativeTo.CoordinateSystemModel.GetGlobalVectorY(x, y, z);
            var globalZ = RelativeTo.CoordinateSystemModel.GetGlobalVectorZ(x, y, z);

            var hasPendingChanges = false;
            if (!Math3DUtilities.Equal(_x1, globalX))
            {
                _x1 = globalX;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_y1, globalY))
            {
                _y1 = globalY;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_z1, globalZ))
            {
                _z1 = globalZ;
                hasPendingChanges = true;
            }

            if (hasPendingChanges)
            {
                CheckForPendingChanges();
            }
        }

        private void SetYAxis(float x, float y, float z)
        {
            var globalX = RelativeTo.CoordinateSystemModel.GetGlobalVectorX(x, y, z);
            var globalY = RelativeTo.CoordinateSystemModel.GetGlobalVectorY(x, y, z);
            var globalZ = RelativeTo.CoordinateSystemModel.GetGlobalVectorZ(x, y, z);

            var hasPendingChanges = false;
            if (!Math3DUtilities.Equal(_x2, globalX))
            {
                _x2 = globalX;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_y2, globalY))
            {
                _y2 = globalY;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_z2, globalZ))
            {
                _z2 = globalZ;
                hasPendingChanges = true;
            }

            if (hasPendingChanges)
            {
                CheckForPendingChanges();
            }
        }

        private void SetZAxis(float x, float y, float z)
        {
            var globalX = RelativeTo.CoordinateSystemModel.GetGlobalVectorX(x, y, z);
            var globalY = RelativeTo.CoordinateSystemModel.GetGlobalVectorY(x, y, z);
            var globalZ = RelativeTo.CoordinateSystemModel.GetGlobalVectorZ(x, y, z);

            var hasPendingChanges = false;
            if (!Math3DUtilities.Equal(_x3, globalX))
            {
                _x3 = globalX;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_y3, globalY))
            {
                _y3 = globalY;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_z3, globalZ))
            {
                _z3 = globalZ;
                hasPendingChanges = true;
            }

            if (hasPendingChanges)
            {
                CheckForPendingChanges();
            }
        }

        /// <summary>
        /// Any differing component on any axis sets HasPendingChanges, even on axes that Apply will
        /// not write.
        /// </summary>
        protected internal void CheckForPendingChanges()
        {
            HasPendingChanges =
                XAxisOrientationHasPendingChanges ||
                YAxisOrientationHasPendingChanges ||
                ZAxisOrientationHasPendingChanges ||
                XAxisXHasPendingChanges ||
                XAxisYHasPendingChanges ||
                XAxisZHasPendingChanges ||
                YAxisXHasPendingChanges ||
                YAxisYHasPendingChanges ||
                YAxisZHasPendingChanges ||
                ZAxisXHasPendingChanges ||
                ZAxisYHasPendingChanges ||
                ZAxisZHasPendingChanges;
        }

        /// <summary>
        /// Only the selected axis is written to the configured orientation; edits on the other axes
        /// are not applied.
        /// </summary>
        public virtual void Apply()
        {
            switch (SelectedAxisOrientation)
            {
                case Axis.X:
                    ConfiguredOrientation.SetXAxis(_x1, _y1, _z1);
                    break;
                case Axis.Y:
                    ConfiguredOrientation.SetYAxis(_x2, _y2, _z2);
                    break;
                case Axis.Z:
                    ConfiguredOrientation.SetZAxis(_x3, _y3, _z3);
                    break;
            }
        }

        /// <summary>
        /// Throws away unapplied edits by reloading all nine values from the configured
        /// orientation, then clears the pending flag by re-checking.
        /// </summary>
        public void RefreshSettings()
        {
            _x1 = ConfiguredOrientation.XAxisX;
            _y1 = ConfiguredOrientation.XAxisY;
            _z1 = ConfiguredOrientation.XAxisZ;
            _x2 = ConfiguredOrientation.YAxisX;
            _y2 = ConfiguredOrientation.YAxisY;
            _z2 = ConfiguredOrientation.YAxisZ;
            _x3 = ConfiguredOrientation.ZAxisX;
            _y3 = ConfiguredOrientation.ZAxisY;
            _z3 = ConfiguredOrientation.ZAxisZ;
            NotifyAxisChanges();
            CheckForPendingChanges();
        }

        public void NotifyAxisChanges()
        {
            NotifyOfPropertyChange(() => XAxisX);
            NotifyOfPropertyChange(() => XAxisY);
            NotifyOfPropertyChange(() => XAxisZ);
            NotifyOfPropertyChange(() => YAxisX);
            NotifyOfPropertyChange(() => YAxisY);
            NotifyOfPropertyChange(() => YAxisZ);
            NotifyOfPropertyChange(() => ZAxisX);
            NotifyOfPropertyChange(() => ZAxisY);
            NotifyOfPropertyChange(() => ZAxisZ);
        }

        public override void OnLanguageUpdated()
        {
            base.OnLanguageUpdated();
            NotifyOfPropertyChange(() => PickAxisDescription);
        }

        public PickOrientationViewModel(Interactive3DCanvas interactive3DCanvas,
            IPickParentViewModel pickParentViewModel, IOrientation configuredOrientation, object pickOperatorTarget,
            PickTargetObject[] pickTargetObjects) : base(interactive3DCanvas, pickParentViewModel, pickOperatorTarget,
            pickTargetObjects)
        {
            ConfiguredOrientation = configuredOrientation;
            // Runs after ConfiguredOrientation is set, in case the rebuild reads it.
            RebuildPickTargetObjectDictionary();
        }

        public PickOrientationViewModel(Interactive3DCanvas interactive3DCanvas,
            IPickParentViewModel pickParentViewModel, object pickOperatorTarget, params PickTargetObject[] pickTargetObjects)
            : this(interactive3DCanvas, pickParentViewModel, (IOrientation)pickOperatorTarget, pickOperatorTarget,
                pickTargetObjects)
        {
        }
    }
}
