/*
 * Serves as the base view model for the viewer toolbar. Its properties for explorer visibility,
 * angular and length units and the resource monitor read from and write to the interactive
 * canvas's graphics model, so this class keeps no copy of those values. Commands such as paste,
 * toggling the explorer or graphics-only mode, and choosing a background colour reach the rest of
 * the application as messages on the event aggregator. The constructor subscribes to that
 * aggregator, and `Dispose(true)` unsubscribes. When the view loads, the class hooks the "Script"
 * split button's drop-down menu so the script list is rebuilt each time the menu opens. Derived
 * classes supply the measurement and note activation methods.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Scripting;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls;
using SpinFire.Controls.ColorPicker;
using SpinFire.Controls.DialogManager;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Utilities;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.ViewModels;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Views;
using SpinFire.Viewer.ViewModels.ViewFilters;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SpinFire.Controls.SplitButton;

namespace SpinFire.Viewer.ViewModels
{
    public abstract partial class ToolBarPanelViewModel : Screen, IHandle<LicenseStatusChangedMessage>, IHandle<GraphicsViewSelectedMessage>, IHandle<PythonNETScriptStatusMessage>, IHandle<LengthUnitMessage>, IDisposable
    {
        #region Enum

        public enum ViewAction
        {
            ZoomFit,
            ZoomWindow,
            FocusOnView,
            FocusOnPart,
            FocusOnPoint,
            SurfaceNormal,
            FocusOnPMIAnnotation,
            FocusOnAnnotationPlane,
            CyclePresetCameras,
            MagnifyingGlass
        }

        #endregion
        #region Fields

        private readonly InteractiveCanvas _interactiveCanvas;
        private readonly DocumentBrowserViewModel _documentBrowserViewModel;
        /// <summary>
        /// Created on the first call to the single-colour `SelectBackgroundColor()` and reused
        /// afterwards. Its palette section is therefore added only once, and later calls only reset
        /// its selected colour.
        /// </summary>
        private ColorPickerDataContext _selectedBackgroundColorPicker;
        /// <summary>
        /// Created lazily on the first call to the gradient overload of `SelectBackgroundColor` and
        /// reused afterwards. The palette section is added only at creation.
        /// </summary>
        private BackgroundColorPickerDataContext _selectedGradientBackgroundColorPicker;
        /// <summary>
        /// Backing delegate for `StaticPropertyChanged`. `StaticOnPropertyChanged` raises it with a
        /// null sender, because the properties it reports are static.
        /// </summary>
        private static PropertyChangedEventHandler staticPropertyChanged;
        protected readonly IEventAggregator _events;
        /// <summary>
        /// Set in `OnViewLoaded`. It stays null until a view that is a FrameworkElement loads,
        /// which is why `Dispose` checks it before detaching handlers.
        /// </summary>
        private SplitButton _scriptSplitButton;
        protected readonly ICustomMainWindowManager _windowManager;
        protected ViewAction _defaultAction = ViewAction.ZoomFit;
        private bool _disposed;
        /// <summary>
        /// Holds the last background colour the user accepted in either picker. The next picker
        /// that opens starts from this colour.
        /// </summary>
        protected Color _selectedBackgroundColor;
        protected IEnumerable<Color> _userColorsList;
        /// <summary>
        /// Set by the script status handler and true only while the last status received was
        /// Started. `RunDefaultScript` uses it to decide between stopping and starting a script.
        /// </summary>
        protected bool _isScriptRunning;
        private readonly ScriptViewModel _scriptViewModel;

        #endregion
        #region Properties

        /// <summary>
        /// WPF can bind to static properties that are announced through a static event named
        /// `StaticPropertyChanged`. These accessors expose the private static delegate under that
        /// name.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged
        {
            add => staticPropertyChanged += value;
            remove => staticPropertyChanged -= value;
        }

        public static bool IsPackingEnabled => ApplicationProperties.IsPackingEnabled;

        public static bool IsLicensed => SpinFire.License.ProductState.IsLicensed;

        public bool IsExplorerVisible
        {
            get => _interactiveCanvas.GraphicsModel.IsExplorerVisible;
            set
            {
                _interactiveCanvas.GraphicsModel.IsExplorerVisible = value;
                NotifyOfPropertyChange(() => IsExplorerVisible);
            }
        }

        public ScriptViewModel ScriptViewModel => _scriptViewModel;

        /// <summary>
        /// The setter also notifies `AngularUnitAbbreviation`, which is read from the model and
        /// follows the unit. There is no equality check here, so assigning the current unit still
        /// raises both notifications.
        /// </summary>
        public AngularUnit AngularUnit
        {
            get => _interactiveCanvas.GraphicsModel.AngularUnit;
            set
            {
                _interactiveCanvas.GraphicsModel.AngularUnit = value;
                NotifyOfPropertyChange(() => AngularUnit);
                NotifyOfPropertyChange(() => AngularUnitAbbreviation);
            }
        }

        public string AngularUnitAbbreviation => _interactiveCanvas.GraphicsModel.AngularUnitAbbreviation;

        /// <summary>
        /// Unlike `AngularUnit`, assigning the value the model already has returns early, and no
        /// notification is raised.
        /// </summary>
        public LengthUnit LengthUnit
        {
            get => _interactiveCanvas.GraphicsModel.LengthUnit;
            set
            {
                if (_interactiveCanvas.GraphicsModel.LengthUnit == value)
                    return;

                _interactiveCanvas.GraphicsModel.LengthUnit = value;
                NotifyOfPropertyChange(() => LengthUnit);
                NotifyOfPropertyChange(() => LengthUnitAbbreviation);
            }
        }

        public string LengthUnitAbbreviation => _interactiveCanvas.GraphicsModel.LengthUnitAbbreviation;

        /// <summary>
        /// Read-only. `ToggleResourceMonitor` raises its change notification after flipping the
        /// model's state.
        /// </summary>
        public bool IsResourceMonitorVisible => _interactiveCanvas.GraphicsModel.IsResourceMonitorVisible;

        #endregion
        #region Constructor/Destructor

        protected ToolBarPanelViewModel
            (
                ICustomMainWindowManager windowManager, 
                IEventAggregator events,
                InteractiveCanvas interactiveCanvas,
                DocumentBrowserViewModel documentBrowserViewModel,
                IScriptContextManager scriptManager
            )
        {
            _windowManager = windowManager;
            _events = events;
            // Registers this instance for the four `IHandle` message types. The matching
            // `Unsubscribe` happens in `Dispose(true)`.
            _events.Subscribe(this);
            _interactiveCanvas = interactiveCanvas;
            _documentBrowserViewModel = documentBrowserViewModel;
            // The script view model shares this toolbar's window manager and event aggregator.
            _scriptViewModel = new ScriptViewModel(_windowManager, _events, scriptManager);
        }

        /// <summary>
        /// Builds the change event arguments from the property expression, for example `() =&gt;
        /// IsLicensed`. It does nothing when no handler is attached.
        /// </summary>
        private static void StaticOnPropertyChanged<T>(Expression<Func<T>> property) => staticPropertyChanged?.Invoke(null, property.ToPropertyChangedEventArgs());

        private void ScriptContextMenuIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Rebuilds the script list only when the menu becomes visible, not when it hides. The
            // list is therefore current each time the drop-down opens.
            if ((bool) e.NewValue)
                ScriptViewModel.UpdateScriptsList();
        }

        /// <summary>
        /// Runs when the split button gets a different drop-down menu. It detaches and then
        /// attaches the visibility handler on the menu the button currently holds; removing a
        /// handler that was never attached has no effect, so the menu ends up with one
        /// subscription.
        /// </summary>
        private void ScriptSplitButtonOnDropDownContextMenuChanged(object sender, EventArgs e)
        {
            if (_scriptSplitButton != null)
                _scriptSplitButton.DropDownContextMenu.IsVisibleChanged -= ScriptContextMenuIsVisibleChanged;

            _scriptSplitButton.DropDownContextMenu.IsVisibleChanged += ScriptContextMenuIsVisibleChanged;
        }

        #endregion

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // Views that are not FrameworkElements cannot be searched by name, so no script hooks
            // are set up for them.
            if (!(view is FrameworkElement viewAsFrameworkElement))
                return;

            // Looks up the element named "Script" in the view. The cast requires that element to
            // be a SplitButton.
            _scriptSplitButton = (SplitButton)viewAsFrameworkElement.FindName("Script");

            _scriptSplitButton.DropDownContextMenuChanged += ScriptSplitButtonOnDropDownContextMenuChanged;
            // Hooks the menu present at load time directly, because the menu-changed event covers
            // only later replacements.
            _scriptSplitButton.DropDownContextMenu.IsVisibleChanged += ScriptContextMenuIsVisibleChanged;
        }

        /// <summary>
        /// `_disposed` makes repeated calls do nothing. Event handlers are removed only on the
        /// `disposing == true` path; the finalizer path just sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                if (_scriptSplitButton != null)
                {
                    _scriptSplitButton.DropDownContextMenuChanged -= ScriptSplitButtonOnDropDownContextMenuChanged;
                    _scriptSplitButton.DropDownContextMenu.IsVisibleChanged -= ScriptContextMenuIsVisibleChanged;
                }

                _events.Unsubscribe(this);
            }

            _disposed = true;
        }

        #region Methods

        public abstract void ActivateAdvancedMeasurement(ShortcutToolBarUtilities.AdvancedMeasurement advancedMeasurement);

        public abstract void ActivateAngularMeasurement(ShortcutToolBarUtilities.AngularMeasurement angularMeasurement);

        public abstract void ActivateLinearMeasurement(ShortcutToolBarUtilities.LinearMeasurement linearMeasurement);

        public abstract void ActivateRadialMeasurement(ShortcutToolBarUtilities.RadialMeasurement radialMeasurement);

        public abstract void ActivateNote(ShortcutToolBarUtilities.Note note);

        /// <summary>
        /// Re-raises notifications for both unit abbreviations so bindings read them again from the
        /// graphics model. Derived classes extend this as a virtual method.
        /// </summary>
        public virtual void UpdateLanguage()
        {
            NotifyOfPropertyChange(() => AngularUnitAbbreviation);
            NotifyOfPropertyChange(() => LengthUnitAbbreviation);
        }

        public void ToggleResourceMonitor()
        {
            _interactiveCanvas.GraphicsModel.ToggleResourceMonitor();
            NotifyOfPropertyChange(() => IsResourceMonitorVisible);
        }

        public void Paste()
        {
            _events.PublishOnUIThread(new PasteMarkupsMessage());
        }

        /// <summary>
        /// The explorer is toggled through a message rather than through the `IsExplorerVisible`
        /// setter. The notification that follows makes bindings re-read the value from the model.
        /// </summary>
        public void ToggleExplorer()
        {
            _events.PublishOnUIThread(new ToolBarPanelMessage(ToolBarPanelMessage.MessageType.Explorer));
            NotifyOfPropertyChange(() => IsExplorerVisible);
        }

        public void ToggleOnlyGraphics()
        {
            _events.PublishOnUIThread(new ToolBarPanelMessage(ToolBarPanelMessage.MessageType.OnlyGraphics));
        }

        /// <summary>
        /// Opens a modal colour picker that starts at `_selectedBackgroundColor`. On first use it
        /// also adds the 3D or 2D palette from settings, chosen by the graphics model's document
        /// type at that moment. Returns true after storing and publishing the accepted colour, and
        /// false on cancel.
        /// </summary>
        public bool SelectBackgroundColor()
        {
            if (_selectedBackgroundColorPicker == null)
            {
                _selectedBackgroundColorPicker = new ColorPickerDataContext(_selectedBackgroundColor, true);

                if (_interactiveCanvas.GraphicsModel.Type == DocumentType.Document3D)
                    ColorPalettesOptionViewModel.AddPaletteSection(_selectedBackgroundColorPicker, Viewer3DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Colors_3D);
                else
                    ColorPalettesOptionViewModel.AddPaletteSection(_selectedBackgroundColorPicker, Viewer2DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Colors_2D);
            }
            else
                _selectedBackgroundColorPicker.SelectedColor = _selectedBackgroundColor;

            _selectedBackgroundColorPicker.ResetForbiddenColors();
            // Places the picker relative to the application's main window.
            _selectedBackgroundColorPicker.MoveAtLeftTopCornerWindow = System.Windows.Application.Current.MainWindow;

            bool previousUsingAlphaChannel = _selectedBackgroundColorPicker.UsingAlphaChannel;
            // Alpha is switched off for this dialog. Only the cancel path below restores the
            // earlier value; after OK it stays false.
            _selectedBackgroundColorPicker.UsingAlphaChannel = false;

            // `ShowDialog` returns a nullable bool, so only an explicit true counts as accepted.
            // Both false and null follow the cancel path.
            if (DialogManager.ShowDialog(new WindowDialog(new ColorPickerView { DataContext = _selectedBackgroundColorPicker })) == true)
            {
                _selectedBackgroundColor = _selectedBackgroundColorPicker.SelectedColor;
                _events.PublishOnUIThread(new BackgroundColorMessage(_selectedBackgroundColor));
                return true;
            }

            _selectedBackgroundColorPicker.UsingAlphaChannel = previousUsingAlphaChannel;
            return false;
        }

        /// <summary>
        /// Works like the single-colour overload, but also edits a gradient flag. If
        /// `gradientValue` is true and the user clears it and presses OK, `newGradientValue` is
        /// false; on cancel it comes back true, so callers can assign it either way.
        /// </summary>
        public bool SelectBackgroundColor(bool gradientValue, out bool newGradientValue)
        {
            if (_selectedGradientBackgroundColorPicker == null)
            {
                _selectedGradientBackgroundColorPicker = new BackgroundColorPickerDataContext(_selectedBackgroundColor, gradientValue, true);

                if (_interactiveCanvas.GraphicsModel.Type == DocumentType.Document3D)
                    ColorPalettesOptionViewModel.AddPaletteSection(_selectedGradientBackgroundColorPicker, Viewer3DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Colors_3D);
                else
                    ColorPalettesOptionViewModel.AddPaletteSection(_selectedGradientBackgroundColorPicker, Viewer2DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.Colors_2D);
            }
            else
            {
                _selectedGradientBackgroundColorPicker.SelectedColor = _selectedBackgroundColor;
                _selectedGradientBackgroundColorPicker.GradientValue = gradientValue;
                // Both the current and the original gradient value are reset to the caller's
                // value, so nothing from an earlier dialog carries over into this one.
                _selectedGradientBackgroundColorPicker.OriginalGradientValue = gradientValue;
            }

            _selectedGradientBackgroundColorPicker.ResetForbiddenColors();
            _selectedGradientBackgroundColorPicker.MoveAtLeftTopCornerWindow = System.Windows.Application.Current.MainWindow;

            if (DialogManager.ShowDialog(new WindowDialog(new BackgroundColorPickerView() { DataContext = _selectedGradientBackgroundColorPicker })) == true)
            {
                _selectedBackgroundColor = _selectedGradientBackgroundColorPicker.SelectedColor;
                _events.PublishOnUIThread(new BackgroundColorMessage(_selectedBackgroundColor));
                newGradientValue = _selectedGradientBackgroundColorPicker.GradientValue;
                return true;
            }

            newGradientValue = gradientValue;
            return false;
        }

        public void RunDefaultScript()
        {
            // Works as a start/stop toggle. While a script runs it publishes a stop message on the
            // current thread; otherwise it starts a new script through the script view model.
            if (_isScriptRunning)
                _events.PublishOnCurrentThread(new StopPythonNETScriptMessage());
            else
                ScriptViewModel.NewScript();
        }

        #endregion

        #region Dispose

        ~ToolBarPanelViewModel()
        {
            // The finalizer passes false, so it removes no handlers and does not unsubscribe.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running once cleanup has been done explicitly.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Messages

        public void Handle(LicenseStatusChangedMessage message)
        {
            // License state is static, so the change is reported through the static event, not the
            // instance `PropertyChanged`.
            StaticOnPropertyChanged(() => IsLicensed);
        }

        public void Handle(PythonNETScriptStatusMessage message)
        {
            // Any status other than Started clears the flag.
            _isScriptRunning = message.Status == PythonNETScriptStatusMessage.PythonNETScriptStatus.Started;
        }

        public virtual void Handle(GraphicsViewSelectedMessage message)
        {
            // The base handler only asks for the toolbar context menu when the message requests
            // it, and passes this toolbar as the target.
            if (message.ShowContextMenu)
                _events.PublishOnUIThread(new ToolbarContextMenuMessage(this));
        }

        public virtual void Handle(LengthUnitMessage message)
        {
            // Does not set the unit. It only makes bindings re-read the unit and its abbreviation
            // from the graphics model.
            NotifyOfPropertyChange(() => LengthUnit);
            NotifyOfPropertyChange(() => LengthUnitAbbreviation);
        }

        #endregion
    }
}
