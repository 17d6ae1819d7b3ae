/*
 * Edits one coordinate system markup in a dialog: its name, its origin through
 * PickPositionViewModel, its axes through PickOrientationViewModel, and a one-off rotation about a
 * chosen axis. Edits are staged on the view model, and Apply writes them to the model, rebuilds
 * its modelling matrix, repaints the canvas and publishes CoordinateSystemUpdatedMessage. A new
 * system starts as an unregistered model from CoordinateSystemModel.Create and joins the group
 * only when CreateGraphicsModel first runs, from Apply, OnPick or SetCoordinateSystemModel. The
 * rotation is kept in radians but typed in the canvas angular unit, and it is reset to zero after
 * each refresh, so it acts as a delta applied once. The global coordinate system is read-only:
 * Apply returns at once and its stored name is a resource key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using Caliburn.Micro;
using SpinFire.Common;
using SpinFire.Common.Attributes;
using SpinFire.Common.Utilities;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Markups.Serialization;
using SpinFire.Graphics.Utilities;
using SpinFire.IO.Data.Markups.Angular;
using SpinFire.IO.Data.Markups.Linear;
using SpinFire.IO.Data.Primitives;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.Viewer.Attributes;
using SpinFire.Viewer.Interfaces;
using SpinFire.Viewer.Messages;
using static SpinFire.UI.Graphics.Utilities.CoordinateUtilities;

namespace SpinFire.Viewer.ViewModels.Markups
{
	public class CoordinateSystemViewModel : PickPositionOrientationViewModel<CoordinateSystemViewModel>, IHandle<AngularUnitMessage>, IAngularUnit, ICoordinateSystemViewModel
	{
		/// <summary>
		/// Set once in the constructor; supplies the sibling items for the duplicate-name check,
		/// the list of relative systems and the group that a new system is added to.
		/// </summary>
		private readonly CoordinateSystemsGroupItemViewModel _coordinateSystemsGroupItemViewModel;
		private CoordinateSystemModel _coordinateSystemModel;
		/// <summary>
		/// Null while the system is not yet in the browser tree; CreateGraphicsModel fills it in,
		/// and OnLanguageChanged renames only while it is null.
		/// </summary>
		private CoordinateSystemItemViewModel _coordinateSystemItemViewModel;
		/// <summary>
		/// Pending name, compared with the model's saved name to detect changes; for global
		/// coordinates it holds a resource key that the getter resolves.
		/// </summary>
		private string _coordinateSystemName;
		private Axis _selectedAxisRotation;
		/// <summary>
		/// Stored in radians; the typed text lives in _rotationAngleInputText.
		/// </summary>
		private double _rotationAngle;
		private string _rotationAngleInputText;
		/// <summary>
		/// Baseline for RotationAngleHasPendingChanges; RefreshSettings always resets it to 0, so
		/// any nonzero angle counts as pending.
		/// </summary>
		private float _originalRotationAngle;
		private bool _hasDuplicateName;

		/// <summary>
		/// Switching to another tree item rebinds the whole dialog; a non-null item is expected,
		/// since its model is read at once. The model field is set before
		/// RefreshRelativeCoordinateSystems so the rebuilt list leaves out the newly edited system.
		/// </summary>
		public CoordinateSystemItemViewModel CoordinateSystemItemViewModel
		{
			get => _coordinateSystemItemViewModel;
			set
			{
				if (_coordinateSystemItemViewModel != value)
				{
					_coordinateSystemItemViewModel = value;
					_coordinateSystemModel = _coordinateSystemItemViewModel.CoordinateSystemModel;
					_interactiveCanvas.CancelMeasurements();
					PickOrientationViewModel.UpdateChangingAxis();
					RefreshRelativeCoordinateSystems();
					// Use raw CoordinateSystemModel for picking to prevent reference frame coordinates
					PickPositionViewModel.PickOperatorTarget = _coordinateSystemModel;
					PickOrientationViewModel.PickOperatorTarget = _coordinateSystemModel;
					PickPositionViewModel.ConfiguredPosition = _coordinateSystemModel;
					PickOrientationViewModel.ConfiguredOrientation = _coordinateSystemModel;
					RefreshSettings();
					NotifyOfPropertyChange(() => IsAllowedToMakeChanges);
				}
			}
		}

		/// <summary>
		/// Unlike the item setter, this does not cancel measurements or rebuild the relative list;
		/// it only retargets the pickers and reloads the fields.
		/// </summary>
		public CoordinateSystemModel CoordinateSystemModel
		{
			get => _coordinateSystemModel;
			set
			{
				if (_coordinateSystemModel != value)
				{
					_coordinateSystemModel = value;
					// Use raw CoordinateSystemModel for picking to prevent reference frame coordinates
					PickPositionViewModel.PickOperatorTarget = _coordinateSystemModel;
					PickOrientationViewModel.PickOperatorTarget = _coordinateSystemModel;
					PickPositionViewModel.ConfiguredPosition = _coordinateSystemModel;
					PickOrientationViewModel.ConfiguredOrientation = _coordinateSystemModel;
					RefreshSettings();
				}
			}
		}

		public bool IsGlobalCoordinates => _coordinateSystemModel is GlobalCoordinatesModel;

		#region Validation

		/// <summary>
		/// The global system can be shown but never edited.
		/// </summary>
		public override bool IsAllowedToMakeChanges => !IsGlobalCoordinates;

		public override bool NoValidationErrors
		{
			get { return base.NoValidationErrors && !_hasDuplicateName; }
		}

		/// <summary>
		/// Validation indexer: on the name column, the duplicate-name message is added to any base
		/// message, with a newline between them when both exist.
		/// </summary>
		public override string this[string columnName]
		{
			get
			{
				var result = base[columnName];

				if (columnName == ExpressionUtilities.GetPropertyName(() => CoordinateSystemName) && _hasDuplicateName)
				{
					var validationMessage = Application.Current.TryFindResource("CoordinateSystemNameDuplicatedValidationMessage").ToString();
					result = string.IsNullOrEmpty(result) ? validationMessage : result + Environment.NewLine + validationMessage;
				}

				return result;
			}
		}

		#endregion

		#region Name

		[LocalizedRequired("CoordinateSystemNameRequired")]
		public string CoordinateSystemName
		{
			get
			{
				return IsGlobalCoordinates ? Application.Current.TryFindResource(_coordinateSystemName).ToString() : _coordinateSystemName;
			}

			set
			{
				_coordinateSystemName = value;
				// A duplicate counts only while the name differs from the model's saved name, so
				// the system's own unchanged name never matches itself. Example: model "CS1",
				// typing "CS2" while another item is named "CS2" flags it; typing "CS1" again
				// clears it.
				_hasDuplicateName = NameHasPendingChanges && _coordinateSystemsGroupItemViewModel.MarkupItemViewModels.Any(x => x.Name == CoordinateSystemName);

				NotifyOfPropertyChange(() => CoordinateSystemName);
				NotifyOfPropertyChange(() => NameHasPendingChanges);
				NotifyOfPropertyChange(() => NoValidationErrors);
				CheckForPendingChanges();
			}
		}

		public bool NameHasPendingChanges => _coordinateSystemName != _coordinateSystemModel.Name;

		#endregion

		#region Rotation

		public double RotationAngle
		{
			get { return _rotationAngle; }
			set
			{
				// Compared with Math3DUtilities' tolerance; only pending changes are rechecked
				// here, and the displayed text is updated elsewhere.
				if (!Math3DUtilities.Equal(_rotationAngle, value))
				{
					_rotationAngle = value;
					CheckForPendingChanges();
				}
			}
		}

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
					_rotationAngleInputText = value;
					NotifyOfPropertyChange(() => RotationAngleInputText);
					NotifyOfPropertyChange(() => NoValidationErrors);

					// NoValidationErrors covers the whole form, including the duplicate-name rule,
					// so while any field is invalid the typed text is not converted and
					// RotationAngle keeps its last value.
					if (NoValidationErrors)
					{
						ConvertDisplayAngleToInternalAngle();
					}
				}
			}
		}

		public bool RotationAngleHasPendingChanges => !Math3DUtilities.Equal(_rotationAngle, _originalRotationAngle);

		/// <summary>
		/// Axis used by Apply for the rotation; any value other than X, Y or Z applies no rotation,
		/// though the matrix is still rebuilt.
		/// </summary>
		public Axis SelectedAxisRotation
		{
			get => _selectedAxisRotation;

			set
			{
				if (_selectedAxisRotation != value)
				{
					_selectedAxisRotation = value;
					NotifyOfPropertyChange(() => SelectedAxisRotation);
				}
			}
		}

		#endregion

		#region Angle Unit

		/// <summary>
		/// Both unit members read the canvas graphics model, so they follow the application-wide
		/// setting.
		/// </summary>
		public string AngularUnitAbbreviation => _interactiveCanvas.GraphicsModel.AngularUnitAbbreviation;

		public AngularUnit AngularUnit => _interactiveCanvas.GraphicsModel.AngularUnit;

		#endregion

		#region ICoordinateSystem

		CoordinateSystemsModel ICoordinateSystemViewModel.CoordinateSystemsModel => _coordinateSystemsGroupItemViewModel?.CoordinateSystemsModel;

		IPickWithWaitOperatorEventHandler ICoordinateSystemViewModel.PickPositionModel => PickPositionViewModel;

		IPickWithWaitOperatorEventHandler ICoordinateSystemViewModel.PickOrientationModel => PickOrientationViewModel;

		/// <summary>
		/// Order matters: settings are reloaded, RelativeTo is matched to relativeTo (null if it is
		/// not in the list), the model is swapped, and then the system is registered and announced.
		/// </summary>
		void ICoordinateSystemViewModel.SetCoordinateSystemModel(CoordinateSystemModel coordinateSystemModel, CoordinateSystemModel relativeTo)
		{
			RefreshSettings();
			RelativeTo = RelativeCoordinateSystemViewModels.FirstOrDefault(x => x.CoordinateSystemModel == relativeTo);
			CoordinateSystemModel = coordinateSystemModel;
			RefreshCoordinateSystem();
		}

		/// <summary>
		/// The origin is written to the model and mirrored into the picker fields before the picker
		/// applies, so the two agree.
		/// </summary>
		void ICoordinateSystemViewModel.SetPosition(float x, float y, float z)
		{
			_coordinateSystemModel.SetOrigin(x, y, z);
			PickPositionViewModel.OriginX = x;
			PickPositionViewModel.OriginY = y;
			PickPositionViewModel.OriginZ = z;
			PickPositionViewModel.Apply();
		}

		/// <summary>
		/// ChangingAxis is set first so the picker's orientation applies to that axis.
		/// </summary>
		void ICoordinateSystemViewModel.SetOrientation(Axis axis, float x, float y, float z)
		{
			_coordinateSystemModel.ChangingAxis = axis;
			PickOrientationViewModel.SetOrientation(axis, x, y, z);
			PickOrientationViewModel.Apply();
		}

		void ICoordinateSystemViewModel.SetSelectedAxisOrientation(Axis axis)
		{
			PickOrientationViewModel.SelectedAxisOrientation = axis;
		}

		#endregion

		/// <summary>
		/// Guarded by HasMarkupGraphicsModel, so only the first call has an effect: it builds the
		/// graphics, asks views to include the markup, adds it to the group and then fetches the
		/// tree item the group created.
		/// </summary>
		private void CreateGraphicsModel()
		{
			if (!_coordinateSystemModel.HasMarkupGraphicsModel)
			{
				_coordinateSystemModel.CreateCoordinateSystemGraphicsModel();

				_events.PublishOnUIThread(new IncludeMarkupToViewsMessage(_coordinateSystemModel));

				_coordinateSystemsGroupItemViewModel.AddCoordinateSystem(_coordinateSystemModel);

				_coordinateSystemItemViewModel = _coordinateSystemsGroupItemViewModel.FindByModel(_coordinateSystemModel);
			}
		}

		#region Rotation

		/// <summary>
		/// Run when the angular unit changes; the stored radians are shown again in the new unit,
		/// e.g. π/2 shows as the text for 90 when the unit is degrees.
		/// </summary>
		private void RefreshRotation()
		{
			NotifyOfPropertyChange(() => AngularUnitAbbreviation);
			NotifyOfPropertyChange(() => AngularUnit);
			ConvertInternalAngleToDisplayAngle();
		}

		private void ConvertInternalAngleToDisplayAngle()
		{
			// Writes the field directly instead of using the setter, which would convert the text
			// straight back into RotationAngle.
			MarkupUtilities.ConvertAngle(AngularUnit.Radians, _rotationAngle, AngularUnit, out _rotationAngleInputText);

			NotifyOfPropertyChange(() => RotationAngleInputText);
		}

		private void ConvertDisplayAngleToInternalAngle()
		{
			object angleValue;

			MarkupUtilities.ConvertAngle(AngularUnit, _rotationAngleInputText, AngularUnit.Radians, out angleValue);

			// Goes through the RotationAngle setter so pending changes are recomputed.
			RotationAngle = (double) angleValue;
		}

		#endregion

		private void RefreshCoordinateSystem()
		{
			RefreshSettings();
			CreateGraphicsModel();
			_events.PublishOnUIThread(new CoordinateSystemUpdatedMessage(_coordinateSystemModel));
		}

		#region Refresh

		/// <summary>
		/// Hides rather than overrides the base method, so only calls made through this type reach
		/// this version. It reloads the name from the model, zeroes the rotation and its baseline,
		/// redisplays the angle and then runs the base refresh.
		/// </summary>
		protected new void RefreshSettings()
		{
			CoordinateSystemName = _coordinateSystemModel.Name;
			_originalRotationAngle = 0;
			RotationAngle = _originalRotationAngle;
			ConvertInternalAngleToDisplayAngle();

			base.RefreshSettings();
		}

		#endregion

		/// <summary>
		/// Steps run in this order: registration, name, position, orientation, then rotation, each
		/// rebuilding the modelling matrix as needed.
		/// </summary>
		public override void Apply()
		{
			if (IsGlobalCoordinates)
			{
				return;
			}

			CreateGraphicsModel();

			if (NameHasPendingChanges)
			{
				_coordinateSystemModel.Name = CoordinateSystemName;
				_coordinateSystemItemViewModel.NotifyOfNameChange();
			}

			if (PickPositionViewModel.HasPendingChanges)
			{
				PickPositionViewModel.Apply();
				_coordinateSystemModel.UpdateModellingMatrix();
			}

			if (PickOrientationViewModel.HasPendingChanges)
			{
				PickOrientationViewModel.Apply();
				_coordinateSystemModel.UpdateModellingMatrix();
			}

			if (RotationAngleHasPendingChanges)
			{
				// RotationAngle is in radians and is narrowed to float; e.g. 90 degrees typed
				// gives about 1.5708, and with ZAxis selected RotateZ(1.5708f) is called.
				switch (SelectedAxisRotation)
				{
					case Axis.XAxis:
						_coordinateSystemModel.RotateX((float) RotationAngle);
						break;
					case Axis.YAxis:
						_coordinateSystemModel.RotateY((float) RotationAngle);
						break;
					case Axis.ZAxis:
						_coordinateSystemModel.RotateZ((float) RotationAngle);
						break;
				}

				_coordinateSystemModel.UpdateModellingMatrix();
			}

			// Resets the rotation to 0 and the name baseline, so a second Apply does not rotate
			// the system again.
			RefreshSettings();

			_interactiveCanvas.GraphicsModel.UpdateCanvas();
			_events.PublishOnUIThread(new CoordinateSystemUpdatedMessage(_coordinateSystemModel));
		}

		public override void CheckForPendingChanges()
		{
			base.CheckForPendingChanges();

			// Adds the name and rotation edits to whatever the base found pending.
			HasPendingChanges = HasPendingChanges || NameHasPendingChanges || RotationAngleHasPendingChanges;
		}

		#region IEditLanguage

		public override void OnLanguageChanged()
		{
			base.OnLanguageChanged();

			// The title is reloaded in the new language.
			DisplayName = Application.Current.TryFindResource("CoordinateSystem").ToString();

			// Give the coordinate system a new name based on the current language if it hasn't been
			// renamed and it's not in the browser tree.
			if (!NameHasPendingChanges && _coordinateSystemItemViewModel == null)
			{
				_coordinateSystemModel.Name = CoordinateSystemModel.GetUniqueName(_coordinateSystemModel, CoordinateSystemData.DefaultCoordinateSystemName);
				CoordinateSystemName = _coordinateSystemModel.Name;
			}
		}

		#endregion

		/// <summary>
		/// After a pick, the matrix is rebuilt from the picked values, the fields are reloaded, a
		/// new system is registered and listeners are told.
		/// </summary>
		public override void OnPick()
		{
			_coordinateSystemModel.UpdateModellingMatrix();
			RefreshSettings();
			CreateGraphicsModel();
			_events.PublishOnUIThread(new CoordinateSystemUpdatedMessage(_coordinateSystemModel));
		}

		public override void OK()
		{
			Apply();
			TryClose();
		}

		/// <summary>
		/// Only a registered system with graphics can be focused; otherwise the call does nothing.
		/// </summary>
		public void FocusCoordinateSystem()
		{
			if (_coordinateSystemModel.HasMarkupGraphicsModel)
			{
				_events.PublishOnUIThread(new FocusMessage<CoordinateSystemModel>(_coordinateSystemModel));
			}
		}

		#region IHandle

		/// <summary>
		/// Raised through the event aggregator, which the constructor subscribes to.
		/// </summary>
		public void Handle(AngularUnitMessage message)
		{
			RefreshRotation();
		}

		#endregion

		#region TransformationMatrixBase

		protected override void UpdateUnits()
		{
			base.UpdateUnits();

			RefreshRotation();
		}

		#endregion

		#region ConductorBaseWithActiveItem<T>

		/// <summary>
		/// While the dialog is active, toolbar graphics buttons are disabled and the group knows
		/// this editor; OnDeactivate reverses both.
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();

			_events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(true));
			_coordinateSystemsGroupItemViewModel.CoordinateSystemViewModel = this;
		}

		protected override void OnDeactivate(bool close)
		{
			base.OnDeactivate(close);

			_events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(false));
			_coordinateSystemsGroupItemViewModel.CoordinateSystemViewModel = null;
		}

		#endregion

		/// <summary>
		/// Sets the localized title and shows the dialog as a modeless window.
		/// </summary>
		public static void OpenCoordinateSystemDialog(IWindowManager windowManager, CoordinateSystemViewModel coordinateSystemViewModel)
		{
			coordinateSystemViewModel.DisplayName = Application.Current.TryFindResource("CoordinateSystem").ToString();

			windowManager.ShowWindow(coordinateSystemViewModel);
		}

		protected override void RefreshRelativeCoordinateSystems()
		{
			RebuildRelativeCoordinateSystems();
		}

		/// <summary>
		/// Lists every system in the group except the one being edited, always keeping the global
		/// one. RelativeTo keeps its current choice, or falls back to the group's active coordinate
		/// system.
		/// </summary>
		protected void RebuildRelativeCoordinateSystems()
		{
			RelativeCoordinateSystemViewModels.Clear();
			RelativeCoordinateSystemViewModels.AddRange(_coordinateSystemsGroupItemViewModel.CoordinateSystemsModel.MarkupModels.Where(x => x != _coordinateSystemModel || x is GlobalCoordinatesModel).Select(x => new RelativeCoordinateSystemViewModel(x as CoordinateSystemModel)));

			RelativeTo = RefreshRelativeCoordinateSystemViewModel(RelativeTo ?? RelativeCoordinateSystemViewModels.FirstOrDefault(x => x.CoordinateSystemModel.Equals(_coordinateSystemsGroupItemViewModel.ActiveCoordinateSystem.CoordinateSystemModel)));
		}

		/// <summary>
		/// Subscribes for AngularUnitMessage. With an item, it edits that item's model; without
		/// one, it creates a new model that stays out of the group until it is registered.
		/// </summary>
		public CoordinateSystemViewModel(IEventAggregator events, Interactive3DCanvas interactive3DCanvas, CoordinateSystemsGroupItemViewModel coordinateSystemsGroupItemViewModel, CoordinateSystemItemViewModel coordinateSystemItemViewModel = null) : base(events, interactive3DCanvas)
		{
			_events.Subscribe(this);
			_coordinateSystemsGroupItemViewModel = coordinateSystemsGroupItemViewModel;

			if (coordinateSystemItemViewModel != null)
			{
				_coordinateSystemItemViewModel = coordinateSystemItemViewModel;
				_coordinateSystemModel = coordinateSystemItemViewModel.CoordinateSystemModel;
			}
			else
			{
				_coordinateSystemModel = CoordinateSystemModel.Create(coordinateSystemsGroupItemViewModel.CoordinateSystemsModel);
			}

			// Position can be picked from the global frame or a coordinate system; orientation can
			// be picked from the five targets below.
			var pickPositionTargets = new[] {PickTargetObject.Global, PickTargetObject.CoordinateSystem};

			var pickOrientationTargets = new[]
											{
												PickTargetObject.AxisAlignedWithGlobal,
												PickTargetObject.Line,
												PickTargetObject.Edge,
												PickTargetObject.Surface,
												PickTargetObject.AxisAlignedWithPlane
											};

			PickPositionViewModel = new PickPositionViewModel(interactive3DCanvas, this, _coordinateSystemModel, pickPositionTargets);
			PickOrientationViewModel = new PickOrientationViewModel(interactive3DCanvas, this, _coordinateSystemModel, pickOrientationTargets);

			// Runs after the model is set, since the list leaves out that model.
			RebuildRelativeCoordinateSystems();

			PickOrientationViewModel.UpdateChangingAxis();
			RefreshSettings();
		}
	}
}
