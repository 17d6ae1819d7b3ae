using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.License;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.ViewModels.Markups;
using CoordinateSystemModel = SpinFire.Graphics.Models.Markups.CoordinateSystemModel;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Base of the dialogs that place something by a position and an orientation (section planes,
    /// coordinate systems, transforms). It owns the two pickers, the list of coordinate systems the
    /// values are shown relative to, the pending-changes state and the OK/Cancel/Apply buttons.
    /// </summary>
    public abstract class PickPositionOrientationViewModel<T> : ValidatingScreen<T>, IPickParentViewModel
        where T : PickPositionOrientationViewModel<T>
    {
        protected readonly IEventAggregator _events;
        protected readonly InteractiveCanvas _interactiveCanvas;
        private RelativeCoordinateSystemViewModel _relativeTo;
        private bool _hasPendingChanges;

        public PickPositionViewModel PickPositionViewModel { get; protected set; }

        public PickOrientationViewModel PickOrientationViewModel { get; protected set; }

        public BindableCollection<RelativeCoordinateSystemViewModel> RelativeCoordinateSystemViewModels { get; } = new BindableCollection<RelativeCoordinateSystemViewModel>();

        public RelativeCoordinateSystemViewModel RelativeTo
        {
            get => _relativeTo;
            set
            {
                if (value == null || value == _relativeTo)
                {
                    return;
                }

                _relativeTo = value;
                NotifyOfPropertyChange(() => RelativeTo);
                PickPositionViewModel?.OnRelativeToChanged();
                PickOrientationViewModel?.OnRelativeToChanged();
                OnRelativeToChanged();
            }
        }

        public virtual bool IsAllowedToMakeChanges => true;

        public bool IsLicensed => ProductState.IsLicensed;

        public virtual bool NoValidationErrors => !HasErrorsByGroup();

        public CultureInfo CultureInfo => CultureInfo.CurrentCulture;

        public string LengthUnitAbbreviation => _interactiveCanvas.GraphicsModel.LengthUnitAbbreviation;

        public bool HasPendingChanges
        {
            get => _hasPendingChanges;
            set
            {
                _hasPendingChanges = value;
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        protected Window Window => GetView() as Window;

        public virtual void CheckForPendingChanges()
        {
            HasPendingChanges = PickPositionViewModel?.HasPendingChanges == true || PickOrientationViewModel?.HasPendingChanges == true;
        }

        public virtual void OnPick()
        {
            RefreshSettings();
        }

        public virtual void OnPickActivate(PickViewModel pickViewModel)
        {
        }

        public virtual void OnRelativeToChanged()
        {
        }

        public virtual void OnLanguageChanged()
        {
            PickPositionViewModel?.OnLanguageUpdated();
            PickOrientationViewModel?.OnLanguageUpdated();
        }

        public virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        public virtual void Apply()
        {
            PickPositionViewModel?.Apply();
            PickOrientationViewModel?.Apply();
            RefreshSettings();
        }

        public virtual void OK()
        {
            Apply();
            TryClose(true);
        }

        public virtual void Cancel()
        {
            TryClose(false);
        }

        /// <summary>
        /// Reloads both pickers from what is configured and recomputes the pending state.
        /// </summary>
        protected void RefreshSettings()
        {
            PickPositionViewModel?.RefreshSettings();
            PickOrientationViewModel?.RefreshSettings();
            CheckForPendingChanges();
        }

        protected virtual void UpdateUnits()
        {
            NotifyOfPropertyChange(() => LengthUnitAbbreviation);
            PickPositionViewModel?.NotifyOfOriginChanged();
        }

        protected virtual void OnWindowLoaded()
        {
        }

        protected virtual void RefreshRelativeCoordinateSystems()
        {
            RebuildRelativeCoordinateSystems();
        }

        /// <summary>
        /// Lists the coordinate systems of the 3D model and keeps the current choice where it is
        /// still listed.
        /// </summary>
        protected void RebuildRelativeCoordinateSystems()
        {
            RelativeCoordinateSystemViewModels.Clear();
            if (_interactiveCanvas.GraphicsModel is Graphics3DModel graphics3DModel)
            {
                RelativeCoordinateSystemViewModels.AddRange(graphics3DModel.MarkupsModel.CoordinateSystemsModel.MarkupModels
                    .OfType<CoordinateSystemModel>().Select(x => new RelativeCoordinateSystemViewModel(x)));
            }

            RelativeTo = RefreshRelativeCoordinateSystemViewModel(RelativeTo);
        }

        /// <summary>
        /// Returns the listed entry for the same coordinate system, or the first entry when it is
        /// no longer listed.
        /// </summary>
        protected RelativeCoordinateSystemViewModel RefreshRelativeCoordinateSystemViewModel(RelativeCoordinateSystemViewModel relativeCoordinateSystemViewModel)
        {
            return RelativeCoordinateSystemViewModels.FirstOrDefault(x => x.CoordinateSystemModel.Equals(relativeCoordinateSystemViewModel?.CoordinateSystemModel))
                   ?? RelativeCoordinateSystemViewModels.FirstOrDefault();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            UpdateUnits();
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            OnWindowLoaded();
        }

        protected PickPositionOrientationViewModel(IEventAggregator events, InteractiveCanvas interactiveCanvas)
        {
            _events = events;
            _interactiveCanvas = interactiveCanvas;
        }
    }
}
