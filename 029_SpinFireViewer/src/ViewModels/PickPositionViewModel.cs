/*
 * Edits the origin position of an IOrigin, keeping a working copy in global coordinates and in the
 * default length unit. Getters convert that copy into the RelativeTo frame and then into the
 * user's active unit, and setters reverse both steps in the opposite order. Changes are compared
 * with tolerance against ConfiguredPosition to drive HasPendingChanges, RefreshSettings reloads
 * the copy, and Apply writes all three coordinates back.
 */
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
    public class PickPositionViewModel : PickViewModel
    {
        /// <summary>
        /// Working origin in global coordinates and the default length unit.
        /// </summary>
        private float _positionX;
        private float _positionY;
        private float _positionZ;

        public IOrigin ConfiguredPosition { get; set; }

        public string LengthUnitAbbreviation => _interactive3DCanvas.Graphics3DModel.LengthUnitAbbreviation;

        // We need to convert the default to active unit as configured by the user settings.
        public float OriginX
        {
            // The frame conversion runs first in default units, then the result is converted to
            // the active unit and cast to float.
            get => (float)_interactive3DCanvas.Graphics3DModel.ConvertLengthFromDefaultToActiveUnit(RelativeTo
                .CoordinateSystemModel.GetRelativePositionX(_positionX, _positionY, _positionZ));
            // The other two components are passed in their displayed form, so all three arguments
            // share the active unit and relative frame.
            set => SetOrigin(value, OriginY, OriginZ);
        }

        /// <summary>
        /// Compares global, default-unit values, so changing the active unit or RelativeTo alone
        /// never marks the origin as pending.
        /// </summary>
        public bool OriginXHasPendingChanges => !Math3DUtilities.Equal(_positionX, ConfiguredPosition.OriginX);

        public float OriginY
        {
            get => (float)_interactive3DCanvas.Graphics3DModel.ConvertLengthFromDefaultToActiveUnit(RelativeTo
                .CoordinateSystemModel.GetRelativePositionY(_positionX, _positionY, _positionZ));
            set => SetOrigin(OriginX, value, OriginZ);
        }

        public bool OriginYHasPendingChanges => !Math3DUtilities.Equal(_positionY, ConfiguredPosition.OriginY);

        public float OriginZ
        {
            get => (float)_interactive3DCanvas.Graphics3DModel.ConvertLengthFromDefaultToActiveUnit(RelativeTo
                .CoordinateSystemModel.GetRelativePositionZ(_positionX, _positionY, _positionZ));
            set => SetOrigin(OriginX, OriginY, value);
        }
        public bool OriginZHasPendingChanges => !Math3DUtilities.Equal(_positionZ, ConfiguredPosition.OriginZ);

        public void NotifyOfOriginChanged()
        {
            NotifyOfPropertyChange(() => OriginX);
            NotifyOfPropertyChange(() => OriginY);
            NotifyOfPropertyChange(() => OriginZ);
        }

        /// <summary>
        /// A new reference frame changes only the displayed projections, so just the three origin
        /// properties are re-raised.
        /// </summary>
        public override void OnRelativeToChanged()
        {
            NotifyOfOriginChanged();
        }

        /// <summary>
        /// Reverses the getter order: active unit to default unit first, then relative to global;
        /// each component is replaced only if it differs beyond tolerance, and no notification is
        /// raised here.
        /// </summary>
        private void SetOrigin(float x, float y, float z)
        {
            var actualX = _interactive3DCanvas.Graphics3DModel.ConvertLengthFromActiveToDefaultUnit(x);
            var actualY = _interactive3DCanvas.Graphics3DModel.ConvertLengthFromActiveToDefaultUnit(y);
            var actualZ = _interactive3DCanvas.Graphics3DModel.ConvertLengthFromActiveToDefaultUnit(z);

            var globalX = RelativeTo.CoordinateSystemModel.GetGlobalPositionX(actualX, actualY, actualZ);
            var globalY = RelativeTo.CoordinateSystemModel.GetGlobalPositionY(actualX, actualY, actualZ);
            var globalZ = RelativeTo.CoordinateSystemModel.GetGlobalPositionZ(actualX, actualY, actualZ);

            var hasPendingChanges = false;
            if (!Math3DUtilities.Equal(_positionX, globalX))
            {
                _positionX = globalX;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_positionY, globalY))
            {
                _positionY = globalY;
                hasPendingChanges = true;
            }

            if (!Math3DUtilities.Equal(_positionZ, globalZ))
            {
                _positionZ = globalZ;
                hasPendingChanges = true;
            }

            if (hasPendingChanges)
            {
                CheckForPendingChanges();
            }
        }

        /// <summary>
        /// True while any of the three global components differs from ConfiguredPosition.
        /// </summary>
        protected internal void CheckForPendingChanges()
        {
            HasPendingChanges = OriginXHasPendingChanges || OriginYHasPendingChanges || OriginZHasPendingChanges;
        }

        /// <summary>
        /// Writes all three components, whether or not each one changed.
        /// </summary>
        public virtual void Apply()
        {
            ConfiguredPosition.SetOrigin(_positionX, _positionY, _positionZ);
        }

        /// <summary>
        /// Drops edits by reloading the working origin from ConfiguredPosition, then refreshes
        /// bindings and the pending flag.
        /// </summary>
        public void RefreshSettings()
        {
            _positionX = ConfiguredPosition.OriginX;
            _positionY = ConfiguredPosition.OriginY;
            _positionZ = ConfiguredPosition.OriginZ;
            NotifyOfOriginChanged();
            CheckForPendingChanges();
        }

        /// <summary>
        /// The working origin stays at zero until RefreshSettings is called.
        /// </summary>
        public PickPositionViewModel(Interactive3DCanvas interactive3DCanvas, IPickParentViewModel pickParentViewModel,
            IOrigin configuredPosition, object pickOperatorTarget, PickTargetObject[] pickTargetObjects) : base(
            interactive3DCanvas, pickParentViewModel, pickOperatorTarget, pickTargetObjects)
        {
            ConfiguredPosition = configuredPosition;
            RebuildPickTargetObjectDictionary();
        }


        /// <summary>
        /// Uses the pick target itself as the origin; the cast throws InvalidCastException if it
        /// does not implement IOrigin.
        /// </summary>
        public PickPositionViewModel(Interactive3DCanvas interactive3DCanvas, IPickParentViewModel pickParentViewModel,
            object pickOperatorTarget, params PickTargetObject[] pickTargetObjects) : this(interactive3DCanvas,
            pickParentViewModel, (IOrigin)pickOperatorTarget, pickOperatorTarget, pickTargetObjects)
        {
        }
    }
}
