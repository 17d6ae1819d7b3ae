/*
 * Holds the print and export image options (background, grid, rulers, scale bar, note and
 * dimension display modes, and scale factor) as several ImageSettings snapshots and applies them
 * to, and takes them back off, a live graphics model and view. The user edits the displayed
 * snapshot through the bound properties; each edit mirrors into the options model and compares
 * displayed against applied to raise CanApply and the ImageSettingsChanged event.
 * SetImagePropertyValues pushes the displayed values onto the graphics model and zooms the camera,
 * and RestoreImagePropertyValues puts back the state captured in the original snapshot, so the two
 * are meant to be called as a pair. The scale factor is derived from view and page factors in
 * ComputeScaleFactor, and values are persisted through the ApplicationSettingsBase store given to
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Caliburn.Micro;
using SpinFire.Centro;
using SpinFire.Common;
using SpinFire.Common.Caches;
using SpinFire.Graphics;
using SpinFire.Graphics.Interfaces;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Options;
using SpinFire.Graphics.Transactions;
using SpinFire.IO;
using SpinFire.LinearAlgebra.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options.Export;
using SpinFire.Viewer.ViewModels.Markups;
using UnitsNet;
using UnitsNet.Units;

namespace SpinFire.Viewer.ViewModels
{
	public abstract class ImageSettingsViewModel : PropertyChangedBase, IImportExportModel
	{
		#region Fields

		/// <summary>
		/// Two scale factors closer than this are treated as equal, by the ScaleFactor setter,
		/// IsScaleFactorChanged and AdjustImageScale alike.
		/// </summary>
		private const double scaleFactorTolerance = 0.00001;
		private const int scaleFactorRound = 3;

		private readonly GraphicsView m_graphicsView;
		private readonly GraphicsModel m_graphicsModel;
		private readonly IOptionPanelViewModel m_optionPanelViewModel;
		/// <summary>
		/// Camera zoom made by SetImagePropertyValues; RestoreImagePropertyValues undoes it and
		/// clears this, so a second restore does not undo again.
		/// </summary>
		private CameraTransaction m_cameraTransaction;
		/// <summary>
		/// Set by the ScaleFactor setter so the next SetImagePropertyValues zooms even if
		/// IsScaleFactorChanged is false; that call clears it.
		/// </summary>
		private bool m_scaleFactorApplied;
		/// <summary>
		/// Multiplier in ComputeScaleFactor and AdjustImageScale, taken from the graphics view or 1
		/// when there is none.
		/// </summary>
		private double m_modelToViewScaleFactor;
		private double m_currentPageFitToModelFactor;
		private bool m_imageSettingsChanged;
		/// <summary>
		/// Lets only the first ComputeScaleFactor call seed the default scale factor, so
		/// ResetScaleFactor returns to that first value.
		/// </summary>
		private bool m_scaleFactorSet;

		protected readonly bool _showingMultipleViews;
		protected readonly ApplicationSettingsBase _settingsOptions;
		protected DocumentViewModel _documentViewModel;
		/// <summary>
		/// Applied is the committed set; displayed is what the bound properties show and edit;
		/// original is the graphics model state and baseline scale captured before changes; default
		/// comes from the store's declared defaults.
		/// </summary>
		protected ImageSettings _appliedImageSettings;
		protected ImageSettings _displayedImageSettings;
		protected ImageSettings _originalImageSettings;
		protected ImageSettings _defaultImageSettings;
		protected MoreImageOptionsModel _imageSettingsOptionsModel;
		protected bool _hideSelectedViewFrame;

		public event EventHandler ImageSettingsChanged;
		private Dictionary<DisplayModeOptionModel.DisplayMode, string> typesByDisplayMode;

		private double initialZoomFitScaling;

		#endregion

		#region Abstract Public Properties

		public abstract bool? CheckAllImageProperties { get; set; }

		public abstract bool IsFooterEnabled { get; }

		#endregion

		#region Virtual Public Properties

		public virtual DocumentViewModel DocumentViewModel
		{
			get => _documentViewModel;

			set
			{
				if (_documentViewModel != value)
				{
					_documentViewModel = value;
					// Re-captures the graphics model's grid, rulers, scale bar and background into
					// the original snapshot for the new document, then clears the pending flag
					// directly, so no CanApply notification or event is raised.
					GetImagePropertyValues();
					m_imageSettingsChanged = false;
				}
			}
		}

		#endregion

		#region Public Properties

		public Dictionary<DisplayModeOptionModel.DisplayMode, string> TypesByDisplayMode
		{
			get => typesByDisplayMode;
			private set => typesByDisplayMode = value ;
		}

		public double ScaleFactor
		{
			get { return _displayedImageSettings.ScaleFactor; }
			set
			{
				// Changes inside the tolerance and non-positive values are ignored; with 1.0
				// shown, 1.000005 and 0 both leave it unchanged, while 1.2 is stored and marks the
				// factor as applied.
				if (Math.Abs(_displayedImageSettings.ScaleFactor - value) > scaleFactorTolerance &&
				    value > 0)
				{
					_displayedImageSettings.ScaleFactor = value;
					m_scaleFactorApplied = true;
					_displayedImageSettings.ScaleFactor = value;
					ApplySettings();
					NotifyOfPropertyChange(() => ScaleFactor);
				}
			}
		}

		public bool UseBackground
		{
			get { return _displayedImageSettings.UseBackground; }
			set
			{
				if (_displayedImageSettings.UseBackground == value)
					return;

				// Each option setter keeps the options model and the displayed snapshot in step,
				// then ApplySettings recomputes CanApply from displayed versus applied.
				_imageSettingsOptionsModel.UseBackground = value;
				_displayedImageSettings.UseBackground = value;
				ApplySettings();
				NotifyOfPropertyChange(() => UseBackground);
			}
		}

		public bool ShowGrid
		{
			get { return _displayedImageSettings.ShowGrid; }
			set
			{
				if (_displayedImageSettings.ShowGrid == value)
					return;

				_imageSettingsOptionsModel.ShowGrid = value;
				_displayedImageSettings.ShowGrid = value;
				ApplySettings();
				NotifyOfPropertyChange(() => ShowGrid);
			}
		}

		public bool ShowRulers
		{
			get { return _displayedImageSettings.ShowRulers; }
			set
			{
				if (_displayedImageSettings.ShowRulers == value)
					return;

				_imageSettingsOptionsModel.ShowRulers = value;
				_displayedImageSettings.ShowRulers = value;
				ApplySettings();
				NotifyOfPropertyChange(() => ShowRulers);
			}
		}

		public bool ShowScaleBar
		{
			get { return _displayedImageSettings.ShowScaleBar; }
			set
			{
				if (_displayedImageSettings.ShowScaleBar == value)
					return;

				_imageSettingsOptionsModel.ShowScaleBar = value;
				_displayedImageSettings.ShowScaleBar = value;
				ApplySettings();
				NotifyOfPropertyChange(() => ShowScaleBar);
			}
		}

		public DisplayModeOptionModel.DisplayMode NotesDisplayMode
		{
			get { return _displayedImageSettings.NotesDisplayMode;}
			set
			{
				if (_displayedImageSettings.NotesDisplayMode == value)
					return;

				_imageSettingsOptionsModel.NotesDisplayMode = value;
				_displayedImageSettings.NotesDisplayMode = value;
				ApplySettings();
				NotifyOfPropertyChange(() => NotesDisplayMode);
			}
		}

		public DisplayModeOptionModel.DisplayMode DimensionsDisplayMode
		{
			get { return _displayedImageSettings.DimensionsDisplayMode;}
			set
			{
				if (_displayedImageSettings.DimensionsDisplayMode == value)
					return;

				_imageSettingsOptionsModel.DimensionsDisplayMode = value;
				_displayedImageSettings.DimensionsDisplayMode = value;
				ApplySettings();
				NotifyOfPropertyChange(() => DimensionsDisplayMode);
			}
		}

		public bool CanApply
		{
			get { return m_imageSettingsChanged; }
			set
			{
				if (m_imageSettingsChanged == value)
					return;

				// The flag feeds CheckAllImageProperties too, so that is notified along with it,
				// and listeners get the event only on a real change.
				m_imageSettingsChanged = value;
				NotifyOfPropertyChange(() => CanApply);
				NotifyOfPropertyChange(() => CheckAllImageProperties);
				ImageSettingsChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public double InitialZoomFitScaling
		{
			get => initialZoomFitScaling;
			set => initialZoomFitScaling = value;
		}

		#endregion

		#region IImportExportModel Implementation

		public OptionsModel OptionsModel
		{
			get { return _imageSettingsOptionsModel; }
			// The cast throws if any OptionsModel other than a MoreImageOptionsModel is assigned.
			set { _imageSettingsOptionsModel = (MoreImageOptionsModel)value; }
		}

		#endregion

		#region ISettingsOptionModelProperties Implementation

		[System.ComponentModel.Browsable(false)]
		public virtual Common.Interfaces.ISettingsWrapper Settings =>
			OptionsModel?.Settings;
		[System.ComponentModel.Browsable(false)]
		public virtual List<Color> UserColorsList =>
			OptionsModel?.UserColorsList;

		[System.ComponentModel.Browsable(false)]
		public string DisplayNamePostfix
		{
			get;
			protected set;
		}

		[System.ComponentModel.Browsable(false)]
		public string DescriptionPostfix
		{
			get;
			protected set;
		}

		#endregion

		#region IImportExportModel Implementation

		[System.ComponentModel.Browsable(false)]
		public string DisplayName { get; protected set; }

		[System.ComponentModel.Browsable(false)]
		public string ImportDisplayName => DisplayName;

		[System.ComponentModel.Browsable(false)]
		public string Prefix { get; protected set; }

		[System.ComponentModel.Browsable(false)]
		public string Name { get; protected set; }

		#endregion

		#region Public ViewModel Properties

		[System.ComponentModel.Browsable(false)]
		public bool CanOptionsBeUnlocked => OptionsModel == null || OptionsModel.CanOptionsBeUnlocked;

		/// <summary>
		/// Both factors pass through Round with scaleFactorRound before being compared, so
		/// differences that the rounding removes do not count as a change.
		/// </summary>
		public bool IsScaleFactorChanged => Math.Abs(_originalImageSettings.ScaleFactor.Round(scaleFactorRound) -
		                                             _displayedImageSettings.ScaleFactor.Round(scaleFactorRound)) >
		                                    scaleFactorTolerance;

		#endregion

		#region Constructor Methods

		private void BuildTypesByDisplayMode()
		{
			// Keys are the enum values; each needs an application resource whose key is the
			// value's name, since the found resource is converted with ToString.
			TypesByDisplayMode = new Dictionary<DisplayModeOptionModel.DisplayMode, string>();
			foreach (DisplayModeOptionModel.DisplayMode option in Enum.GetValues(typeof(DisplayModeOptionModel.DisplayMode)))
			{
				TypesByDisplayMode.Add(option, Application.Current.TryFindResource(option.ToString()).ToString());
			}
		}

		private void LoadImageSettings()
		{
			Common.Properties.PrintSettings defaultPrintSettings = new Common.Properties.PrintSettings();
			// A separate instance is filled in memory with each setting's default value before it
			// is read, so the defaults never reflect saved user choices and the store is untouched.
			foreach (SettingsProperty property in defaultPrintSettings.Properties)
				defaultPrintSettings[property.Name] = new SettingsPropertyValue(property).PropertyValue;
			// The ImageSettings constructor also gives this defaults snapshot a scale factor of
			// 1.0, which stays until the first ComputeScaleFactor replaces it.
			_defaultImageSettings = new ImageSettings(defaultPrintSettings);
		}

		#endregion

		#region Protected/Private Methods

		/// <summary>
		/// Maps a tri-state checkbox to a display mode: null gives FromView, false gives None, true
		/// gives All.
		/// </summary>
		protected static DisplayModeOptionModel.DisplayMode GetDisplaySelectionFromChecked(bool? isChecked)
		{
			if (isChecked == null) { return DisplayModeOptionModel.DisplayMode.FromView; }
			if (isChecked == false) { return DisplayModeOptionModel.DisplayMode.None; }
			return DisplayModeOptionModel.DisplayMode.All;
		}

		/// <summary>
		/// Inverse of the method above: FromView gives null, All gives true, and any other mode
		/// gives false.
		/// </summary>
		protected static bool? GetCheckedFromDisplaySelection(DisplayModeOptionModel.DisplayMode displayMode)
		{
			if (displayMode == DisplayModeOptionModel.DisplayMode.FromView) { return null; }
			return displayMode == DisplayModeOptionModel.DisplayMode.All;
		}

		protected void ApplySettings()
		{
			// Pending changes exist exactly when the displayed snapshot differs from the applied
			// one under ImageSettings.Equals.
			CanApply = ! _appliedImageSettings.Equals(_displayedImageSettings);
			m_optionPanelViewModel?.CheckForPendingChanges();
		}

		protected virtual void SetAllImageProperties(bool value)
		{
			// Goes through the public setters, so each field that changes also updates the options
			// model and recomputes CanApply.
			DisplayModeOptionModel.DisplayMode displayCheck = value ? DisplayModeOptionModel.DisplayMode.All : DisplayModeOptionModel.DisplayMode.None;
			UseBackground = value;
			NotesDisplayMode = displayCheck;
			DimensionsDisplayMode = displayCheck;
			ShowScaleBar = value;
			ShowGrid = value;
			ShowRulers = value;
		}

		#endregion

		#region Virtual Public Methods

		public void SetToDefaultAllImageProperties()
		{
			// Restores the store's values to their defaults, then copies the default snapshot into
			// applied and displayed; the options model itself is not written here.
			_settingsOptions.Reset();
			_appliedImageSettings.Set(_defaultImageSettings);
			_displayedImageSettings.Set(_defaultImageSettings);
			ResetScaleFactor();
			// Cleared directly instead of through CanApply, so no event fires;
			// NotifyOfResetImageProperties then raises the property notifications by hand.
			m_imageSettingsChanged = false;
			NotifyOfResetImageProperties();
		}

		public virtual void NotifyOfResetImageProperties()
		{
			NotifyOfPropertyChange(() => UseBackground);
			NotifyOfPropertyChange(() => NotesDisplayMode);
			NotifyOfPropertyChange(() => DimensionsDisplayMode);
			NotifyOfPropertyChange(() => ShowGrid);
			NotifyOfPropertyChange(() => ShowRulers);
			NotifyOfPropertyChange(() => ShowScaleBar);
			NotifyOfPropertyChange(() => CanApply);
		}

		#region Include/Exclude Markups and Annotations

		public void ResetCurrentImageSettings()
		{
			// Commits the displayed values as applied, then sends applied back through the
			// property setters.
			_appliedImageSettings.Set(_displayedImageSettings);
			SetOptionModelPropertyValuesFromImageSettings();
		}

		public void ResetCurrentScaleFactor()
		{
			// Commits only the scale factor, leaving the other applied fields as they are.
			_appliedImageSettings.ScaleFactor = _displayedImageSettings.ScaleFactor;
		}

		public void RestoreCurrentImageSettings()
		{
			// Takes the options model values into applied first, so the setters that follow move
			// displayed to match them and recompute CanApply.
			SetImageSettingsFromOptionModelPropertyValues(_appliedImageSettings);
			SetOptionModelPropertyValuesFromImageSettings();
		}

		#endregion Include/Exclude Markups and Annotations

		#region Set/Get Print and Export Image Properties

		protected virtual void GetImagePropertyValues()
		{
			// Snapshot of the live model that RestoreImagePropertyValues later puts back.
			_originalImageSettings.ShowScaleBar = m_graphicsModel.DisplayScaleBar;
			_originalImageSettings.ShowGrid = m_graphicsModel.DisplayGrid;
			_originalImageSettings.ShowRulers = m_graphicsModel.DisplayRulers;
			_originalImageSettings.BackgroundColor = m_graphicsModel.WindowBackgroundColor;
		}

		protected virtual void SetOptionModelPropertyValuesFromImageSettings()
		{
			UseBackground = _appliedImageSettings.UseBackground;
			ShowGrid = _appliedImageSettings.ShowGrid;
			ShowRulers = _appliedImageSettings.ShowRulers;
			ShowScaleBar = _appliedImageSettings.ShowScaleBar;
			NotesDisplayMode = _appliedImageSettings.NotesDisplayMode;
			DimensionsDisplayMode = _appliedImageSettings.DimensionsDisplayMode;
		}

		protected virtual void SetImageSettingsFromOptionModelPropertyValues(ImageSettings imageSettings)
		{
			// Scale factor is not part of the options model and is left unchanged here.
			imageSettings.UseBackground = _imageSettingsOptionsModel.UseBackground;
			imageSettings.ShowGrid = _imageSettingsOptionsModel.ShowGrid;
			imageSettings.ShowRulers = _imageSettingsOptionsModel.ShowRulers;
			imageSettings.ShowScaleBar = _imageSettingsOptionsModel.ShowScaleBar;
			imageSettings.NotesDisplayMode = _imageSettingsOptionsModel.NotesDisplayMode;
			imageSettings.DimensionsDisplayMode = _imageSettingsOptionsModel.DimensionsDisplayMode;
		}

		public virtual void SetImagePropertyValues(BoolTreePropertiesCache<BrowserMarkupsTreeViewItemViewModel> cachedMarkupItems,
		                                   BoolTreePropertiesCache<AnnotationItemViewModel> cachedAnnotationItems)
		{
			if (!UseBackground)
			{
				// Without a background the export uses plain white; RestoreImagePropertyValues
				// puts the captured color back under the same condition.
				m_graphicsModel.SetBackgroundColor(Color.FromRgb(255, 255, 255));
			}

			// ToggleGrid flips the grid, so it is called only when the model's state differs from
			// the wanted one.
			if (m_graphicsModel.DisplayGrid != ShowGrid)
				m_graphicsModel.ToggleGrid();

			m_graphicsModel.DisplayRulers = ShowRulers;

			// If the scale factor was applied or changed, zoom the view to it.
			if (m_scaleFactorApplied || IsScaleFactorChanged)
			{
				// Zoom is relative to the original factor: original 2.0 and displayed 3.0 give a
				// ratio of 1.5. The transaction is kept so the restore can undo it.
				float zoomRatio = (float)(_displayedImageSettings.ScaleFactor / _originalImageSettings.ScaleFactor);
				m_cameraTransaction = m_graphicsView.ZoomScaleFactorTransaction(zoomRatio);
				m_graphicsView.Update();
				m_scaleFactorApplied = false;
			}

			m_graphicsModel.DisplayScaleBar = ShowScaleBar;
		}

		public virtual void RestoreImagePropertyValues(BoolTreePropertiesCache<BrowserMarkupsTreeViewItemViewModel> cachedMarkupItems,
		                                       BoolTreePropertiesCache<AnnotationItemViewModel> cachedAnnotationItems)
		{
			if (!UseBackground)
			{
				// Background was replaced only when UseBackground is false, so only then is the
				// captured color written back.
				m_graphicsModel.SetBackgroundColor(_originalImageSettings.BackgroundColor);
			}
		    
			// Grid, rulers and scale bar go back to the values captured by GetImagePropertyValues,
			// not to the displayed ones.
			if (m_graphicsModel.DisplayGrid != _originalImageSettings.ShowGrid)
				m_graphicsModel.ToggleGrid();

			m_graphicsModel.DisplayRulers = _originalImageSettings.ShowRulers;

			if (m_cameraTransaction != null)
			{
				m_cameraTransaction.Undo();
				m_graphicsView.Update();
				m_cameraTransaction = null;
			}

			m_graphicsModel.DisplayScaleBar = _originalImageSettings.ShowScaleBar;
		}

		public void ComputeScaleFactor(double imageToPageScaleFactor)
		{
			// Product of three factors: model-to-view 2.5, image-to-page 0.4 and page fit 1 give
			// 1.0, then rounded with scaleFactorRound.
			_displayedImageSettings.ScaleFactor = m_modelToViewScaleFactor *
			                                      imageToPageScaleFactor * m_currentPageFitToModelFactor;
			_displayedImageSettings.ScaleFactor = _displayedImageSettings.ScaleFactor.Round(scaleFactorRound);
			// Original is set equal to displayed, so IsScaleFactorChanged is false right after
			// this call.
			_originalImageSettings.ScaleFactor = _displayedImageSettings.ScaleFactor;
			NotifyOfPropertyChange(() => ScaleFactor);

			if (! m_scaleFactorSet)
			{
				_defaultImageSettings.ScaleFactor = _originalImageSettings.ScaleFactor;
				m_scaleFactorSet = true;
			}
		}

		public bool AdjustImageScale(double imageToPageScaleFactor)
		{
			// Unlike ComputeScaleFactor, the page fit factor is left out and no rounding is done:
			// model-to-view 2 and image-to-page 0.5 give 1.0, so a displayed 1.2 returns true.
			_originalImageSettings.ScaleFactor = m_modelToViewScaleFactor * imageToPageScaleFactor;
			return Math.Abs(_originalImageSettings.ScaleFactor - ScaleFactor) > scaleFactorTolerance;
		}

		public void ResetModelToViewScaleFactor()
		{
			// Falls back to 1 when there is no graphics view, so the scale products stay defined.
			m_modelToViewScaleFactor = m_graphicsView?.ModelToViewScaleFactor ?? 1;
		}

		public void CalculatePageFitToModelFactor()
		{
			// Sets the page fit factor to 1, the same value ResetPageFitToModelFactor uses.
			m_currentPageFitToModelFactor = 1;
		}

		public void ResetPageFitToModelFactor()
		{
			m_currentPageFitToModelFactor = 1;
		}

		/// <summary>
		/// Hands back the current scale and toggle states so the caller can pass them to
		/// TurnScaleBarAndGridOn afterwards; both toggles go through the setters and so affect
		/// CanApply.
		/// </summary>
		public void TurnScaleBarAndGridOff(out double currentScale, out bool isScaleBarOn, out bool isGridOn)
		{
			currentScale = ScaleFactor;
			isScaleBarOn = ShowScaleBar;
			isGridOn = ShowGrid;
			ShowScaleBar = false;
			ShowGrid = false;
		}

		public void TurnScaleBarAndGridOn(double currentScale, bool isScaleBarOn, bool isGridOn)
		{
			// Restoring the scale goes through the ScaleFactor setter, so a value inside the
			// tolerance or not positive is ignored and does not mark the factor as applied.
			ScaleFactor = currentScale;
			ShowScaleBar = isScaleBarOn;
			ShowGrid = isGridOn;
		}

		public virtual void DisableSettings()
		{
			// Each change goes through its setter, updating the options model and CanApply.
			ShowGrid = false;
			ShowRulers = false;
			ShowScaleBar = false;
			UseBackground = false;
		}

		#endregion Set/Get Print and Export Image Properties

		#region Option Model List Methods

		public void SaveImageSettings()
		{
			_settingsOptions.Save();
		}

		public void SaveAppliedImageSettings()
		{
			// Writes the applied snapshot into the store, and UpdateSettings also saves it.
			_appliedImageSettings.UpdateSettings(_settingsOptions);
		}

		public List<OptionModel> GetOptions()
		{
			return OptionsModel.GetOptions();
		}

		public virtual void UpdateOptionModel(OptionModel changedOptionModel)
		{
			// Nothing is updated for a null option or an option with no new value.
			if (changedOptionModel?.NewValue != null)
				OptionsModel.UpdateDependencies(changedOptionModel);
		}

		public void ResetScaleFactor()
		{
			// All three snapshots get the default factor: 1.0 until the first ComputeScaleFactor,
			// then whatever that call computed.
			_originalImageSettings.ScaleFactor = _defaultImageSettings.ScaleFactor;
			_displayedImageSettings.ScaleFactor = _defaultImageSettings.ScaleFactor;
			_appliedImageSettings.ScaleFactor = _defaultImageSettings.ScaleFactor;
			NotifyOfPropertyChange(() => ScaleFactor);
		}

		public bool AreSettingsDefaultValues()
		{
			// True only when applied matches the defaults and no displayed edit is pending.
			return _appliedImageSettings.Equals(_defaultImageSettings) && !CanApply;
		}

		#endregion Option Model List Methods

		#endregion

		#region Constructor

		protected ImageSettingsViewModel(GraphicsView graphicsView, GraphicsModel graphicsModel, bool showMultipleViews,
		                                 ApplicationSettingsBase settingsOptions, IOptionPanelViewModel optionPanelViewModel) 
		{
			m_graphicsView = graphicsView;
			m_graphicsModel = graphicsModel;
			_settingsOptions = settingsOptions;
			m_optionPanelViewModel = optionPanelViewModel;
			// Applied, displayed and original start from the same stored values; the default
			// snapshot is built last by LoadImageSettings.
			_appliedImageSettings = new ImageSettings(settingsOptions);
			_displayedImageSettings = new ImageSettings(settingsOptions);
			_originalImageSettings = new ImageSettings(settingsOptions);
			m_cameraTransaction = null;
			m_scaleFactorApplied = false;
			_showingMultipleViews = showMultipleViews;
			m_imageSettingsChanged = false;
			// Needs m_graphicsView assigned above; BuildTypesByDisplayMode needs a running
			// Application with the display mode resources.
			ResetModelToViewScaleFactor();
			ResetPageFitToModelFactor();
			BuildTypesByDisplayMode();
			LoadImageSettings();
		}

		#endregion // Constructor

		#region Image Settings

		/// <summary>
		/// Value snapshot of all image options; Set, Equals and UpdateSettings cover the same
		/// fields, apart from BackgroundColor and GradientEnabled, which only the graphics side
		/// reads and writes, and ScaleFactor, which UpdateSettings does not persist.
		/// </summary>
		protected class ImageSettings : IEquatable<ImageSettings>
		{
            public bool UseBackground { get; set; }
			public DisplayModeOptionModel.DisplayMode NotesDisplayMode { get; set; }
			public DisplayModeOptionModel.DisplayMode DimensionsDisplayMode { get; set; }
			public DisplayModeOptionModel.DisplayMode ShapesDisplayMode { get; set; }
			public DisplayModeOptionModel.DisplayMode StampsDisplayMode { get; set; }
			public DisplayModeOptionModel.DisplayMode CoordinateSystemsDisplayMode { get; set; }
			public DisplayModeOptionModel.DisplayMode AnnotationsDisplayMode { get; set; }
			public bool ShowAxisTriad { get; set; }
			public bool ShowNavigationCube { get; set; }
			public bool ShowGrid { get; set; }
			public bool ShowRulers { get; set; }
			public bool ShowViewLabels { get; set; }
			public bool ShowScaleBar { get; set; }
			public double ScaleFactor { get; set; }
			public Color BackgroundColor { get; set; }
			public bool GradientEnabled { get; set; }

			public static bool operator ==(ImageSettings first, ImageSettings second)
			{
				return first?.Equals(second) ?? false;
			}

			public static bool operator !=(ImageSettings first, ImageSettings second)
			{
				return !(first?.Equals(second) ?? false);
			}

			public static DisplayModeOptionModel.DisplayMode GetDisplayModeSettingValue(ApplicationSettingsBase settingsOptions, string settingName)
			{
				// A missing, non-string or unparseable setting falls back to FromView.
				return Enum.TryParse(settingsOptions[settingName] as string, out DisplayModeOptionModel.DisplayMode displayMode)
					       ? displayMode
					       : DisplayModeOptionModel.DisplayMode.FromView;
			}

			public void Set(ImageSettings imageSettings)
			{
				// BackgroundColor and GradientEnabled are not copied, so the target keeps its own
				// values for them.
				UseBackground = imageSettings.UseBackground;
				NotesDisplayMode = imageSettings.NotesDisplayMode;
				DimensionsDisplayMode = imageSettings.DimensionsDisplayMode;
				StampsDisplayMode = imageSettings.StampsDisplayMode;
				ShapesDisplayMode = imageSettings.ShapesDisplayMode;
				CoordinateSystemsDisplayMode = imageSettings.CoordinateSystemsDisplayMode;
				AnnotationsDisplayMode = imageSettings.AnnotationsDisplayMode;
				ShowAxisTriad = imageSettings.ShowAxisTriad;
				ShowNavigationCube = imageSettings.ShowNavigationCube;
				ShowGrid = imageSettings.ShowGrid;
				ShowRulers = imageSettings.ShowRulers;
				ShowViewLabels = imageSettings.ShowViewLabels;
				ShowScaleBar = imageSettings.ShowScaleBar;
				ScaleFactor = imageSettings.ScaleFactor;
			}

			public void UpdateSettings(ApplicationSettingsBase settingsOptions)
			{
				settingsOptions["UseBackground"] = UseBackground;
				// Enums are stored by name, the form GetDisplayModeSettingValue parses back.
				settingsOptions["NotesDisplayMode"] = NotesDisplayMode.ToString();
				settingsOptions["DimensionsDisplayMode"] = DimensionsDisplayMode.ToString();
				settingsOptions["StampsDisplayMode"] = StampsDisplayMode.ToString();
				settingsOptions["ShapesDisplayMode"] = ShapesDisplayMode.ToString();
				settingsOptions["CoordinateSystemsDisplayMode"] = CoordinateSystemsDisplayMode.ToString();
				settingsOptions["AnnotationsDisplayMode"] = AnnotationsDisplayMode.ToString();
				settingsOptions["ShowAxisTriad"] = ShowAxisTriad;
				settingsOptions["ShowNavigationCube"] = ShowNavigationCube;
				settingsOptions["ShowGrid"] = ShowGrid;
				settingsOptions["ShowRulers"] = ShowRulers;
				settingsOptions["ShowViewLabels"] = ShowViewLabels;
				settingsOptions["ShowScaleBar"] = ShowScaleBar;
				settingsOptions.Save();
			}

			public bool Equals(ImageSettings imageSettings)
			{
				// A null argument makes the first lifted comparison false, so the whole result is
				// false.
				return UseBackground == imageSettings?.UseBackground &&
					   NotesDisplayMode == imageSettings.NotesDisplayMode &&
					   DimensionsDisplayMode == imageSettings.DimensionsDisplayMode &&
					   StampsDisplayMode == imageSettings.StampsDisplayMode &&
					   ShapesDisplayMode == imageSettings.ShapesDisplayMode &&
					   CoordinateSystemsDisplayMode == imageSettings.CoordinateSystemsDisplayMode &&
					   AnnotationsDisplayMode == imageSettings.AnnotationsDisplayMode &&
					   ShowAxisTriad == imageSettings.ShowAxisTriad &&
					   ShowNavigationCube == imageSettings.ShowNavigationCube &&
					   ShowGrid == imageSettings.ShowGrid &&
					   ShowRulers == imageSettings.ShowRulers &&
					   ShowViewLabels == imageSettings.ShowViewLabels &&
					   ShowScaleBar == imageSettings.ShowScaleBar &&
					   Math.Abs(ScaleFactor - imageSettings.ScaleFactor) < 1e-12f; // Tolerance for floating point comparison
			}

			public override bool Equals(object obj)
			{
				return obj is ImageSettings imageSettings && Equals(imageSettings);
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public ImageSettings(ApplicationSettingsBase settingsOptions)
			{
				// These settings must be present as bools in the store, or the casts throw.
				UseBackground = (bool)settingsOptions["UseBackground"];
				NotesDisplayMode = GetDisplayModeSettingValue(settingsOptions, "NotesDisplayMode");
				DimensionsDisplayMode = GetDisplayModeSettingValue(settingsOptions, "DimensionsDisplayMode");
				StampsDisplayMode = GetDisplayModeSettingValue(settingsOptions, "StampsDisplayMode");
				ShapesDisplayMode = GetDisplayModeSettingValue(settingsOptions, "ShapesDisplayMode");
				CoordinateSystemsDisplayMode = GetDisplayModeSettingValue(settingsOptions, "CoordinateSystemsDisplayMode");
				AnnotationsDisplayMode = GetDisplayModeSettingValue(settingsOptions, "AnnotationsDisplayMode");
				ShowAxisTriad = (bool)settingsOptions["ShowAxisTriad"];
				ShowNavigationCube = (bool)settingsOptions["ShowNavigationCube"];
				ShowGrid = (bool)settingsOptions["ShowGrid"];
				ShowRulers = (bool)settingsOptions["ShowRulers"];
				ShowViewLabels = (bool)settingsOptions["ShowViewLabels"];
				ShowScaleBar = (bool)settingsOptions["ShowScaleBar"];
				// Scale factor, gradient and background color do not come from the store; every
				// new snapshot starts at 1.0, enabled and white.
				ScaleFactor = 1.0;
				GradientEnabled = true;
				BackgroundColor = Colors.White;
			}
		}

		#endregion Image Settings
	}
}
