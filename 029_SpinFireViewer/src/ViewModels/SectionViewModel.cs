/*
 * Drives the section-cut dialog. It exposes the canvas's shared SectionCutModel and
 * Graphics3DModel as bindable properties, turns toolbar and menu actions into calls on those
 * models, and redraws the canvas after each change. Toggles, moves, rotations, flips and
 * highlights act on one selected axis-aligned plane, and most edits re-raise HasPendingChanges,
 * which reads the position or orientation pick view model for the open tab. The rotation step is
 * kept in radians and shown as text in the active angular unit, converted in both directions.
 * Activation subscribes to events and reloads state; deactivation saves the window position,
 * unsubscribes and broadcasts the section status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using Caliburn.Micro;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Controls.ColorPicker;
using SpinFire.Controls.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using static SpinFire.Graphics.Models.PlaneModel;
using static SpinFire.Graphics.Models.PlaneModel;
using SpinFire.Graphics.Models.Sectioning;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Sectioning;
using SpinFire.IO.Data.Primitives;
using SpinFire.LinearAlgebra;
using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.ViewModels;
using SpinFire.UI.Options;
using SpinFire.Viewer.Attributes;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.ViewModels.Markups;

namespace SpinFire.Viewer.ViewModels
{
    public class SectionViewModel : PickPositionOrientationViewModel<SectionViewModel>, IHandle<SectionCutMaterialMessage>, IHandle, IHandle<SectionPlaneUpdatedMessage>, IHandle<SectionStatusMessage>, IHandle<ViewItemModelMessage>, IHandle<AngularUnitMessage>, IHandle<MeasurementResultInformationPanelCloseMessage>, IAngularUnit
    {
        #region Private declarations
        /// <summary>
        /// Window Manager
        /// </summary>
        private readonly IWindowManager _windowManager;
        /// <summary>
        /// Reference to the section cut model
        /// </summary>
        private readonly SectionCutModel _sectionCutModel;
        /// <summary>
        /// Reference to the graphics model
        /// </summary>
        private Graphics3DModel _graphics3DModel;
        /// <summary>
        /// Reference to the current language key
        /// </summary>
        private string _languageKey;

        /// <summary>
        /// The plane that moves, rotations, axis highlights, flips, focus and disabling act on. The
        /// constructor starts it at YZ, and each activation reloads it from the model's last
        /// selected plane.
        /// </summary>
        private AxisAlignedPlane _selectedPlane;
        /// <summary>
        /// Window position saved on deactivation. Both stay null until the dialog has been closed
        /// once, and then the restore falls back to placing the window beside the main window.
        /// </summary>
        private double? _previousWindowTop;
        private double? _previousWindowLeft;
        /// <summary>
        /// Step for Increment and Decrement, in the active length unit. MoveSelectedSectionPlane
        /// converts it to the default unit before moving.
        /// </summary>
        private float _moveIncrement;
        /// <summary>
        /// Rotation step in radians, always the last value parsed from valid text. Invalid text
        /// leaves it unchanged.
        /// </summary>
        private double _rotationAngle;
        private string _rotationAngleInputText;
        private int _selectedTabIndex;
        /// <summary>
        /// Created on first use and then reused by both the edge and face color pickers, so the
        /// palette section is added only once.
        /// </summary>
        private ColorPickerDataContext _colorPickerDataContext;
        private readonly Document3DBrowserViewModel _document3DBrowserViewModel;
        /// <summary>
        /// Reference to the 3D browser view model
        /// </summary>
        public Document3DBrowserViewModel Document3DBrowserViewModel
        {
            get { return _document3DBrowserViewModel; }
        }
        /// <summary>
        /// Gets or sets whether the profile faces should use part color
        /// </summary>
        public bool UsePartColorForProfileFacesColor
        {
            get
            {
                return _sectionCutModel.UsePartColorForProfileFacesColor;
            }
            set
            {
                _sectionCutModel.UsePartColorForProfileFacesColor = value;
                NotifyOfPropertyChange(() => UsePartColorForProfileFacesColor);
            }
        }
        public bool HasPendingChanges
        {
            get
            {
                // && binds tighter than ||, so this is true only for the Position tab with pending
                // position picks, or the Orientation tab with pending orientation picks. Any other
                // tab gives false.
                return SelectedTab == SectionCutModel.SectionDialogTab.Position && PickPositionViewModel.HasPendingChanges || SelectedTab == SectionCutModel.SectionDialogTab.Orientation && PickOrientationViewModel.HasPendingChanges;
            }
        }

        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                // Changing the tab changes which pick view model HasPendingChanges reads, so both
                // properties are raised.
                _selectedTabIndex = value;
                NotifyOfPropertyChange(() => SelectedTabIndex);
                NotifyOfPropertyChange(() => HasPendingChanges);
            }
        }

        public SectionCutModel.SectionDialogTab SelectedTab
        {
            get
            {
                // The tab is the integer index cast to the enum, so the enum values must match the
                // tab order in the view.
                return (SectionCutModel.SectionDialogTab)_selectedTabIndex;
            }

            set
            {
                SelectedTabIndex = (int)value;
            }
        }

        public bool SectionCutMeasurementAndExportEnabled
        {
            get
            {
                // Measurement and export need exactly one plane in use. With zero planes, or two
                // or more, they are off.
                return IsLicensed && _sectionCutModel.NumberOfPlanesInUse == 1;
            }
        }

        public bool FocusOnPlaneEnabled
        {
            get
            {
                // Focusing is unavailable while an offset section is active, because it targets
                // one axis-aligned plane.
                return IsLicensed && _sectionCutModel.IsEnabled && !_sectionCutModel.IsOffsetSection;
            }
        }

        public bool CanEnableProjectionMode
        {
            get
            {
                return IsLicensed && _sectionCutModel.NumberOfPlanesInUse > 0;
            }
        }

        public bool ProjectionModeEnabled
        {
            get
            {
                return _sectionCutModel.ProjectionModeEnabled;
            }
            set
            {
                // Assigning the same value is ignored, so no pending-change notification is raised
                // for it.
                if (value != _sectionCutModel.ProjectionModeEnabled)
                {
                    _sectionCutModel.ProjectionModeEnabled = value;
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }
        /// <summary>
        /// Whether an aligned with XY option is available
        /// </summary>
        public bool AlignXYEnabled
        {
            get
            {
                // The model decides whether the selected plane can be aligned to XY. XZ and YZ
                // below follow the same pattern.
                return _sectionCutModel.CanAlignToPlane(_selectedPlane, AxisAlignedPlane.XY);
            }
        }
        /// <summary>
        /// Whether an aligned with XZ option is available
        /// </summary>
        public bool AlignXZEnabled
        {
            get
            {
                return _sectionCutModel.CanAlignToPlane(_selectedPlane, AxisAlignedPlane.XZ);
            }
        }
        /// <summary>
        /// Whether an aligned with YZ option is available
        /// </summary>
        public bool AlignYZEnabled
        {
            get
            {
                return _sectionCutModel.CanAlignToPlane(_selectedPlane, AxisAlignedPlane.YZ);
            }
        }
        /// <summary>
        /// Gets or sets the length to move in either direction
        /// </summary>
        public float MoveIncrement
        {
            get
            {
                return _moveIncrement;
            }
            set
            {
                // Values within a tiny tolerance of the current step are treated as unchanged, so
                // no notifications fire for them.
                if (!SpinFire.Graphics.Utilities.Math3DUtilities.Equal(_moveIncrement, value, 9.99999971718068537384E-10))
                {
                    _moveIncrement = value;
                    NotifyOfPropertyChange(() => MoveIncrement);
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }
        /// <summary>
        /// Gets or sets which axis the plane is on
        /// </summary>
        public AxisAlignedPlane SelectedPlane
        {
            get
            {
                return _selectedPlane;
            }
            set
            {
                // Reassigning the same plane does nothing. This also makes the fallback in
                // SectionSelectedPlaneEnabledCheck a no-op when no plane is enabled.
                if (_selectedPlane != value)
                {
                    _selectedPlane = value;
                    // The highlight is only drawn while the planes are visible. The settings are
                    // refreshed either way so the pick panels and the rotation text follow the new
                    // plane.
                    if (ShowSectionPlanes)
                    {
                        _sectionCutModel.HighlightPlane(_selectedPlane);
                        _graphics3DModel.RefreshUpdateCanvas();
                    }
                    RefreshSettings();
                    NotifyOfPropertyChange(() => SelectedPlane);
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }
        /// <summary>
        /// Whether there are multiple planes in the scene
        /// </summary>
        public bool MultiplePlanes
        {
            get
            {
                // Counts planes in use in the model. A toggle setter changes this, so each toggle
                // re-raises MultiplePlanes.
                return _sectionCutModel.NumberOfPlanesInUse > 1;
            }
        }
        /// <summary>
        /// Gets or sets whether the planes in the scene are visible
        /// </summary>
        public bool ShowSectionPlanes
        {
            get
            {
                return _sectionCutModel.ShowSectionPlanes;
            }
            set
            {
                _sectionCutModel.ShowSectionPlanes = value;
                NotifyOfPropertyChange(() => ShowSectionPlanes);
            }
        }
        /// <summary>
        /// Gets or sets whether the material assigned to a section cut
        /// is being shown
        /// </summary>
        public bool ShowCutMaterial
        {
            get
            {
                return _graphics3DModel.ShowCutMaterial;
            }
            set
            {
                _graphics3DModel.ShowCutMaterial = value;
                NotifyOfPropertyChange(() => ShowCutMaterial);
            }
        }
        /// <summary>
        /// Gets or sets whether the trackboll area properties is visible
        /// </summary>
        public bool TrackAreaProperties
        {
            get
            {
                return _sectionCutModel.IsTracking;
            }
            set
            {
                _sectionCutModel.IsTracking = value;
                NotifyOfPropertyChange(() => TrackAreaProperties);
            }
        }
        /// <summary>
        /// Gets or sets whether profile faces are shown
        /// </summary>
        public bool ShowProfileFaces
        {
            get
            {
                return _sectionCutModel.ShowProfileFaces;
            }
            set
            {
                _sectionCutModel.ShowProfileFaces = value;
                NotifyOfPropertyChange(() => ShowProfileFaces);
            }
        }
        /// <summary>
        /// Gets or sets whether profile edges are shown
        /// </summary>
        public bool ShowProfileEdges
        {
            get
            {
                return _sectionCutModel.ShowProfileEdges;
            }
            set
            {
                _sectionCutModel.ShowProfileEdges = value;
                NotifyOfPropertyChange(() => ShowProfileEdges);
            }
        }
        /// <summary>
        /// Gets whether the section rendering is on or off
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _sectionCutModel.IsEnabled;
            }
        }

        public bool SectionEditingEnabled
        {
            get
            {
                // Editing also requires the base permission flag, unlike FocusOnPlaneEnabled,
                // which checks the license.
                return IsAllowedToMakeChanges && _sectionCutModel.IsEnabled && !_sectionCutModel.IsOffsetSection;
            }
        }

        /// <summary>
        /// Whether the Y-Z plane is turned on
        /// </summary>
        public bool YZPlaneEnabled
        {
            get
            {
                return _sectionCutModel.YZPlaneEnabled;
            }
            set
            {
                //do not set section if offset section is enabled
                if (_sectionCutModel.YZPlaneEnabled != value && (_sectionCutModel.OffsetSection == null || !_sectionCutModel.OffsetSection.IsEnabled))
                {
                    // SectionSelectedPlaneEnabledCheck runs after the model change, so it sees the
                    // new enabled state when it picks a replacement plane.
                    _sectionCutModel.YZPlaneEnabled = value;
                    _graphics3DModel.RefreshUpdateCanvas();
                    //make sure the currently selected plane is enabled
                    SectionSelectedPlaneEnabledCheck();
                    NotifyOfPropertyChange(() => YZPlaneEnabled);
                    NotifyOfPropertyChange(() => MultiplePlanes);
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }
        /// <summary>
        /// Whether the X-Z plane is turned on
        /// </summary>
        public bool XZPlaneEnabled
        {
            get
            {
                return _sectionCutModel.XZPlaneEnabled;
            }
            set
            {
                //do not set section if offset section is enabled
                if (_sectionCutModel.XZPlaneEnabled != value && (_sectionCutModel.OffsetSection == null || !_sectionCutModel.OffsetSection.IsEnabled))
                {
                    _sectionCutModel.XZPlaneEnabled = value;
                    _graphics3DModel.RefreshUpdateCanvas();
                    //make sure the currently selected plane is enabled
                    SectionSelectedPlaneEnabledCheck();
                    NotifyOfPropertyChange(() => XZPlaneEnabled);
                    NotifyOfPropertyChange(() => MultiplePlanes);
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }
        /// <summary>
        /// Whether the X-Y plane is turned on
        /// </summary>
        public bool XYPlaneEnabled
        {
            get
            {
                return _sectionCutModel.XYPlaneEnabled;
            }
            set
            {
                //do not set section if offset section is enabled
                if (_sectionCutModel.XYPlaneEnabled != value && (_sectionCutModel.OffsetSection == null || !_sectionCutModel.OffsetSection.IsEnabled))
                {
                    _sectionCutModel.XYPlaneEnabled = value;
                    _graphics3DModel.RefreshUpdateCanvas();
                    //make sure the currently selected plane is enabled
                    SectionSelectedPlaneEnabledCheck();
                    NotifyOfPropertyChange(() => XYPlaneEnabled);
                    NotifyOfPropertyChange(() => MultiplePlanes);
                    NotifyOfPropertyChange(() => HasPendingChanges);
                }
            }
        }

        /// <summary>
        /// Gets or sets the rotation angle text in the active angular unit
        /// </summary>
        [AngleInputTextValidation("RotationValueValidation")]
        public string RotationAngleInputText
        {
            get
            {
                return _rotationAngleInputText;
            }
            set
            {
                if (_rotationAngleInputText != value)
                {
                    // Set the value before checking for validation errors
                    _rotationAngleInputText = value;
                    // The text is stored before validation is raised. The validation attribute
                    // then checks this new text, and only text that passes is parsed into
                    // _rotationAngle.
                    NotifyOfPropertyChange(() => RotationAngleInputText);
                    NotifyOfPropertyChange(() => NoValidationErrors);
                    if (NoValidationErrors)
                    {
                        ConvertRotationAngleToRadianValue();
                        NotifyOfPropertyChange(() => HasPendingChanges);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the units abbreviation for the current angular unit
        /// </summary>
        public string AngularUnitAbbreviation
        {
            get
            {
                return _graphics3DModel.AngularUnitAbbreviation;
            }
        }

        public AngularUnit AngularUnit
        {
            get
            {
                return _graphics3DModel.AngularUnit;
            }
        }
        #endregion
        #region Utilities

        private void ConvertRotationAngleToOldValue()
        {
            // Writes the field directly instead of using the setter. This avoids re-parsing the
            // text back to radians, and it overwrites any unparsed invalid text with the last
            // valid angle. Example: 5 degrees = π/36 ≈ 0.0873 rad, shown as "5" when the unit is
            // degrees.
            MarkupUtilities.ConvertAngle(AngularUnit.Radians, _rotationAngle, AngularUnit, out _rotationAngleInputText);
            NotifyOfPropertyChange(() => RotationAngleInputText);
        }

        private void ConvertRotationAngleToRadianValue()
        {
            object convertedAngle;
            // The converter returns an object, which is unboxed to double. The conversion relies
            // on the text having already passed validation.
            MarkupUtilities.ConvertAngle(AngularUnit, RotationAngleInputText, AngularUnit.Radians, out convertedAngle);
            _rotationAngle = (double)convertedAngle;
        }

        private void HandleActiveUnitChangedMessage()
        {
            NotifyOfPropertyChange(() => AngularUnitAbbreviation);
            NotifyOfPropertyChange(() => AngularUnit);
            // After a unit change, the stored radian value is rendered again in the new unit, so
            // the angle itself is unchanged.
            ConvertRotationAngleToOldValue();
        }

        /// <summary>
        /// Makes sure the selected plane is one of the planes that is turned on
        /// </summary>
        private void SectionSelectedPlaneEnabledCheck()
        {
            // Runs after a plane toggle. If the selected plane was just switched off, the first
            // enabled plane in the order XY, XZ, YZ is chosen. Example: YZ is selected and turned
            // off, XY is off and XZ is on, so XZ is chosen. If none is enabled, the selection
            // stays as it is.
            if (((SelectedPlane == AxisAlignedPlane.XY && !XYPlaneEnabled) || (SelectedPlane == AxisAlignedPlane.XZ && !XZPlaneEnabled)) || (SelectedPlane == AxisAlignedPlane.YZ && !YZPlaneEnabled))
            {
                SelectedPlane = XYPlaneEnabled ? AxisAlignedPlane.XY :
                    XZPlaneEnabled ? AxisAlignedPlane.XZ :
                    YZPlaneEnabled ? AxisAlignedPlane.YZ : SelectedPlane;
            }
        }

        /// <summary>
        /// Move the plane
        /// </summary>
        /// <param name="moveDistance"></param>
        private void MoveSelectedSectionPlane(float moveDistance)
        {
            // The step is in the active length unit and is converted to the model's default unit
            // before the move. A negative value moves the other way.
            _sectionCutModel.Move(_selectedPlane, _graphics3DModel.ConvertLengthFromActiveToDefaultUnit(moveDistance));
            _graphics3DModel.RefreshUpdateCanvas();
        }

        /// <summary>
        /// Rotate the plane
        /// </summary>
        /// <param name="flipDirection"></param>
        private void RotateSelectedSectionPlane(double flipDirection, PlaneAxis planePlaneAxis)
        {
            // The angle is kept in radians, while the section cut model rotates by degrees.
            _sectionCutModel.RotateAroundAxis(_selectedPlane, flipDirection * 180 / Math.PI, planePlaneAxis);
            // The canvas is redrawn after every model change so the rotated plane is shown at
            // once.
            _graphics3DModel.RefreshUpdateCanvas();
        }

        private bool ShowProfileColorPicker(System.Windows.Media.Color selectedColor)
        {
            if (_colorPickerDataContext == null)
            {
                // The first call creates the picker state and adds the RGB palette from the saved
                // selection. Later calls only replace the selected color.
                _colorPickerDataContext = new ColorPickerDataContext(selectedColor, true);
                ColorPalettesOptionViewModel.AddPaletteSection(_colorPickerDataContext, Viewer3DSettings.Default.SelectedColorPalette, Common.Utilities.ColorUtilities.ColorPaletteType.Rgb);
            }
            else
            {
                _colorPickerDataContext.SelectedColor = selectedColor;
            }
            // Forbidden colors are reset on every opening, so no exclusions carry over between the
            // edge and face pickers.
            _colorPickerDataContext.ResetForbiddenColors();
            // The result is read as accepted unless the dialog returns false. A null result also
            // counts as accepted.
            return ColorPicker.ShowDialog(_colorPickerDataContext) ?? true;
        }

        private void UpdateDisplayName()
        {
            // The title comes from application resources, so it follows the current language.
            // OnLanguageChanged and OpenSectionDialog both call this.
            DisplayName = Application.Current.TryFindResource("DefineSectionDialogTitle").ToString();
        }

        protected void RefreshSettings()
        {
            // The rotation text is refreshed before the base settings. This uses new, not
            // override, so calls typed as the base class skip this step.
            ConvertRotationAngleToOldValue();
            base.RefreshSettings();
        }

        public override void OnLanguageChanged()
        {
            base.OnLanguageChanged();
            UpdateDisplayName();
        }

        #endregion

        /// <summary>
        /// Section cut profile edges option
        /// </summary>
        public void ProfileEdgesColor()
        {
            if (ShowProfileColorPicker(_graphics3DModel.ProfileEdgeColor))
            {
                // The shared picker state holds the chosen color once the dialog is accepted.
                _graphics3DModel.SetProfileEdgeColor(_colorPickerDataContext.SelectedColor);
            }
        }
        /// <summary>
        /// Section cut profile faces option
        /// </summary>
        public void ProfileFacesColor()
        {
            if (ShowProfileColorPicker(_graphics3DModel.ProfileFaceColor))
            {
                // The cached item states are updated only when part color was not already in use,
                // before the face color is changed.
                if (!UsePartColorForProfileFacesColor)
                {
                    _graphics3DModel.UpdateCachedAssemblyItemStates();
                }
                _graphics3DModel.SetProfileFaceColor(_colorPickerDataContext.SelectedColor);
                // A chosen face color turns off part coloring, which also raises its property
                // change. The canvas is then updated once.
                UsePartColorForProfileFacesColor = false;
                _graphics3DModel.UpdateCanvas();
            }
        }

        public void FlipPlane(AxisAlignedPlane sectionPlane)
        {
            _sectionCutModel.FlipPlane(sectionPlane);
            // Unlike FlipCurrentPlane, this also rebuilds the section-cut graphics and refreshes
            // the orientation picker, because flipping changes the plane normal.
            _sectionCutModel.UpdateSectionCutGraphics(true, true);
            _graphics3DModel.RefreshUpdateCanvas();

            PickOrientationViewModel.RefreshSettings();
            NotifyOfPropertyChange(() => HasPendingChanges);
        }

        public void FlipSection()
        {
            _sectionCutModel.FlipSection();
            _graphics3DModel.RefreshUpdateCanvas();
            // Refresh
            PickOrientationViewModel.RefreshSettings();

            NotifyOfPropertyChange(() => HasPendingChanges);
        }

        /// <summary>
        /// Moved one increment forward
        /// </summary>
        public void Increment()
        {
            MoveSelectedSectionPlane(_moveIncrement);
            // A move changes the plane position, so the position picker is reloaded to show it.
            PickPositionViewModel.RefreshSettings();
        }

        /// <summary>
        /// Moved one increment backward
        /// </summary>
        public void Decrement()
        {
            MoveSelectedSectionPlane(-_moveIncrement);
            PickPositionViewModel.RefreshSettings();
        }

        /// <summary>
        /// Rotate one increment forward
        /// </summary>
        public void IncrementRotateX()
        {
            // _rotationAngle is in radians. It starts at 5 degrees in the constructor and changes
            // once valid text is entered.
            RotateSelectedSectionPlane(_rotationAngle, PlaneAxis.X);
            PickOrientationViewModel.RefreshSettings();
        }

        /// <summary>
        /// Rotate one increment backward
        /// </summary>
        public void DecrementRotateX()
        {
            // The negated radian step rotates by the same amount in the opposite direction.
            RotateSelectedSectionPlane(-_rotationAngle, PlaneAxis.X);
            PickOrientationViewModel.RefreshSettings();
        }

        /// <summary>
        /// Rotate one increment forward
        /// </summary>
        public void IncrementRotateY()
        {
            // Same pattern as the X-axis rotation, but about the plane's Y axis.
            RotateSelectedSectionPlane(_rotationAngle, PlaneAxis.Y);
            PickOrientationViewModel.RefreshSettings();
        }

        /// <summary>
        /// Rotate one increment backward
        /// </summary>
        public void DecrementRotateY()
        {
            RotateSelectedSectionPlane(-_rotationAngle, PlaneAxis.Y);
            PickOrientationViewModel.RefreshSettings();
        }
        #region Context menu on Default Toolbar -> Rotate

        public void OnMouseEnterRotateX(System.Windows.Input.MouseEventArgs eventArgs)
        {
            // Hovering a rotate button highlights the axis that rotation would use on the selected
            // plane. Leaving the button clears the highlight.
            _sectionCutModel.HighlightPlaneAxis(_selectedPlane, Axis.XAxis, true);
            _graphics3DModel.RefreshUpdateCanvas();
        }

        public void OnMouseLeaveRotateX(System.Windows.Input.MouseEventArgs eventArgs)
        {
            _sectionCutModel.HighlightPlaneAxis(_selectedPlane, Axis.XAxis, false);
            _graphics3DModel.RefreshUpdateCanvas();
        }

        public void OnMouseEnterRotateY(System.Windows.Input.MouseEventArgs eventArgs)
        {
            _sectionCutModel.HighlightPlaneAxis(_selectedPlane, Axis.YAxis, true);
            _graphics3DModel.RefreshUpdateCanvas();
        }

        public void OnMouseLeaveRotateY(System.Windows.Input.MouseEventArgs eventArgs)
        {
            _sectionCutModel.HighlightPlaneAxis(_selectedPlane, Axis.YAxis, false);
            _graphics3DModel.RefreshUpdateCanvas();
        }
        #endregion
        public override void CheckForPendingChanges()
        {
            // Base hook that lets callers re-raise the pending-change state after picker edits.
            NotifyOfPropertyChange(() => HasPendingChanges);
        }

        public override void OnPick()
        {
            // After a pick, the settings are reloaded so the rotation text and pick panels match
            // the model.
            RefreshSettings();
            NotifyOfPropertyChange(() => HasPendingChanges);
        }

        public override void OnPickActivate(PickViewModel pickViewModel)
        {
            // Records which picker was last active. Any picker other than the position one counts
            // as orientation.
            _sectionCutModel.LastPickOperation = pickViewModel == PickPositionViewModel ? SectionCutModel.PickOperation.Position : SectionCutModel.PickOperation.Orientation;
        }

        private static bool IsValid(double x, double y)
        {
            // Accepts only coordinates from zero up to the virtual screen size. x is the window
            // top, compared with the height; y is the window left, compared with the width.
            return x >= 0 && y >= 0 && x < SystemParameters.VirtualScreenHeight && y < SystemParameters.VirtualScreenWidth;
        }

        private void StorePreviousWindowLocation()
        {
            if (Window != null)
            {
                _previousWindowTop = Window.Top;
                _previousWindowLeft = Window.Left;
                // Manual startup location makes the window keep the stored Top and Left when it is
                // shown again.
                Window.WindowStartupLocation = WindowStartupLocation.Manual;
            }
        }

        private void RestorePreviousWindowLocation()
        {
            Window.WindowStartupLocation = WindowStartupLocation.Manual;
            // A stored position is reused only if both values exist and lie within the screen
            // bounds. Otherwise the window is placed beside the application's main window.
            if (_previousWindowTop.HasValue && _previousWindowLeft.HasValue && IsValid(_previousWindowTop.Value, _previousWindowLeft.Value))
            {
                Window.Top = (double)_previousWindowTop;
                Window.Left = (double)_previousWindowLeft;
            }
            else
            {
                System.Windows.Forms.Screen screen;
                WindowsUtilities.MoveWindowToLeftTopPosition(Window, System.Windows.Application.Current.MainWindow, out screen, true);
            }
        }
        private void SetAlignment(AxisAlignedPlane axisAlignedPlane)
        {
           

            // Alignment applies to the model's last selected plane graphics, not to
            // _selectedPlane. The three toggles are then re-raised so the view rereads them.
            _sectionCutModel.AlignSectionPlane(_sectionCutModel.LastSelectedSectionPlaneGraphicsModel, axisAlignedPlane);
            NotifyOfPropertyChange(() => YZPlaneEnabled);
            NotifyOfPropertyChange(() => XZPlaneEnabled);
            NotifyOfPropertyChange(() => XYPlaneEnabled);
            // Assigning through the setter highlights the aligned plane when planes are shown, and
            // refreshes the settings.
            SelectedPlane = axisAlignedPlane;
        }
        #region Overrides
        protected override void OnWindowLoaded()
        {
            //check if the coordinates are valid and make sure the dialog will display
            RestorePreviousWindowLocation();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _events.Subscribe(this);
            //check to see if the culture has change
            if (!_languageKey.Equals(Settings.Default.LanguageKey))
            {
                // The display name is reloaded only if the language changed while the dialog was
                // inactive.
                _languageKey = Settings.Default.LanguageKey;
                OnLanguageChanged();
            }

            RebuildRelativeCoordinateSystems();

            var activeCoordinateSystem = _graphics3DModel.MarkupsModel.CoordinateSystemsModel.ActiveCoordinateSystem;
            // RelativeTo becomes null when no rebuilt coordinate system view model matches the
            // active one.
            RelativeTo = RelativeCoordinateSystemViewModels.FirstOrDefault(a=>a.CoordinateSystemModel.Equals(activeCoordinateSystem));

            RefreshSettings();
            // Set after RefreshSettings and through the field, so this skips the highlight and
            // notifications that the SelectedPlane setter would raise.
            _selectedPlane = _sectionCutModel.LastSelectedPlane;
            _graphics3DModel.UpdateCanvas();
            
        }

        protected override void OnDeactivate(bool close)
        {
            StorePreviousWindowLocation();
            // The view model subscribes again each time it is activated, so it receives messages
            // whenever it is shown again.
            _events.Unsubscribe(this);
            // This is published after unsubscribing, so this view model does not handle its own
            // status message. Other listeners receive the final enabled state.
            _graphics3DModel.Events.PublishOnUIThread(new SectionStatusMessage(_sectionCutModel.IsEnabled));
            _graphics3DModel.UpdateCanvas();
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Rolls back the changes made to the section cut model
        /// </summary>
        public override void Cancel()
        {
            // Rollback all changes made to the model
            _sectionCutModel.RollBack();
            // The rollback runs before the base cancel, so the model is restored before the dialog
            // closes.
            base.Cancel();
        }
        #endregion

        #region Handle messages
        public void Handle(SectionPlaneUpdatedMessage message)
        {
            // whenever the actions are updated, the caller will use this event to update the UI.
            // For example, when a measurement is deleted, the sectioning model action will be update and notify UI with this message
            RefreshSettings();
            // Removing a measurement or changing the planes can change how many planes are in use
            // and whether an offset section exists. The properties that depend on those are
            // re-raised.
            NotifyOfPropertyChange(() => SectionCutMeasurementAndExportEnabled);
            NotifyOfPropertyChange(() => FocusOnPlaneEnabled);
            NotifyOfPropertyChange(() => HasPendingChanges);
        }

        public void Handle(SectionCutMaterialMessage message)
        {
            // Only a notification is needed, because ShowCutMaterial reads the graphics model
            // directly.
            NotifyOfPropertyChange(() => ShowCutMaterial);
        }

        public void Handle(SectionStatusMessage message)
        {
            // The section can be switched elsewhere, so every property that reads the section
            // model's enabled and visibility state is re-raised.
            NotifyOfPropertyChange(() => IsEnabled);
            NotifyOfPropertyChange(() => XYPlaneEnabled);
            NotifyOfPropertyChange(() => YZPlaneEnabled);
            NotifyOfPropertyChange(() => XZPlaneEnabled);
            NotifyOfPropertyChange(() => MultiplePlanes);
            NotifyOfPropertyChange(() => SectionCutMeasurementAndExportEnabled);
            NotifyOfPropertyChange(() => FocusOnPlaneEnabled);
            NotifyOfPropertyChange(() => HasPendingChanges);
            NotifyOfPropertyChange(() => ShowSectionPlanes);
            NotifyOfPropertyChange(() => ShowCutMaterial);
            NotifyOfPropertyChange(() => ShowProfileFaces);
            NotifyOfPropertyChange(() => ShowProfileEdges);
        }

        public void Handle(ViewItemModelMessage message)
        {
            // A view item change can alter the cut-material setting, which is read live from the
            // graphics model.
            NotifyOfPropertyChange(() => ShowCutMaterial);
        }

        public void Handle(AngularUnitMessage message)
        {
            // The angle text is re-rendered in the new unit from the stored radian value.
            HandleActiveUnitChangedMessage();
        }
        
        public void Handle(MeasurementResultInformationPanelCloseMessage message)
        {
            // Closing the result panel turns off tracking in the section model through the
            // property setter.
            TrackAreaProperties = false;
        }
        #endregion

        #region Acion Items

        public void FlipCurrentPlane()
        {
            // Flips only the selected plane and redraws. Unlike FlipPlane, it does not rebuild
            // graphics or refresh the pickers.
            _sectionCutModel.FlipPlane(SelectedPlane);
            _graphics3DModel.RefreshUpdateCanvas();
        }

        public void FocusOnSectionPlane()
        {
            _sectionCutModel.FocusOnSectionPlane(SelectedPlane);
            _graphics3DModel.RefreshUpdateCanvas();
        }

        public void DisableCurrentPlane()
        {
            // Disables the selected plane in the model directly, without the offset-section check
            // or the plane-selection fallback used by the toggle setters.
            _sectionCutModel.SetPlaneStatus(SelectedPlane, false);
            _graphics3DModel.RefreshUpdateCanvas();
        }

        public void XYPlane()
        {
            // XY, XZ and YZ all go through SetAlignment, so selection and notifications behave the
            // same for each.
            SetAlignment(AxisAlignedPlane.XY);
        }
        
        public void XZPlane()
        {
            SetAlignment(AxisAlignedPlane.XZ);
        }

        public void YZPlane()
        {
            SetAlignment(AxisAlignedPlane.YZ);
        }
        #endregion

        #region Toolbar options

        public void Create2DDocument()
        {
            _graphics3DModel.CreateSection2DDocument();
        }

        public void ExportToDXF()
        {
            // The graphics model is passed in as the source of the section cut to export.
            _graphics3DModel.ExportSectionCutToDXF(_graphics3DModel);
        }

        public async void Profiles()
        {
            // The token is handed both to profile creation and to the busy indicator, so the user
            // can cancel the work while it runs.
            var cancellationTokenSource = new CancellationTokenSource();

            //fetch resources from application
            var profilesStr = Application.Current.TryFindResource("SectionProfiles").ToString();
            List<SectionProfileModel> profileModels = new List<SectionProfileModel>();

            // profileModels is replaced inside the delegate. It stays as the empty list if
            // creation never assigns it.
            await TaskUtilities.ExecuteWithBusyIndicatorAsync(_events, () => profileModels = _graphics3DModel.SectionCutModel.CreateProfiles(cancellationTokenSource.Token, null), profilesStr, false, cancellationTokenSource, true);
            // On cancel, any profiles already created are deleted before returning, so no partial
            // set is kept.
            if (cancellationTokenSource.IsCancellationRequested)
            {
                _graphics3DModel.SectionCutModel.DeleteProfiles();
                return;
            }
            else if (profileModels.Count == 0)
            {
                SpinFire.Controls.MessageBox.MessageBox.Show(Application.Current.TryFindResource("NoProfilesFound").ToString(),
            profilesStr, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning, null, false);
                return;
            }
            // The profile dialog gets the created models and this view model, and it is shown
            // modeless.
            var dialog = new SectionProfileDialogViewModel(_events, _graphics3DModel, profileModels, this);
            _windowManager.ShowWindow(dialog);
        }
        /// <summary>
        /// Launch the analyze tool
        /// </summary>
        public void CalculateSectionCutDimension(SectionCutMeasurementType measurementType)
        {
            ((Interactive3DCanvas)(object)_interactiveCanvas).SectionCutDimension(measurementType);
        }

        public void CalculateProjectionArea()
        {
            // The flag passed here is true. CalculateAreaProperties below takes no argument.
            _sectionCutModel.CalculateProjectionArea(true);
        }
        /// <summary>
        /// Launch the calculate area properties for the entire scene
        /// </summary>
        public void CalculateAreaProperties()
        {
            _sectionCutModel.CalculateAreaProperties();
        }

        public void OpenSectionDialog(IWindowManager windowManager)
        {
            UpdateDisplayName();
            // The title is refreshed before showing, so a reopened dialog uses the current
            // language.
            windowManager.ShowWindow(this);
        }
        #endregion
        #region Constructors
         
        public SectionViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas,
            IWindowManager windowManager, Document3DBrowserViewModel document3DBrowserViewModel)
            : base(events, interactive3DCanvas)
        {
            _windowManager = windowManager;
            // Subscribes at construction so messages are received before the first activation.
            // OnActivate subscribes again each time the dialog is shown.
            _events.Subscribe(this);
            _document3DBrowserViewModel = document3DBrowserViewModel;
            // The section model and the graphics model are both taken from the canvas, so this
            // view model shares their state with the rest of the viewer.
            _sectionCutModel = interactive3DCanvas.Graphics3DModel.SectionCutModel;
            _selectedPlane = AxisAlignedPlane.YZ;
            // The default increment is 5 degrees, stored in radians.
            _rotationAngle = 5 * Math.PI / 180;
            _languageKey = Settings.Default.LanguageKey;
            _graphics3DModel = interactive3DCanvas.Graphics3DModel;
            // Both pickers receive this view model and the shared section model. The position
            // picker targets positions and endpoints, while the orientation picker targets sides,
            // normals, edges and curvature.
            PickPositionViewModel = new PickPositionViewModel(interactive3DCanvas, this, _sectionCutModel, CoordinateUtilities.PickTargetObject.Position, CoordinateUtilities.PickTargetObject.Endpoint);
            PickOrientationViewModel = new PickOrientationViewModel(interactive3DCanvas, this, _sectionCutModel, CoordinateUtilities.PickTargetObject.Side, CoordinateUtilities.PickTargetObject.Normal, CoordinateUtilities.PickTargetObject.Edge, CoordinateUtilities.PickTargetObject.Curvature);
            // Assigning through the property raises both tab-related notifications. Index 3 is
            // cast to SectionDialogTab when SelectedTab is read.
            SelectedTabIndex = 3;
            MoveIncrement = 1;//in default length unit (1m)

           
        }

        #endregion
    }
}
