/*
 * Presents a color bar for analysis results as a Caliburn.Micro screen. Its marker positions and
 * marker colors are read from and written straight into the ColorBar settings object of the
 * graphics model given to the constructor. Each color comes as a Color property that writes the
 * settings and a Brush wrapper that converts to and from SolidColorBrush for binding. Activation
 * cancels canvas measurements and subscribes to the event aggregator, and deactivation saves the
 * window position, publishes a cancel-measurements message and unsubscribes. When the view loads,
 * a saved window position is restored, or else the window is centered.
 */
using Caliburn.Micro;
using SpinFire.Controls.DialogManager;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Views.Serialization;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SpinFire.Viewer.ViewModels.Analysis
{
    public class AnalysisResultsViewModel : Screen, IAnalysisResultsViewModel
    {
        private readonly IEventAggregator _events;
        /// <summary>
        /// Every marker and color property reads and writes this object, so edits land in the
        /// model's user view data rather than in this view model.
        /// </summary>
        private readonly ColorBarAnalysisData _cbAnalysisGraphicsSettings;
        protected readonly Interactive3DCanvas _interactive3DCanvas;

        private Window _wnd;
        /// <summary>
        /// Guards OnLocationChanged, so the window position is captured only between OnViewLoaded
        /// and OnDeactivate.
        /// </summary>
        private bool IsViewLoaded { get; set; }
        /// <summary>
        /// Null until a position is known, and both this and WindowLeft must have values for manual
        /// placement to be used.
        /// </summary>
        public double? WindowTop { get; set; }
        public double? WindowLeft { get; set; }
        public float LowerMarker => _cbAnalysisGraphicsSettings.LowerMarker;
        public float MiddleMarker => _cbAnalysisGraphicsSettings.MiddleMarker;
        public float LowerMiddleMarker => _cbAnalysisGraphicsSettings.LowerMiddleMarker;
        public float UpperMarker => _cbAnalysisGraphicsSettings.UpperMarker;
        public float UpperMiddleMarker => _cbAnalysisGraphicsSettings.UpperMiddleMarker;

        private bool _gradientChecked;

        public virtual bool IsGradientChecked
        {
            get => _gradientChecked;
            // The setter raises no change notification, so bound views are not told of changes
            // made from code.
            set => _gradientChecked = value;
        }

        /// <summary>
        /// This returns false here, so GradientColoring stays false and SolidColoring true unless a
        /// subclass overrides it.
        /// </summary>
        public virtual bool IsGradientOptionEnabled => false;
        public bool SolidColoring => !GradientColoring;
        /// <summary>
        /// For example, with IsGradientOptionEnabled false, setting IsGradientChecked to true still
        /// leaves this false.
        /// </summary>
        public virtual bool GradientColoring => IsGradientOptionEnabled && IsGradientChecked;

        public Brush LowerOutOfRangeBrushColor
        {
            // Each get builds a new brush from the stored color, and the setter casts to
            // SolidColorBrush, so any other Brush type throws InvalidCastException.
            get => new SolidColorBrush(_cbAnalysisGraphicsSettings.LowerOutOfRangeMarkerColor);
            set
            {
                _cbAnalysisGraphicsSettings.LowerOutOfRangeMarkerColor = ((SolidColorBrush)value).Color;
                NotifyOfPropertyChange(() => LowerOutOfRangeBrushColor);
            }
        }

        public Brush UpperOutOfRangeBrushColor
        {
            get => new SolidColorBrush(_cbAnalysisGraphicsSettings.UpperOutOfRangeMarkerColor);
            set
            {
                _cbAnalysisGraphicsSettings.UpperOutOfRangeMarkerColor = ((SolidColorBrush)value).Color;
                NotifyOfPropertyChange(() => UpperOutOfRangeBrushColor);
            }
        }

        public virtual Brush LowerBrushColor
        {
            get => new SolidColorBrush(LowerColor);
            set
            {
                // Assigning through LowerColor raises notifications for both LowerColor and
                // LowerBrushColor.
                LowerColor = ((SolidColorBrush)value).Color;
                NotifyOfPropertyChange(() => LowerBrushColor);
            }
        }

        public Brush LowerMiddleBrushColor
        {
            get => new SolidColorBrush(LowerMiddleColor);
            set
            {
                LowerMiddleColor = ((SolidColorBrush)value).Color;
                NotifyOfPropertyChange(() => LowerMiddleBrushColor);
            }
        }

        public Brush MiddleBrushColor
        {
            get => new SolidColorBrush(MiddleColor);
            set
            {
                MiddleColor = ((SolidColorBrush)value).Color;
                NotifyOfPropertyChange(() => MiddleBrushColor);
            }
        }

        public Brush UpperMiddleBrushColor
        {
            get => new SolidColorBrush(UpperMiddleColor);
            set
            {
                UpperMiddleColor = ((SolidColorBrush)value).Color;
                NotifyOfPropertyChange(() => UpperMiddleBrushColor);
            }
        }

        public Brush UpperBrushColor
        {
            get => new SolidColorBrush(UpperColor);
            set
            {
                UpperColor = ((SolidColorBrush)value).Color;
                NotifyOfPropertyChange(() => UpperBrushColor);
            }
        }

        public System.Windows.Media.Color LowerColor
        {
            get => _cbAnalysisGraphicsSettings.LowerMarkerColor;
            set
            {
                _cbAnalysisGraphicsSettings.LowerMarkerColor = value;
                NotifyOfPropertyChange(() => LowerColor);
            }
        }

        public System.Windows.Media.Color LowerMiddleColor
        {
            get => _cbAnalysisGraphicsSettings.LowerMiddleMarkerColor;
            set
            {
                _cbAnalysisGraphicsSettings.LowerMiddleMarkerColor = value;
                NotifyOfPropertyChange(() => LowerMiddleColor);
            }
        }

        public System.Windows.Media.Color MiddleColor
        {
            get => _cbAnalysisGraphicsSettings.MiddleMarkerColor;
            set
            {
                _cbAnalysisGraphicsSettings.MiddleMarkerColor = value;
                NotifyOfPropertyChange(() => MiddleColor);
            }
        }

        public System.Windows.Media.Color UpperMiddleColor
        {
            get => _cbAnalysisGraphicsSettings.UpperMiddleMarkerColor;
            set
            {
                _cbAnalysisGraphicsSettings.UpperMiddleMarkerColor = value;
                NotifyOfPropertyChange(() => UpperMiddleColor);
            }
        }

        public System.Windows.Media.Color UpperColor
        {
            get => _cbAnalysisGraphicsSettings.UpperMarkerColor;
            set
            {
                _cbAnalysisGraphicsSettings.UpperMarkerColor = value;
                NotifyOfPropertyChange(() => UpperColor);
            }
        }

        public IAnalysisGraphicsModel AnalysisGraphicsModel { get; set; }

        /// <summary>
        /// The body is empty, so a change of selected view has no effect on this screen.
        /// </summary>
        void IAnalysisResultsViewModel.NotifyOfSelectedViewChanged()
        {
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Any measurement in progress on the canvas is cancelled when this screen becomes
            // active.
            _interactive3DCanvas.CancelMeasurements();

            // Paired with the Unsubscribe in OnDeactivate, so messages are received only while the
            // screen is active.
            _events.Subscribe(this);
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            if (view is Window wnd)
            {
                _wnd = wnd;

                // Both coordinates must be saved, and a single saved coordinate falls back to
                // centering.
                if (WindowLeft.HasValue && WindowTop.HasValue)
                {
                    _wnd.WindowStartupLocation = WindowStartupLocation.Manual;

                    _wnd.Left = WindowLeft.Value;
                    _wnd.Top = WindowTop.Value;
                }
                else
                {
                    _wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }

            IsViewLoaded = true;
        }

        protected override void OnDeactivate(bool close)
        {
            // This runs first, while IsViewLoaded is still true, so the last window position is
            // stored before the flag is cleared.
            OnLocationChanged(null);

            base.OnDeactivate(close);

            IsViewLoaded = false;

            _events.PublishOnUIThread(new CancelMeasurementsMessage());

            _events.Unsubscribe(this);
        }

        public void SetVisibilityLockObject(object visibilityLockObject, bool isOpenedWindowVisible)
        {
            // If the view for the default context is not a Window, for example before it is shown,
            // nothing changes.
            Window window = GetView(null) as Window;
            if (window != null)
            {
                DialogManager.ChangeOpenedWindowVisibility(window, isOpenedWindowVisible, visibilityLockObject);
            }
        }

        /// <summary>
        /// The resetGeometryDataToDefault argument is not used, so this behaves like Cancel.
        /// </summary>
        public void Close(bool resetGeometryDataToDefault = false)
        {
            TryClose();
        }

        public static void OpenAnalysisResultsSystemDialog(
            IWindowManager windowManager,
            AnalysisResultsViewModel analysisResultsViewModel,
            IDictionary<string, object> settingsByName)
        {
            // The settings dictionary is passed on as window settings with no context.
            windowManager.ShowWindow(analysisResultsViewModel, null, settingsByName);
        }

        public void Cancel()
        {
            TryClose();
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            // Escape closes the window the same way Cancel does, and any other key is ignored.
            if (e.Key == Key.Escape)
            {
                TryClose();
            }
        }

        public void OnLocationChanged(object e)
        {
            if (IsViewLoaded && _wnd != null)
            {
                // The position is copied into both the view model and the settings, so the next
                // instance built from the same model reopens at the same place.
                WindowTop = _wnd.Top;
                WindowLeft = _wnd.Left;

                _cbAnalysisGraphicsSettings.WindowLeft = WindowLeft;
                _cbAnalysisGraphicsSettings.WindowTop = WindowTop;
            }
        }

        public AnalysisResultsViewModel(
            IEventAggregator events,
            Interactive3DCanvas interactive3DCanvas,
            IAnalysisGraphicsModel analysisGraphicsModel)
        {
            _events = events;
            // The model and its AnalysisUserViewData must be non-null, or construction throws
            // NullReferenceException.
            _cbAnalysisGraphicsSettings = analysisGraphicsModel.AnalysisUserViewData.ColorBar;

            // The saved position is read here and applied later in OnViewLoaded.
            WindowLeft = _cbAnalysisGraphicsSettings.WindowLeft;
            WindowTop = _cbAnalysisGraphicsSettings.WindowTop;

            _interactive3DCanvas = interactive3DCanvas;

            AnalysisGraphicsModel = analysisGraphicsModel;
        }
    }
}
