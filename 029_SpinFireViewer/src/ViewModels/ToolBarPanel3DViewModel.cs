/*
 * Drives the 3D viewer's toolbar. Its bindable properties read and write display state on the
 * interactive canvas's graphics model. Its action methods forward clicks to the canvas, or open
 * measurement, analysis and settings dialogs. Several drop-downs remember the last chosen
 * sub-command in a private field, so a plain click re-runs that choice and a pick from the list
 * replaces it first. Section commands run on a worker task and signal a ManualResetEvent when
 * done. Caliburn.Micro aggregator messages keep render mode, camera projection and section status
 * in step with changes made outside the toolbar.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Managers;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels;
using SpinFire.Controls.MessageBox;
using SpinFire.Graphics;
using static SpinFire.Graphics.Graphics3DView;
using static SpinFire.Graphics.Graphics3DView;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Assembly;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Options;
using static SpinFire.Graphics.Models.PlaneModel;
using static SpinFire.Graphics.Utilities.SectionPlanes;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Transactions;
using static SpinFire.Graphics.Utilities.SectionPlanes;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Layouts;
using SpinFire.IO.Options.Visualization;
using SpinFire.IO.Utilities;
using SpinFire.Scripting.Interfaces;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Options;
using SpinFire.UI.Graphics.Views;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Analysis;
using SpinFire.Viewer.ViewModels.Analysis.RuleBasedColoring;
using SpinFire.Viewer.ViewModels.AdvancedSelection;
using SpinFire.Viewer.ViewModels.Markups;
using SpinFire.Viewer.ViewModels.Packing;
using SpinFire.Viewer.Views;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Receives the listed message types through the event aggregator. At the end of construction
    /// it registers itself on the canvas as the 3D toolbar panel, so the canvas and this object
    /// hold references to each other.
    /// </summary>
    public class ToolBarPanel3DViewModel : ToolBarPanelViewModel, IToolBar3DPanel, IHandle<CameraProjectionMessage>, IHandle<RenderModeMessage>, IHandle<SectionPlaneSelectedMessage>, IHandle<SectionProfileSelectedMessage>, IHandle<SectionCutToggledMessage>, IHandle<SectionStatusMessage>
    {
        #region Public Enumerations

        /// <summary>
        /// Selected is a binding placeholder. AnalysisMeasurement treats it as "run the remembered
        /// analysis again" and never stores it.
        /// </summary>
        public enum AnalysisType
        {
            Selected,
            ModelCompare,
            DraftAngleAnalysis,
            WallThicknessAnalysis,
            CurvatureAnalysis,
            RuleBasedColoring
        }

        /// <summary>
        /// Selected is the first member, value zero, which SmartMeasurements reads as a request to
        /// repeat the remembered smart dimension.
        /// </summary>
        public enum SmartMeasurement
        {
            Selected,           // selected state for binding
            SmartEdgeDimension,
            SmartSurfaceDimension
        }

        #endregion

        #region Private Enumerations

        /// <summary>
        /// Consulted by SetViewport to pick which viewport message to publish. Four is also the
        /// switch's fallback for any value without its own case.
        /// </summary>
        private enum ViewportLayout
        {
            Vertical,
            Horizontal,
            Mixed,
            Four
        }

        /// <summary>
        /// BackgroundColor asks for a colour through SetBackgroundColor, which can fail. Gradient
        /// only toggles the model's gradient.
        /// </summary>
        private enum BackgroundColorMode
        {
            BackgroundColor,
            Gradient
        }

        #endregion

        #region Private Data Members

        /// <summary>
        /// Set through SelectedBackgroundColorMode, which restores the previous value when
        /// SetBackgroundColor returns false.
        /// </summary>
        private BackgroundColorMode _backgroundColorMode = BackgroundColorMode.BackgroundColor;
        private readonly Interactive3DCanvas _interactive3DCanvas;
        private readonly Viewer3DOptionsModel _viewer3DOptionsModel;
        private readonly SectionViewModel _sectionViewModel;
        private readonly ExplodedAssemblyViewModel _explodedAssemblyViewModel;
        private readonly SpinFire.Viewer.ViewModels.Analysis.ModelCompareViewModel _modelCompareViewModel;
        private readonly Packing3DViewModel _packing3DViewModel;
        /// <summary>
        /// Starts at Four, so a ViewDefault call before any layout pick publishes the four-viewport
        /// message.
        /// </summary>
        private ViewportLayout _viewportLayout = ViewportLayout.Four;

        /// <summary>
        /// Kept separately from the graphics model because the DisplayGrid setter toggles the
        /// model's grid instead of writing a value.
        /// </summary>
        private bool _displayGrid;
        /// <summary>
        /// True exactly when the projection is orthogonal. The constructor and
        /// SelectedCameraProjectionMode derive it the same way.
        /// </summary>
        private bool _isCameraProjectionChecked;
        private bool _isSurfaceSelection;
        /// <summary>
        /// Remembered note type that Notes re-activates when it is passed zero.
        /// </summary>
        private ShortcutToolBarUtilities.Note _selectedNote;
        /// <summary>
        /// Backing field for SelectedRenderMode. Handle(RenderModeMessage) writes it directly so
        /// the mode is not applied again.
        /// </summary>
        private RenderMode _renderMode;

        /// <summary>
        /// Toolbar copy of the projection. Only ToggleCameraProjection pushes it to the graphics
        /// model; the message handler updates it without calling the model.
        /// </summary>
        private CameraProjection _cameraProjection;
        /// <summary>
        /// Whether a section cut is active. Writes through the SectionEnabled setter reach the
        /// graphics model; writes straight to the field (as in the constructor) do not.
        /// </summary>
        private bool _sectionEnabled;
        /// <summary>
        /// Current section mode. SectionOperations compares an incoming plane-count command with it
        /// to decide between toggling the cut and setting up new planes.
        /// </summary>
        private SectionOperation _currentSection;
        /// <summary>
        /// Starts signalled. SectionOperations resets it before its worker task, and both return
        /// paths of that task set it again. A waiter therefore passes once the latest section
        /// command has run through.
        /// </summary>
        private readonly ManualResetEvent _sectionCutOperationComplete = new ManualResetEvent(true);
        /// <summary>
        /// Captured in OnViewLoaded and null until then, which makes ViewActualHeight null as well.
        /// </summary>
        private ToolBarPanel3DView _toolBarPanel3DView;
        private readonly Document3DBrowserViewModel _document3DBrowserViewModel;
        /// <summary>
        /// Whether sectioning may be offered at all, as opposed to _sectionEnabled, which says
        /// whether a cut is active.
        /// </summary>
        private bool _isSectioningEnabled;
        /// <summary>
        /// Remembered entries of the measurement drop-downs. The constructor seeds each one, and
        /// the matching public method replaces an entry only when passed a non-zero value.
        /// </summary>
        private ShortcutToolBarUtilities.LinearMeasurement _linearMeasurement;
        private ShortcutToolBarUtilities.AdvancedMeasurement _advancedMeasurement;
        private ShortcutToolBarUtilities.RadialMeasurement _radialMeasurement;
        private ShortcutToolBarUtilities.AngularMeasurement _angularMeasurement;
        private SmartMeasurement _smartMeasurement;
        /// <summary>
        /// Remembered analysis. It starts as ModelCompare and is never set to Selected.
        /// </summary>
        private AnalysisType _analysisType;

        #endregion

        #region Public Data Members

        /// <summary>
        /// Parses the saved setting text into AngleProjection on each read. Enum.Parse throws if
        /// the text names no member.
        /// </summary>
        public static bool FirstAngleProjectionSelected => (AngleProjection)Enum.Parse(typeof(AngleProjection), Viewer3DSettings.Default.AngleProjection) == AngleProjection.First;

        public static bool ThirdAngleProjectionSelected => (AngleProjection)Enum.Parse(typeof(AngleProjection), Viewer3DSettings.Default.AngleProjection) == AngleProjection.Third;

        /// <summary>
        /// True when either dimension data or note data is in the copy buffer.
        /// </summary>
        public static bool IsPasteEnabled => GraphicsModel.IsDimensionsDataInCopyBuffer || GraphicsModel.IsNotesDataInCopyBuffer;

        #endregion

        #region Public Properties

        /// <summary>
        /// Passes straight through to the graphics model and raises no change notification of its
        /// own.
        /// </summary>
        public bool AnimateTransitions
        {
            get => _interactive3DCanvas.Graphics3DModel.AnimateTransitions;
            set => _interactive3DCanvas.Graphics3DModel.AnimateTransitions = value;
        }

        public Document3DBrowserViewModel Document3DBrowserViewModel => _document3DBrowserViewModel;

        /// <summary>
        /// Lets callers wait until a background command started by SectionOperations has completed.
        /// </summary>
        public ManualResetEvent SectionCutOperationComplete => _sectionCutOperationComplete;

        /// <summary>
        /// Reads the direction of the currently selected view. Setting it applies the matching
        /// preset view through SetPresetView instead of storing anything.
        /// </summary>
        public SpinFire.Graphics.Graphics3DView.CameraDirection CurrentViewCameraDirection
        {
            get => _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.CurrentCameraViewDirection;
            set => SetPresetView(value);
        }

        public bool DisplayGrid
        {
            get => _displayGrid;
            // Each set flips the model's grid whatever value arrives. The cached flag and the
            // display agree only if every assignment is the opposite of the current value, as a
            // bound toggle button supplies.
            set
            {
                _interactive3DCanvas.Graphics3DModel.ToggleGrid();
                _displayGrid = value;
                NotifyOfPropertyChange(() => DisplayGrid);
            }
        }

        /// <summary>
        /// These display switches keep no local state. Get and set go to the graphics model, and
        /// the setter adds the change notification.
        /// </summary>
        public bool DisplayAxisTriad
        {
            get => _interactive3DCanvas.Graphics3DModel.DisplayAxisTriad;
            set
            {
                _interactive3DCanvas.Graphics3DModel.DisplayAxisTriad = value;
                NotifyOfPropertyChange(() => DisplayAxisTriad);
            }
        }

        public bool DisplayNavigationCube
        {
            get => _interactive3DCanvas.Graphics3DModel.DisplayNavigationCube;
            set
            {
                _interactive3DCanvas.Graphics3DModel.DisplayNavigationCube = value;
                NotifyOfPropertyChange(() => DisplayNavigationCube);
            }
        }

        public bool DisplayScaleBar
        {
            get => _interactive3DCanvas.Graphics3DModel.DisplayScaleBar;
            set
            {
                _interactive3DCanvas.Graphics3DModel.DisplayScaleBar = value;
                NotifyOfPropertyChange(() => DisplayScaleBar);
            }
        }

        public bool DisplayRulers
        {
            get => _interactive3DCanvas.Graphics3DModel.DisplayRulers;
            set
            {
                _interactive3DCanvas.Graphics3DModel.DisplayRulers = value;
                NotifyOfPropertyChange(() => DisplayRulers);
            }
        }

        /// <summary>
        /// Raises no notification itself. Handle(SectionCutToggledMessage) announces the change
        /// after assigning it.
        /// </summary>
        public bool IsSectioningEnabled
        {
            get => _isSectioningEnabled;
            set => _isSectioningEnabled = value;
        }

        public bool SectionEnabled
        {
            get => _sectionEnabled;
            set
            {
                // Assigning the current value returns here, so the model call and the
                // notifications happen only on a real change.
                if (_sectionEnabled == value)
                {
                    return;
                }

                _sectionEnabled = value;
                _interactive3DCanvas.Graphics3DModel.SetSectionEnabled(_sectionEnabled);
                // FlipSectionEnabled and CanShowOrMoveSection are computed from this flag, so they
                // are re-announced together with it.
                NotifyOfPropertyChange(() => FlipSectionEnabled);
                NotifyOfPropertyChange(() => SectionEnabled);
                NotifyOfPropertyChange(() => CanShowOrMoveSection);

                // When the cut is switched off while the view is in move-section mode, the view
                // returns to rotate mode, because there is no active section left to move.
                if (!_sectionEnabled && IsMoveSectionMode)
                {
                    RotateMode();
                }
            }
        }

        /// <summary>
        /// True only while a cut is active and the selected view is neither a cross-section view
        /// nor a profile view.
        /// </summary>
        public bool CanShowOrMoveSection => _sectionEnabled && !_interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.IsCrossSectionOrProfileView;

        public bool ShowSectionPlanes
        {
            get => _interactive3DCanvas.Graphics3DModel.SectionCutModel.ShowSectionPlanes;
            set
            {
                _interactive3DCanvas.Graphics3DModel.SectionCutModel.ShowSectionPlanes = value;
                NotifyOfPropertyChange(() => ShowSectionPlanes);
            }
        }

        /// <summary>
        /// Read live from the graphics model. SetViewport re-announces it after publishing a layout
        /// change.
        /// </summary>
        public LayoutType CurrentLayout => _interactive3DCanvas.Graphics3DModel.SelectedLayoutType;

        public bool ViewportsEnabled => CurrentLayout != LayoutType.Single;

        /// <summary>
        /// Needs both an active cut and the IsLicensed flag.
        /// </summary>
        public bool FlipSectionEnabled => SectionEnabled && IsLicensed;

        /// <summary>
        /// The setters of these view-state flags ignore the value and only raise a notification.
        /// Assigning anything makes bindings re-read the live state from the selected view.
        /// </summary>
        public bool Is3DView
        {
            get => _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView.Is3DView;
            set => NotifyOfPropertyChange(() => Is3DView);
        }

        public bool IsRotateMode
        {
            get => _interactive3DCanvas.SelectedInteractive3DView.IsRotateMode();
            set => NotifyOfPropertyChange(() => IsRotateMode);
        }

        public bool IsPanMode
        {
            get => _interactive3DCanvas.SelectedInteractive3DView.IsPanMode();
            set => NotifyOfPropertyChange(() => IsPanMode);
        }

        public bool IsZoomMode
        {
            get => _interactive3DCanvas.SelectedInteractive3DView.IsZoomMode();
            set => NotifyOfPropertyChange(() => IsZoomMode);
        }

        public bool IsMoveSectionMode
        {
            get => _interactive3DCanvas.SelectedInteractive3DView.IsMoveSectionMode();
            set => NotifyOfPropertyChange(() => IsMoveSectionMode);
        }

        public bool IsMagnifyingGlassMode
        {
            get => _interactive3DCanvas.SelectedInteractive3DView.IsMagnifyingGlassActive;
            set => NotifyOfPropertyChange(() => IsMagnifyingGlassMode);
        }

        public bool IsCameraProjectionChecked
        {
            get => _isCameraProjectionChecked;
            set
            {
                _isCameraProjectionChecked = value;
                NotifyOfPropertyChange(() => IsCameraProjectionChecked);
            }
        }

        public bool IsSurfaceSelection
        {
            get => _isSurfaceSelection;
            set
            {
                _isSurfaceSelection = value;
                NotifyOfPropertyChange(() => IsSurfaceSelection);
            }
        }

        public WeightUnitOptionModel.WeightUnit WeightUnit
        {
            get => _interactive3DCanvas.Graphics3DModel.WeightUnit;

            set
            {
                // An unchanged unit is skipped. Otherwise the unit and its abbreviation are both
                // announced, because the abbreviation is read from the same model.
                if (_interactive3DCanvas.Graphics3DModel.WeightUnit == value)
                {
                    return;
                }

                _interactive3DCanvas.Graphics3DModel.WeightUnit = value;
                NotifyOfPropertyChange(() => WeightUnit);
                NotifyOfPropertyChange(() => WeightUnitAbbreviation);
            }
        }

        public string WeightUnitAbbreviation => _interactive3DCanvas.Graphics3DModel.WeightUnitAbbreviation;

        public RenderMode SelectedRenderMode
        {
            get => _renderMode;

            set
            {
                // Stores the mode and announces both the enum and the string form. It then applies
                // the mode through SetRenderMode, which pushes a transaction onto the model.
                _renderMode = value;
                NotifyOfPropertyChange(() => SelectedRenderMode);
                NotifyOfPropertyChange(() => SelectedRenderModeAsString);

                SetRenderMode(_renderMode);
            }
        }

        public string SelectedRenderModeAsString
        {
            get => SelectedRenderMode.ToString();

            // The text must match a RenderMode member name exactly, since this Enum.Parse overload
            // is case-sensitive; otherwise it throws before anything changes.
            set => SelectedRenderMode = (RenderMode)Enum.Parse(typeof(RenderMode), value);
        }

        public string SelectedBackgroundColorMode
        {
            get => _backgroundColorMode.ToString();

            set
            {
                // The old mode is kept so a false return from SetBackgroundColor can restore it.
                // The notification fires either way, so the bound control re-reads the value that
                // actually stands.
                BackgroundColorMode oldValue = _backgroundColorMode;
                _backgroundColorMode = (BackgroundColorMode)Enum.Parse(typeof(BackgroundColorMode), value);
                if (!SetBackgroundColor())
                {
                    _backgroundColorMode = oldValue;
                }
                
                NotifyOfPropertyChange(() => SelectedBackgroundColorMode);
            }
        }

        public CameraProjection SelectedCameraProjectionMode
        {
            get => _cameraProjection;

            set
            {
                // Updates only toolbar state and the checked flag and does not tell the graphics
                // model. This lets Handle(CameraProjectionMessage) sync the toolbar without
                // calling back into the model.
                if (_cameraProjection == value)
                {
                    return;
                }

                _cameraProjection = value;
                NotifyOfPropertyChange(() => SelectedCameraProjectionMode);
                // For example, Orthogonal sets the checked flag to true and Perspective sets it to
                // false.
                IsCameraProjectionChecked = SelectedCameraProjectionMode == CameraProjection.Orthogonal;
            }
        }

        public bool ShowCoordinateSystems
        {
            // A null group IsChecked reads as true.
            get => Document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel.IsChecked.GetValueOrDefault(true);

            set
            {
                Document3DBrowserViewModel.Browser3DMarkupsViewModel.CoordinateSystemsGroupItemViewModel.IsChecked = value;

                // Unlike dimensions and notes, coordinate-system visibility is also passed
                // straight to the graphics model, besides the browser group's checkbox.
                _interactive3DCanvas.Graphics3DModel.SetCoordinateSystemsDisplayed(value);
                NotifyOfPropertyChange(() => ShowCoordinateSystems);
            }
        }

        public bool ShowDimensions
        {
            // Only the browser's dimensions group checkbox is written here, with no direct call to
            // the graphics model.
            get => Document3DBrowserViewModel.Browser3DMarkupsViewModel.DimensionsGroupItemViewModel.IsChecked.GetValueOrDefault(true);

            set
            {
                Document3DBrowserViewModel.Browser3DMarkupsViewModel.DimensionsGroupItemViewModel.IsChecked = value;
                NotifyOfPropertyChange(() => ShowDimensions);
            }
        }

        public bool ShowNotes
        {
            get => Document3DBrowserViewModel.Browser3DMarkupsViewModel.NotesGroupItemViewModel.IsChecked.GetValueOrDefault(true);

            set
            {
                Document3DBrowserViewModel.Browser3DMarkupsViewModel.NotesGroupItemViewModel.IsChecked = value;
                NotifyOfPropertyChange(() => ShowNotes);
            }
        }

        public List<MaterialViewModel> Materials => _interactive3DCanvas.Graphics3DModel.Materials;

        public MaterialViewModel SelectedMaterial
        {
            get => _interactive3DCanvas.Graphics3DModel.SelectedMaterial;
            set
            {
                _interactive3DCanvas.Graphics3DModel.SelectedMaterial = value;
                NotifyOfPropertyChange(() => SelectedMaterial);
            }
        }

        public SectionOperation CurrentSection
        {
            get => _currentSection;
            set
            {
                // The notification fires only when the mode actually changes.
                if (_currentSection != value)
                {
                    _currentSection = value;
                    NotifyOfPropertyChange(() => CurrentSection);
                }
            }
        }

        public double? ViewActualHeight => _toolBarPanel3DView?.ActualHeight;

        #endregion

        #region Protected Methods

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Only a ToolBarPanel3DView is kept; any other view type leaves the stored reference
            // as it was.
            if (view is ToolBarPanel3DView toolBarPanel3DView)
            {
                _toolBarPanel3DView = toolBarPanel3DView;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Seeds toolbar state from the canvas and the options, builds the section,
        /// exploded-assembly, model-compare and packing view models, and hands several of them to
        /// the graphics model. Registering this instance on the canvas comes last.
        /// </summary>
        public ToolBarPanel3DViewModel(ICustomMainWindowManager windowManager,
                                       IEventAggregator events,
                                       Interactive3DCanvas interactive3DCanvas,
                                       Visualization3DOptions visualization3DOptions,
                                       Document3DBrowserViewModel document3DBrowserViewModel,
                                       IScriptContextManager scriptManager)
            : base(windowManager, events, interactive3DCanvas, document3DBrowserViewModel, scriptManager)
        {
            _interactive3DCanvas = interactive3DCanvas;
            // Sectioning is allowed from the start but no cut is active. The field is written
            // directly, so the setter's model call and notifications don't run during
            // construction.
            IsSectioningEnabled = true;
            _sectionEnabled = false;
            // Starts the surface-selection flag from the model's current selection mode, so the
            // first ToggleSelectionMode flips the real state.
            _isSurfaceSelection = _interactive3DCanvas.Graphics3DModel.CurrentSelectionMode == SelectionModeOptionModel.SelectionMode.Surface;
            _selectedBackgroundColor = _interactive3DCanvas.Graphics3DModel.WindowBackgroundColor;
            // Defaults for each drop-down, used when a toolbar button is clicked before any entry
            // has been chosen.
            _selectedNote = ShortcutToolBarUtilities.Note.Vertex;
            _linearMeasurement = ShortcutToolBarUtilities.LinearMeasurement.VertexCoordinates;
            _advancedMeasurement = ShortcutToolBarUtilities.AdvancedMeasurement.TubeLength;
            _radialMeasurement = ShortcutToolBarUtilities.RadialMeasurement.ArcDiameter;
            _angularMeasurement = ShortcutToolBarUtilities.AngularMeasurement.ThreeVerticesAngle;
            _smartMeasurement = ToolBarPanel3DViewModel.SmartMeasurement.SmartEdgeDimension;
            _analysisType = AnalysisType.ModelCompare;
            _renderMode = visualization3DOptions.RenderMode;
            _cameraProjection = interactive3DCanvas.Graphics3DModel.SelectedCameraProjection;
            // Derived the same way as in SelectedCameraProjectionMode's setter, so the checked
            // state is right before any projection message arrives.
            _isCameraProjectionChecked = _cameraProjection == CameraProjection.Orthogonal;

            _document3DBrowserViewModel = document3DBrowserViewModel;
            _displayGrid = _interactive3DCanvas.Graphics3DModel.DisplayGrid;
            _viewer3DOptionsModel = new Viewer3DOptionsModel(visualization3DOptions);

            _userColorsList = ColorUtilities.GetSelectedColorPalette(Viewer3DSettings.Default.SelectedColorPalette, ColorUtilities.ColorPaletteType.CADColors).Colors;

            _sectionViewModel = new SectionViewModel(_events, _interactive3DCanvas, _windowManager, document3DBrowserViewModel);
            // CurrentSection starts as SinglePlane, so the first SinglePlane command toggles the
            // cut on instead of setting up a plane first.
            CurrentSection = SectionOperation.SinglePlane;

            SelectedMaterial.Select(Materials);

            // Exploded views apply to hidden parts as well, by default.
            _explodedAssemblyViewModel = new ExplodedAssemblyViewModel(_events, _document3DBrowserViewModel)
            {
                ApplyToHiddenParts = true
            };

            _modelCompareViewModel = new SpinFire.Viewer.ViewModels.Analysis.ModelCompareViewModel(_events, document3DBrowserViewModel);
            // The model-compare and packing view models are kept here and also given to the
            // graphics model, so the toolbar and the model share one instance each.
            _interactive3DCanvas.Graphics3DModel.ModelCompareViewModel = _modelCompareViewModel;
            // Only the graphics model holds this wall-thickness view model. The toolbar itself
            // opens wall-thickness analysis through a static dialog helper.
            _interactive3DCanvas.Graphics3DModel.AnalysisViewModel = new SpinFire.Viewer.ViewModels.Analysis.WallThicknessAnalysisViewModel(_events, document3DBrowserViewModel);

            _packing3DViewModel = new Packing3DViewModel(_events, _interactive3DCanvas, document3DBrowserViewModel);
            _interactive3DCanvas.Graphics3DModel.Packing3DViewModel = _packing3DViewModel;

            // Done last, so the canvas receives the toolbar only after every field above is set.
            _interactive3DCanvas.ToolBar3DPanel = this;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the bound selection, marks it in the materials list, and gives the scene the
        /// browser material whose Key equals the passed one's Key.
        /// </summary>
        public void SetMaterial(MaterialViewModel materialViewModel)
        {
            SelectedMaterial = materialViewModel;
            SelectedMaterial.Select(Materials);
            _interactive3DCanvas.Graphics3DModel.Scene.SelectedMaterial = _document3DBrowserViewModel.Browser3DAssemblyViewModel.Materials.Find(a => a.Key == materialViewModel.Key);
        }
      
        public void ToggleSelectionMode()
        {
            // The cached flag is flipped first, and its new value is then passed to the model so
            // the toolbar and the model agree.
            IsSurfaceSelection = !_isSurfaceSelection;
            _interactive3DCanvas.Graphics3DModel.ToggleSelectionMode(_isSurfaceSelection);
        }

        public void ToggleGradient()
        {
            _interactive3DCanvas.Graphics3DModel.ToggleGradient();
        }

        /// <summary>
        /// Returns false only when SelectBackgroundColor fails, which lets
        /// SelectedBackgroundColorMode roll the mode back. In colour mode the helper gets the
        /// current gradient flag and reports a value in prev. When prev differs from the model's
        /// gradient flag, the gradient is toggled once to match it; for example, with the gradient
        /// on and prev false, the gradient is switched off. In gradient mode the gradient is
        /// toggled and the result is true.
        /// </summary>
        public bool SetBackgroundColor()
        {
            bool rc = true;
            if (_backgroundColorMode == BackgroundColorMode.BackgroundColor)
            {
                bool prev;
                rc = SelectBackgroundColor(_interactive3DCanvas.Graphics3DModel.GradientEnabled, out prev);
                if (rc && _interactive3DCanvas.Graphics3DModel.GradientEnabled != prev)
                {
                    ToggleGradient();
                }
            }
            else
            {
                ToggleGradient();
            }

            return rc;
        }

        #endregion

        /// <summary>
        /// Publishes the message for the stored layout on the UI thread. The layout is switched by
        /// the message's handlers, and ViewportsEnabled and CurrentLayout are re-announced so
        /// bindings read the model afterwards.
        /// </summary>
        private void SetViewport()
        {
            switch (_viewportLayout)
            {
                case ViewportLayout.Horizontal:
                {
                    _events.PublishOnUIThread(new ToolBarPanel3DMessage(ToolBarPanel3DMessage.MessageType.HorizontalViewports));
                    break;
                }
                case ViewportLayout.Vertical:
                {
                    _events.PublishOnUIThread(new ToolBarPanel3DMessage(ToolBarPanel3DMessage.MessageType.VerticalViewports));
                    break;
                }
                case ViewportLayout.Mixed:
                {
                    _events.PublishOnUIThread(new ToolBarPanel3DMessage(ToolBarPanel3DMessage.MessageType.MixedViewports));
                    break;
                }
                default:
                {
                    _events.PublishOnUIThread(new ToolBarPanel3DMessage(ToolBarPanel3DMessage.MessageType.FourViewports));
                    break;
                }
            }

            NotifyOfPropertyChange(() => ViewportsEnabled);
            NotifyOfPropertyChange(() => CurrentLayout);
        }

        #region Toolbar Actions

        /// <summary>
        /// Re-applies the last chosen layout without changing it.
        /// </summary>
        public void ViewDefault()
        {
            SetViewport();
        }

        public void FourViewports()
        {
            // Each layout action records its choice before publishing, so later ViewDefault calls
            // repeat it.
            _viewportLayout = ViewportLayout.Four;
            SetViewport();
        }

        public void VerticalViewports()
        {
            _viewportLayout = ViewportLayout.Vertical;
            SetViewport();
        }

        public void HorizontalViewports()
        {
            _viewportLayout = ViewportLayout.Horizontal;
            SetViewport();
        }

        public void MixedViewports()
        {
            _viewportLayout = ViewportLayout.Mixed;
            SetViewport();
        }

        public void ToggleCameraProjection()
        {
            // Perspective becomes Orthogonal, and any other value becomes Perspective. The model
            // is then told explicitly, because the property setter does not call it.
            SelectedCameraProjectionMode = SelectedCameraProjectionMode == CameraProjection.Perspective ? CameraProjection.Orthogonal : CameraProjection.Perspective;
            _interactive3DCanvas.Graphics3DModel.SetCameraProjection(_cameraProjection);
        }

        public void SetRenderMode(RenderMode renderMode)
        {
            // Pushes a transaction built from a ToList snapshot of the scene's direct children,
            // with the requested mode, before setting the mode on the model and redrawing.
            _interactive3DCanvas.Graphics3DModel.Push(
                new AssemblyItemRenderModeTransaction(_interactive3DCanvas.Graphics3DModel,
                    _interactive3DCanvas.Graphics3DModel.Scene.Children.ToList(), renderMode, true)
            );
            _interactive3DCanvas.Graphics3DModel.SetRenderMode(renderMode);
            _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
        }

        public void DefaultAction()
        {
            // Runs whichever view action SetViewAction stored last. Values without a case do
            // nothing.
            switch (_defaultAction)
            {
                case ViewAction.ZoomFit:
                    ZoomFit();
                    break;

                case ViewAction.ZoomWindow:
                    ZoomWindow();
                    break;

                case ViewAction.FocusOnPart:
                    FocusOnPart();
                    break;

                case ViewAction.FocusOnPoint:
                    FocusOnPoint();
                    break;

                case ViewAction.SurfaceNormal:
                    FocusOnSurfaceNormal();
                    break;

                case ViewAction.FocusOnPMIAnnotation:
                    FocusOnPMIAnnotation();
                    break;

                case ViewAction.FocusOnAnnotationPlane:
                    FocusOnAnnotationPlane();
                    break;

                case ViewAction.CyclePresetCameras:
                    // Holding either Shift key at the moment of the call is passed to the model as
                    // the cycling flag.
                    _interactive3DCanvas.Graphics3DModel.CyclePresetCameras(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
                    break;

                case ViewAction.MagnifyingGlass:
                    ToggleMagnifyingGlass();
                    break;
            }
        }

        /// <summary>
        /// Simple view commands go straight to the canvas or to its selected view, with no state
        /// kept here.
        /// </summary>
        public void ZoomFit() =>
                _interactive3DCanvas.Graphics3DModel.ZoomFit();

        public void ToggleMagnifyingGlass() => _interactive3DCanvas.SelectedInteractive3DView.ToggleMagnifyingGlass();

        public void ZoomWindow() => _interactive3DCanvas.ZoomWindow();

        public void FocusOnPart() =>
                _interactive3DCanvas.FocusOnPart();

        public void FocusOnPoint() => _interactive3DCanvas.FocusOnPoint();

        public void FocusOnSurfaceNormal() =>
                _interactive3DCanvas.FocusOnSurfaceNormal();

        public void FocusOnPMIAnnotation() =>
                _interactive3DCanvas.FocusOnPMIAnnotation();

        public void FocusOnAnnotationPlane() =>
                _interactive3DCanvas.FocusOnAnnotationPlane();

        public void ZoomMode() =>
                _interactive3DCanvas.ZoomMode();

        public void MoveSectionMode() => _interactive3DCanvas.MoveSectionMode();

        public void RotateMode() => _interactive3DCanvas.RotateMode();

        public void PanMode() => _interactive3DCanvas.PanMode();

        public void SetViewAction(ViewAction viewAction)
        {
            // Stores the action as the new default and runs it at once, so later DefaultAction
            // calls repeat it.
            _defaultAction = viewAction;
            DefaultAction();
        }

        public void CyclePresetCameras()
        {
            // Same Shift handling as the CyclePresetCameras case of DefaultAction.
            _interactive3DCanvas.Graphics3DModel.CyclePresetCameras(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
        }

        public void SetPresetView(Graphics3DView.CameraDirection presetDirection)
        {
            _interactive3DCanvas.Graphics3DModel.SetPresetView(presetDirection);
        }

        public void PrintView()
        {
            _events.PublishOnUIThread(new PrintMessage(PrintMessage.PrintType.PrintView));
        }

        /// <summary>
        /// Runs a section command off the UI thread. A plane-count command toggles the cut when its
        /// mode is already current; otherwise the cut is switched off, the model sets up the new
        /// planes, and the cut is switched back on. Telemetry records the section type only when
        /// the cut ends up active and the command was not a flip. The completion event is set on
        /// both exits.
        /// </summary>
        public void SectionOperations(SectionOperation sectionOperation)
        {
            // Keyboard state is read through the UI-thread helper, and the captured value is
            // handed to the two- and three-plane setups.
            bool shiftKeyDown = false;
            SpinFire.Common.Utilities.TaskUtilities.ExecuteOnUIThread
            (
               () =>
               {
                  shiftKeyDown = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                  return Task.CompletedTask;
               }
            );

            // Reset before the task starts, so a waiter on SectionCutOperationComplete cannot pass
            // until this command has finished.
            SectionCutOperationComplete.Reset();
            Task.Run(() =>
            {
                // If a section pick is still pending, the section model is first called with false
                // and any running measurements are cancelled, before the command itself runs.
                if (_interactive3DCanvas.Graphics3DModel.SectionCutModel.PickOperatorPending)
                {
                    _interactive3DCanvas.Graphics3DModel.SectionCutModel.SetPreviousEnabledStatus(false);
                    _interactive3DCanvas.CancelMeasurements();
                }

                switch (sectionOperation)
                {
                    case SectionOperation.EnableSectioning:
                    {
                        SectionEnabled = !SectionEnabled;
                        break;
                    }
                    case SectionOperation.FlipSectionOperation:
                    {
                        _interactive3DCanvas.Graphics3DModel.FlipSection();
                        break;
                    }
                    case SectionOperation.SinglePlane:
                    {
                        // Repeating the current mode turns the cut on or off. Switching modes
                        // first forces the cut off, because the setter's early return would
                        // otherwise skip SetSectionEnabled(true) when the cut was already on.
                        if (CurrentSection.Equals(SectionOperation.SinglePlane))
                        {
                            SectionEnabled = !SectionEnabled;
                        }
                        else
                        {
                            SectionEnabled = false;
                            _interactive3DCanvas.Graphics3DModel.SinglePlane();
                            SectionEnabled = true;
                        }
                        break;
                    }
                    case SectionOperation.TwoPlanes:
                    {
                        if (CurrentSection.Equals(SectionOperation.TwoPlanes))
                        {
                            SectionEnabled = !SectionEnabled;
                        }
                        else
                        {
                            SectionEnabled = false;
                            // The Shift state captured above is passed on to the two-plane setup.
                            _interactive3DCanvas.Graphics3DModel.TwoPlanes(shiftKeyDown);
                            SectionEnabled = true;
                        }
                        break;
                    }
                    case SectionOperation.ThreePlanes:
                    {
                        if (CurrentSection.Equals(SectionOperation.ThreePlanes))
                        {
                            SectionEnabled = !SectionEnabled;
                        }
                        else
                        {
                            SectionEnabled = false;
                            _interactive3DCanvas.Graphics3DModel.ThreePlanes(shiftKeyDown);
                            SectionEnabled = true;
                        }
                        break;
                    }
                    case SectionOperation.OffsetSection:
                    {
                        // Offset sections never toggle the cut; the command goes straight to
                        // placing a plane by offset.
                        PlaceBy(SpinFire.Graphics.Utilities.SectionPlanes.PlaceBy.OffsetSection);
                        break;
                    }
                }

                // Nothing is recorded for a flip, or when the command left the cut off, for
                // example a second SinglePlane click that switched it off.
                if (!SectionEnabled || sectionOperation == SectionOperation.FlipSectionOperation)
                {
                    SectionCutOperationComplete.Set();
                    return;
                }

                // EnableSectioning carries no plane count, so the current mode is used instead.
                // For example, EnableSectioning while TwoPlanes is current records TwoPlanes.
                SectionOperation telemetrySectionOperation = sectionOperation == SectionOperation.EnableSectioning ? CurrentSection : sectionOperation;
                // Fallback for a mode that matches none of the cases below.
                string sectionType = TelemetryManager.SinglePlane;
                switch (telemetrySectionOperation)
                {
                    case SectionOperation.SinglePlane:
                        sectionType = TelemetryManager.SinglePlane;
                        break;
                    case SectionOperation.TwoPlanes:
                        sectionType = TelemetryManager.TwoPlanes;
                        break;
                    case SectionOperation.ThreePlanes:
                        sectionType = TelemetryManager.ThreePlanes;
                        break;
                    case SectionOperation.OffsetSection:
                        sectionType = TelemetryManager.OffsetPlane;
                        break;
                }

                TelemetryManager.TrackEvent(TelemetryManager.SectionCut, _interactive3DCanvas.Graphics3DModel.TelemetryId, new Dictionary<string, string> { { TelemetryManager.Type, sectionType } });

                SectionCutOperationComplete.Set();
            });
        }

        public void SectionKeyUp(SectionOperation sectionOperation, KeyEventArgs e)
        {
            // Only the Return key triggers the section command; every other key is ignored.
            if (e.Key != Key.Return)
            {
                return;
            }

            SectionOperations(sectionOperation);
        }

        public void SectionDialog()
        {
            // cannot show any dialog (including repeatedly) if one is already displayed
            if (_sectionViewModel.IsActive)
            {
                return;
            }

            // The section state is saved before the cut is forced on, so the dialog opens after a
            // saved copy of the prior state exists.
            _interactive3DCanvas.Graphics3DModel.SectionCutModel.SaveState();
            // The cut is enabled and the canvas redrawn only when it was off, so the dialog opens
            // with the cut active.
            if (!_interactive3DCanvas.Graphics3DModel.SectionCutModel.IsEnabled)
            {
                _interactive3DCanvas.Graphics3DModel.SectionCutModel.IsEnabled = true;
                _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
            }

            _sectionViewModel.OpenSectionDialog(_windowManager);
        }

        public void Handle(SectionPlaneSelectedMessage message)
        {
            // The message index is cast directly to AxisAlignedPlane, so senders must number
            // planes the way that enum does.
            _sectionViewModel.SelectedPlane = (AxisAlignedPlane)message.Index;
            if (message.ShowContextMenu)
            {
                // The context menu gets the section view model, whose SelectedPlane was just set,
                // so its commands act on the picked plane.
                _events.PublishOnUIThread(new ContextMenuMessage("SectionPlaneContextMenu", _sectionViewModel));
            }
        }

        public void Handle(SectionProfileSelectedMessage message)
        {
            // A null profile clears the profile selection, and a non-null one only triggers a
            // redraw. Either way, the context menu is requested when the message asks for it.
            if (message.SectionProfileModel == null)
            {
                _interactive3DCanvas.Graphics3DModel.SectionCutModel.UnselectSectionProfiles();
            }
            else
            {
                _interactive3DCanvas.Graphics3DModel.UpdateCanvas();
            }
                
            if (message.ShowContextMenu)
            {
                _events.PublishOnUIThread(new ContextMenuMessage("SectionProfileContextMenu", _sectionViewModel));
            }
        }

        public void AlignSection(AxisAlignedPlane axisAlignedPlane) =>
            _interactive3DCanvas.Graphics3DModel.AlignSection(axisAlignedPlane);

        public void PlaceBy(PlaceBy placeBy) =>
                _interactive3DCanvas.Graphics3DModel.PlaceBy(placeBy);

        public void Notes(ShortcutToolBarUtilities.Note note)
        {
            // Zero keeps the remembered note type, and any other value replaces it before
            // activation.
            if (note != 0)
            {
                _selectedNote = note;
            }

            ActivateNote(_selectedNote);
        }

        /// <summary>
        /// Starts the canvas note tool for the given type. AutoNote opens a dialog built on the
        /// canvas reached through the document view model. Values without a case do nothing.
        /// </summary>
        public override void ActivateNote(ShortcutToolBarUtilities.Note note)
        {
            switch (note)
            {
                case ShortcutToolBarUtilities.Note.Vertex:
                    _interactive3DCanvas.Vertex3DNote();
                    break;

                case ShortcutToolBarUtilities.Note.Edge:
                    _interactive3DCanvas.Edge3DNote();
                    break;

                case ShortcutToolBarUtilities.Note.Surface:
                    _interactive3DCanvas.Surface3DNote();
                    break;

                case ShortcutToolBarUtilities.Note.Note3D:
                    _interactive3DCanvas.Note3D();
                    break;

                case ShortcutToolBarUtilities.Note.Note2D:
                    _interactive3DCanvas.Note2D();
                    break;

                case ShortcutToolBarUtilities.Note.AutoNote:
                    AutoNoteViewModel.OpenAutoNoteSystemDialog(_windowManager,
                        new AutoNoteViewModel(_events, this._document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas));
                    break;
            }
        }

        public void LinearMeasurements(ShortcutToolBarUtilities.LinearMeasurement linearMeasurement)
        {
            // Zero re-runs the remembered linear measurement, and any other value becomes the new
            // remembered one.
            if (linearMeasurement != 0)
            {
                _linearMeasurement = linearMeasurement;
            }

            ActivateLinearMeasurement(_linearMeasurement);
        }

        /// <summary>
        /// Three options open dialogs through helpers further down this class (minimum distance,
        /// minimum thickness, boundary volume); the others start canvas measurement tools.
        /// </summary>
        public override void ActivateAdvancedMeasurement(ShortcutToolBarUtilities.AdvancedMeasurement measurement)
        {
            switch (measurement)
            {
                case ShortcutToolBarUtilities.AdvancedMeasurement.TubeLength:
                    _interactive3DCanvas.TubeLength();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.MinimumDistance:
                    MinimumDistance();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.MinimumThickness:
                    MinimumThickness();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.MinimumDistanceBetweenEdges:
                    _interactive3DCanvas.MinimumDistanceBetweenEdges();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.MinimumDistanceBetweenSurfaces:
                    _interactive3DCanvas.MinimumDistanceBetweenTwoSurfaces();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.MinimumArcCenterToSurfaceDistance:
                    _interactive3DCanvas.MinimumDistanceArcCenterToSurface();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.BoundaryCenterByEdges:
                    _interactive3DCanvas.BoundaryCenterByEdges();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.BoundaryAreaByEdges:
                    _interactive3DCanvas.BoundaryAreaByEdges();
                    break;

                case ShortcutToolBarUtilities.AdvancedMeasurement.BoundaryVolumeBySurfaces:
                    BoundaryVolumeBySurfaces();
                    break;
            }
        }

        /// <summary>
        /// Each case starts the matching canvas angle tool. Values without a case do nothing.
        /// </summary>
        public override void ActivateAngularMeasurement(ShortcutToolBarUtilities.AngularMeasurement measurement)
        {
            switch (measurement)
            {
                case ShortcutToolBarUtilities.AngularMeasurement.ThreeVerticesAngle:
                    _interactive3DCanvas.ThreeVerticesAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.TwoEdgeAngle:
                    _interactive3DCanvas.TwoEdgeAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.SurfacePointToVertexAngle:
                    _interactive3DCanvas.SurfacePointToVertexAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.SurfacePointToEdgeAngle:
                    _interactive3DCanvas.SurfacePointToEdgeAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.TwoSurfacesAngle:
                    _interactive3DCanvas.TwoSurfacesAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.SurfacePointToSurfacePointAngle:
                    _interactive3DCanvas.SurfacePointToSurfacePointAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.SurfacePointToCircleTangentAngle:
                    _interactive3DCanvas.SurfacePointToCircleTangentAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.TwoVerticesDraftAngle:
                    _interactive3DCanvas.TwoVerticesDraftAngle();
                    break;

                case ShortcutToolBarUtilities.AngularMeasurement.SurfaceDraftAngle:
                    _interactive3DCanvas.SurfaceDraftAngle();
                    break;
            }
        }

        /// <summary>
        /// Each case starts the matching canvas linear tool. Values without a case do nothing.
        /// </summary>
        public override void ActivateLinearMeasurement(ShortcutToolBarUtilities.LinearMeasurement measurement)
        {
            switch (measurement)
            {
                case ShortcutToolBarUtilities.LinearMeasurement.VertexCoordinates:
                    _interactive3DCanvas.VertexCoordinates();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.ArcCenterCoordinates:
                    _interactive3DCanvas.ArcCenterCoordinates();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.SurfacePointCoordinates:
                    _interactive3DCanvas.SurfacePointCoordinates();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.TwoEdgeIntersectionPointCoordinates:
                    _interactive3DCanvas.TwoEdgeIntersectionPointCoordinates();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.EdgeLength:
                    _interactive3DCanvas.EdgeLength();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.Thickness:
                    _interactive3DCanvas.Thickness();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.VertexToVertex:
                    _interactive3DCanvas.VertexToVertex();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.VertexToEdge:
                    _interactive3DCanvas.VertexToEdge();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.ArcCenterToEdge:
                    _interactive3DCanvas.ArcCenterToEdge();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.ArcCenterToArcCenter:
                    _interactive3DCanvas.ArcCenterToArcCenter();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.ArcCenterToSurfacePoint:
                    _interactive3DCanvas.ArcCenterToSurfacePoint();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.SurfacePointToSurfacePoint:
                    _interactive3DCanvas.SurfacePointToSurfacePoint();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.SurfacePointToEdge:
                    _interactive3DCanvas.SurfacePointToEdge();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.DistanceBetweenTwoSurfaces:
                    _interactive3DCanvas.DistanceBetweenTwoSurfaces();
                    break;

                case ShortcutToolBarUtilities.LinearMeasurement.SumOfConnectedEdges:
                    _interactive3DCanvas.SumOfConnectedEdges();
                    break;
            }
        }

        /// <summary>
        /// Each case starts the matching canvas radial tool. Values without a case do nothing.
        /// </summary>
        public override void ActivateRadialMeasurement(ShortcutToolBarUtilities.RadialMeasurement measurement)
        {
            switch (measurement)
            {
                case ShortcutToolBarUtilities.RadialMeasurement.ArcDiameter:
                    _interactive3DCanvas.ArcDiameter();
                    break;

                case ShortcutToolBarUtilities.RadialMeasurement.ArcRadius:
                    _interactive3DCanvas.ArcRadius();
                    break;

                case ShortcutToolBarUtilities.RadialMeasurement.CircleByThreeVertices:
                    _interactive3DCanvas.CircleByThreeVertices();
                    break;
            }
        }

        public void AdvancedMeasurements(ShortcutToolBarUtilities.AdvancedMeasurement advancedMeasurement)
        {
            // Zero keeps the remembered advanced measurement, and any other value replaces it
            // before activation.
            if (advancedMeasurement != 0)
            {
                _advancedMeasurement = advancedMeasurement;
            }

            ActivateAdvancedMeasurement(_advancedMeasurement);
        }

        public void RadialMeasurements(ShortcutToolBarUtilities.RadialMeasurement radialMeasurement)
        {
            // Zero keeps the remembered radial measurement, and any other value replaces it before
            // activation.
            if (radialMeasurement != 0)
            {
                _radialMeasurement = radialMeasurement;
            }

            ActivateRadialMeasurement(_radialMeasurement);
        }

        public void AngularMeasurements(ShortcutToolBarUtilities.AngularMeasurement angularMeasurement)
        {
            // Zero keeps the remembered angular measurement, and any other value replaces it
            // before activation.
            if (angularMeasurement != 0)
            {
                _angularMeasurement = angularMeasurement;
            }

            ActivateAngularMeasurement(_angularMeasurement);
        }

        public void SmartMeasurements(SmartMeasurement smartMeasurement)
        {
            // Selected has value zero and keeps the remembered choice. For example, after
            // SmartSurfaceDimension has been picked once, a click passing Selected runs the
            // surface dimension again.
            if (smartMeasurement != 0)
            {
                _smartMeasurement = smartMeasurement;
            }

            switch (_smartMeasurement)
            {
                case ToolBarPanel3DViewModel.SmartMeasurement.SmartEdgeDimension:
                    _interactive3DCanvas.SmartEdgeDimension();
                    break;

                case ToolBarPanel3DViewModel.SmartMeasurement.SmartSurfaceDimension:
                    _interactive3DCanvas.SmartSurfaceDimension();
                    break;
            }
        }

        public void SetAngleProjection(AngleProjection angleProjection)
        {
            // Only publishes the choice. Nothing here writes the setting that
            // FirstAngleProjectionSelected and ThirdAngleProjectionSelected read.
            _events.PublishOnUIThread(new AngleProjectionMessage(angleProjection));
        }

        public void RenderingEffects()
        {
            RenderingEffectsDialogViewModel.OpenRenderingEffectsDialog(_windowManager,
                new RenderingEffectsDialogViewModel(_interactive3DCanvas, _interactive3DCanvas.Graphics3DModel.SelectedGraphics3DView));
        }

        public void ShowViewerSettings()
        {
            // Each settings dialog gets a new view model, but all of them wrap the one options
            // model created in the constructor.
            SettingsViewModel settingsViewModel = new SettingsViewModel(_events, _viewer3DOptionsModel, _interactive3DCanvas, _windowManager);
            _windowManager.ShowDialog(settingsViewModel);
        }

        public void ShowPartPropertiesCharts()
        {
            // With no children in the scene, a message box appears instead of the charts dialog.
            if (0 == Document3DBrowserViewModel.Browser3DViewsViewModel.Graphics3DModel.Scene.Children.Count)
            {
                SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("PartPropertiesChartsCannotBeDisplayed").ToString(),
                    Application.Current.TryFindResource("PartPropertiesCharts").ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                PartPropertiesCharts.PartPropertiesChartsViewModel.OpenPartPropertiesChartsDialog(_windowManager, _events, Document3DBrowserViewModel);
            }
        }

        public void ShowProperties()
        {
            // Assembly selection takes priority, and any selected assembly item sends the
            // properties command to the assembly browser. Otherwise exactly one markup opens its
            // own properties. With none, the user is asked to select an item; with several, to
            // select a single markup.
            var assemblyItemViewModels = _document3DBrowserViewModel.Browser3DAssemblyViewModel.SelectionModel.SelectedItems.ToList();
            var markupViewModels = _document3DBrowserViewModel.Browser3DMarkupsViewModel.SelectionModel.SelectedItems.OfType<MarkupItemViewModel>().ToList();
            if (assemblyItemViewModels.Count > 0)
            {
                _document3DBrowserViewModel.Browser3DAssemblyViewModel.Handle(new AssemblyTreeMessage(AssemblyTreeMessage.MessageType.Properties));
            }
            else if (markupViewModels.Count == 1)
            {
                markupViewModels.First().Properties();
            }
            else
            {
                SpinFire.Controls.MessageBox.MessageBox.Show(markupViewModels.Count > 1
                                                                 ? Application.Current.TryFindResource("PleaseSelectASingleMarkupItem").ToString()
                                                                 : Application.Current.TryFindResource("PleaseSelectAtLeastOneItem").ToString(),
                                                             Application.Current.TryFindResource("ItemProperties").ToString(),
                                                             MessageBoxButton.OK,
                                                             MessageBoxImage.Information);
            }
        }

        public void BoundaryVolumeBySurfaces()
        {
            // Each call builds a new view model on the canvas reached through the document view
            // model, so the dialog starts without earlier results.
            BoundaryVolumeBySurfacesViewModel.OpenBoundaryVolumeBySurfacesSystemDialog(_windowManager,
                new BoundaryVolumeBySurfacesViewModel(_events, this._document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas)
                );
        }

        public void MinimumDistance()
        {
            // A fresh view model on the same canvas path is created per call, as for boundary
            // volume.
            MinimumDistanceViewModel.OpenMinimumDistanceSystemDialog(_windowManager,
                new MinimumDistanceViewModel(_events, this._document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas)
                );
        }

        public void MinimumThickness()
        {
            // A fresh view model on the same canvas path is created per call, as for boundary
            // volume.
            MinimumThicknessViewModel.OpenMinimumThicknessSystemDialog(_windowManager,
                new MinimumThicknessViewModel(_events, this._document3DBrowserViewModel.Document3DViewModel.Interactive3DCanvas)
                );
        }

        public void AnalysisMeasurement(AnalysisType analysisType)
        {
            // Selected re-runs the remembered analysis, and any other value replaces it first.
            // Model compare reuses the long-lived view model shared with the graphics model; the
            // other analyses open through static dialog helpers.
            if (analysisType != AnalysisType.Selected)
            {
                _analysisType = analysisType;
            }

            switch (_analysisType)
            {
                case AnalysisType.ModelCompare:
                    _modelCompareViewModel.OpenModelCompareSystemDialog(_windowManager);
                    break;

                case AnalysisType.DraftAngleAnalysis:
                    DraftAngleAnalysisViewModel.OpenDraftAngleAnalysisDialog(_windowManager, _events, _document3DBrowserViewModel);
                    break;

                case AnalysisType.WallThicknessAnalysis:
                    WallThicknessAnalysisViewModel.OpenWallThicknessAnalysisDialog(_windowManager, _events, _document3DBrowserViewModel);
                    break;

                case AnalysisType.CurvatureAnalysis:
                    CurvatureAnalysisViewModel.OpenCurvatureAnalysisDialog(_windowManager, _events, _document3DBrowserViewModel, _interactive3DCanvas.Graphics3DModel);
                    break;

                case AnalysisType.RuleBasedColoring:
                    RuleBasedColoringViewModel.OpenRuleBasedColoringsDialog(_windowManager, _events, _document3DBrowserViewModel);
                    break;
            }
        }

        public void AdvancedSelection()
        {
            AdvancedSelectionViewModel.OpenAdvancedSelectionSystemDialog(_events, _windowManager, _document3DBrowserViewModel.Browser3DAssemblyViewModel);
        }

        public Packing3DViewModel Packing3D()
        {
            // Opens the dialog on the same packing instance the graphics model holds and returns
            // it, so callers can work with that shared view model.
            _packing3DViewModel.OpenPacking3DSystemDialog(_windowManager);
            return _packing3DViewModel;
        }

        public void ModelCompare()
        {
            // Reuses the model-compare instance built in the constructor, so its state carries
            // over between openings.
            _modelCompareViewModel.OpenModelCompareSystemDialog(_windowManager);
        }

        public void ExplodedAssembly()
        {
            // Reuses the exploded-assembly instance built in the constructor, which has
            // ApplyToHiddenParts set.
            _explodedAssemblyViewModel.OpenExplodedSystemDialog(_windowManager);
        }

        public void AddCoordinateSystem()
        {
            // Creating the coordinate system is left to whoever handles this message.
            _events.PublishOnUIThread(new ToolBarPanel3DMessage(ToolBarPanel3DMessage.MessageType.AddNewCoordinateSystem));
        }

        #endregion

        #region Event Handlers

        public void Handle(CameraProjectionMessage message)
        {
            // Only the toolbar's projection state changes. The setter does not call the model, and
            // a repeated value does nothing.
            SelectedCameraProjectionMode = message.CameraProjection;
        }
        public void Handle(RenderModeMessage message)
        {
            // Messages about part of the model are ignored. The field is written directly rather
            // than through SelectedRenderMode, so the mode is not applied again and no transaction
            // is pushed.
            if (!message.IsEntireModel)
            {
                return;
            }
            _renderMode = message.RenderMode;
            NotifyOfPropertyChange(() => SelectedRenderMode);
            NotifyOfPropertyChange(() => SelectedRenderModeAsString);
        }

        public void Handle(SectionCutToggledMessage message)
        {
            // Assigned through the property, which raises nothing itself, so the change is
            // announced here.
            IsSectioningEnabled = message.IsEnabled;
            NotifyOfPropertyChange(() => IsSectioningEnabled);
        }

        public void Handle(SectionStatusMessage message)
        {
            // Goes through the setter, so an unchanged value skips the model call and leaving
            // sectioning can end move-section mode.
            SectionEnabled = message.IsEnabled;

            // An offset section takes priority. Otherwise the number of planes in use picks the
            // mode, for example 2 gives TwoPlanes. Any other count leaves CurrentSection as it
            // was.
            if (_interactive3DCanvas.Graphics3DModel.SectionCutModel.IsOffsetSection)
            {
                CurrentSection = SectionOperation.OffsetSection;
            }
            else
            {
                switch (_interactive3DCanvas.Graphics3DModel.SectionCutModel.NumberOfPlanesInUse)
                {
                    case 1:
                        CurrentSection = SectionOperation.SinglePlane;
                        break;
                    case 2:
                        CurrentSection = SectionOperation.TwoPlanes;
                        break;
                    case 3:
                        CurrentSection = SectionOperation.ThreePlanes;
                        break;
                }
            }

            // Announced because its getter reads the section model, whose state this message
            // reports.
            NotifyOfPropertyChange(() => ShowSectionPlanes);
        }

        public override void Handle(GraphicsViewSelectedMessage message)
        {
            // The selected view changed, so every property whose getter reads the selected view is
            // announced before the base handler runs.
            NotifyOfPropertyChange(() => CurrentViewCameraDirection);
            NotifyOfPropertyChange(() => Is3DView);
            NotifyOfPropertyChange(() => IsRotateMode);
            NotifyOfPropertyChange(() => IsPanMode);
            NotifyOfPropertyChange(() => IsZoomMode);
            NotifyOfPropertyChange(() => IsMoveSectionMode);
            NotifyOfPropertyChange(() => IsMagnifyingGlassMode);
            NotifyOfPropertyChange(() => CanShowOrMoveSection);
            base.Handle(message);
        }

        public override void UpdateLanguage()
        {
            base.UpdateLanguage();
            // After the base language update, the abbreviation is announced so bindings read it
            // again.
            NotifyOfPropertyChange(() => WeightUnitAbbreviation);
        }
        #endregion
    }
}
