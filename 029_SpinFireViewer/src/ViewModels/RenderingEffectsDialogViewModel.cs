/*
 * Exposes the rendering effects of the selected 3D view as bindable dialog properties. Each setter
 * writes straight to the shared RenderingEffectsModel and raises SettingsDifferFromDefaults.
 * Several properties convert between slider units and model units: log2 for shadow resolution,
 * steps 9 to 11 for shadow-map size, square roots for samples, and a factor of ten for occlusion.
 * While active, the dialog listens for view-selection messages, switches to the newly selected
 * view's model and disables the toolbar graphics buttons. Deactivation cancels measurements, stops
 * listening and re-enables the buttons.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Caliburn.Micro;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.UI.Graphics.Canvases;
using SpinFire.Viewer.Messages;

using Application=System.Windows.Application;
using Settings=SpinFire.Common.Properties.Viewer3DSettings;


namespace SpinFire.Viewer.ViewModels {

	public class RenderingEffectsDialogViewModel : Screen, IHandle<GraphicsViewSelectedMessage> {
		private readonly IEventAggregator _events;
		private readonly Interactive3DCanvas _interactive3DCanvas;

		#region Attributes

		/// <summary>
		/// The dialog edits the model instance taken from the view and replaces it when another
		/// view is selected.
		/// </summary>
		private RenderingEffectsModel _renderingEffectsModel;

		#endregion


		#region Defaults

		public static uint SimpleShadowBlurringDefault => Settings.Default.SimpleShadowBlurring;
		public static double ReflectionOpacityDefault => Settings.Default.SimpleReflectionOpacity;
		public static float ReflectionBlurringDefault => Settings.Default.SimpleReflectionBlurring;

		public static float AttenuationNearDistanceDefault => (float)Settings.Default.SimpleReflectionAttenuationNearDistance;
		public static float AttenuationFarDistanceDefault => (float)Settings.Default.SimpleReflectionAttenuationFarDistance;

		/// <summary>
		/// Unlike the other defaults, the plane offset default is a fixed constant rather than a
		/// stored setting.
		/// </summary>
		public static float PlaneOffsetDefault => 0.05f;

		public static float BloomBlurDefault => Settings.Default.BloomBlur;
		public static float BloomStrengthDefault => (float)Settings.Default.BloomStrength;

		/// <summary>
		/// The stored resolution is converted to slider units as its power of two.
		/// </summary>
		public static uint SimpleShadowResolutionDefault => (uint)Math.Log(Settings.Default.SimpleShadowResolution, 2);

		#endregion

		#region Tooltips

		/// <summary>
		/// Tooltip texts are looked up in the application resources on each access.
		/// </summary>
		public static string BloomToolTip => Application.Current.TryFindResource("BloomDescription").ToString();
		public static string ShadowMapToolTip => Application.Current.TryFindResource("ShadowMapDescription").ToString();

		#endregion

		public RenderingEffectsModel RenderingEffectsModel {
			get => _renderingEffectsModel;
			private set => _renderingEffectsModel = value;
		}

		public bool SettingsDifferFromDefaults => RenderingEffectsModel.SettingsDifferFromDefaults;

		public bool SimpleShadowEnabled {
			get => RenderingEffectsModel.SimpleShadowEnabled;
			set {
				RenderingEffectsModel.SimpleShadowEnabled = value;
				NotifyOfPropertyChange(() => SimpleShadowEnabled);
				// PlaneOffsetCanBeModified depends on both the shadow flag and the reflection
				// flag, so both setters raise it.
				NotifyOfPropertyChange(() => PlaneOffsetCanBeModified);
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public bool ShadowMapEnabled {
			get => RenderingEffectsModel.ShadowMapEnabled;
			set {
				RenderingEffectsModel.ShadowMapEnabled = value;
				NotifyOfPropertyChange(() => ShadowMapEnabled);
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public bool ReflectionEnabled {
			get => RenderingEffectsModel.ReflectionEnabled;
			set {
				RenderingEffectsModel.ReflectionEnabled = value;
				NotifyOfPropertyChange(() => ReflectionEnabled);
				NotifyOfPropertyChange(() => PlaneOffsetCanBeModified);
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		/// <summary>
		/// The plane offset can only be edited while simple shadows or reflections are on.
		/// </summary>
		public bool PlaneOffsetCanBeModified => SimpleShadowEnabled || ReflectionEnabled;

		public bool BloomEnabled {
			get => RenderingEffectsModel.BloomEnabled;
			set {
				RenderingEffectsModel.BloomEnabled = value;
				NotifyOfPropertyChange(() => BloomEnabled);
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public bool OcclusionEnabled {
			get => RenderingEffectsModel.OcclusionEnabled;
			set {
				RenderingEffectsModel.OcclusionEnabled = value;
				NotifyOfPropertyChange(() => OcclusionEnabled);
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public uint SimpleShadowResolution {
			// The slider works in exponents. A model value of 1024 reads as 10, and setting 10
			// stores 2^10 = 1024. A value that is not a power of two is cut down: 1500 reads as
			// 10.
			get => (uint)Math.Log(RenderingEffectsModel.SimpleShadowResolution, 2);
			set {
				RenderingEffectsModel.SimpleShadowResolution = (uint)Math.Pow(2, value);
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public uint SimpleShadowBlurring {
			get => RenderingEffectsModel.SimpleShadowBlurring;
			set {
				RenderingEffectsModel.SimpleShadowBlurring = value;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public int ShadowMapResolution {
			get {
				// 512 maps to 9 and 2048 to 11; any other size, including 1024, shows as 10.
				switch(RenderingEffectsModel.ShadowMapResolution) {
					case 512: {
						return 9;
					}
					case 2048: {
						return 11;
					}
				}

				return 10;
			}

			set {
				var resolution = 1024;
				// Only 9 and 11 have their own sizes; every other value stores 1024.
				switch(value) {
					case 9: {
						resolution = 512;
						break;
					}
					case 11: {
						resolution = 2048;
						break;
					}
				}

				RenderingEffectsModel.ShadowMapResolution = (uint)resolution;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public uint ShadowMapSamples {
			// Stored as a square: setting 4 stores 16 samples. Reading takes the integer square
			// root, so 10 stored samples read as 3.
			get => (uint)Math.Sqrt(RenderingEffectsModel.ShadowMapSamples);
			set {
				RenderingEffectsModel.ShadowMapSamples = value * value;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public float ReflectionOpacity {
			get => RenderingEffectsModel.ReflectionOpacity;
			set {
				RenderingEffectsModel.ReflectionOpacity = value;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public uint ReflectionBlurring {
			get => RenderingEffectsModel.ReflectionBlurring;
			set {
				RenderingEffectsModel.ReflectionBlurring = value;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public float AttenuationNearDistance {
			get => RenderingEffectsModel.AttenuationNearDistance;
			set {
				// Near must stay strictly below far; values at or beyond far are ignored, and
				// nothing is notified.
				if(value < RenderingEffectsModel.AttenuationFarDistance) {
					RenderingEffectsModel.AttenuationNearDistance = value;
					NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
				}
			}
		}

		public float AttenuationFarDistance {
			get => RenderingEffectsModel.AttenuationFarDistance;
			set {
				// Far must stay strictly above near; other values are ignored.
				if(value > RenderingEffectsModel.AttenuationNearDistance) {
					RenderingEffectsModel.AttenuationFarDistance = value;
					NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
				}
			}
		}

		public float PlaneOffset {
			get => RenderingEffectsModel.PlaneOffsetRatio;
			set {
				RenderingEffectsModel.PlaneOffsetRatio = value;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public float OcclusionStrength {
			// The slider shows ten times the model value: a model value of 0.3 reads as 3, and
			// setting 3 stores 0.3.
			get => RenderingEffectsModel.OcclusionStrength * 10.0f;
			set {
				RenderingEffectsModel.OcclusionStrength = value / 10.0f;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public uint BloomBlur {
			get => RenderingEffectsModel.BloomBlur;
			set {
				RenderingEffectsModel.BloomBlur = value;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		public float BloomStrength {
			get => RenderingEffectsModel.BloomStrength;
			set {
				RenderingEffectsModel.BloomStrength = value;
				NotifyOfPropertyChange(() => SettingsDifferFromDefaults);
			}
		}

		/// <summary>
		/// The event aggregator is taken from the canvas, and the first model comes from the given
		/// view.
		/// </summary>
		public RenderingEffectsDialogViewModel(
			Interactive3DCanvas interactive3DCanvas,
			Graphics3DView graphics3DView) {
			_interactive3DCanvas = interactive3DCanvas;
			_events = _interactive3DCanvas.Events;
			RenderingEffectsModel = graphics3DView.RenderingEffectsModel;
		}

		/// <summary>
		/// Sets the title from the "RenderingEffects" resource and shows the dialog as a non-modal
		/// window.
		/// </summary>
		public static void OpenRenderingEffectsDialog(IWindowManager windowManager, RenderingEffectsDialogViewModel renderingEffectsDialogViewModel) {
			renderingEffectsDialogViewModel.DisplayName = Application.Current.TryFindResource("RenderingEffects").ToString();
			windowManager.ShowWindow(renderingEffectsDialogViewModel);
		}


		//	Event handlers
		#region Events handlers

		public void ResetToDefault() {
			// Refresh raises change notifications for every property, so the controls re-read the
			// reset values.
			RenderingEffectsModel.ResetToDefault();
			Refresh();
		}

		public void OnKeyDown(KeyEventArgs e) {
			if(e.Key == Key.Escape) {
				TryClose();
			}
		}

		public void Close() {
			TryClose();
		}

		/// <summary>
		/// Ongoing measurements are cancelled and the toolbar graphics buttons are disabled while
		/// the dialog is active. Subscribing here means view-selection messages reach it only while
		/// it is open.
		/// </summary>
		protected override void OnActivate() {
			base.OnActivate();

			_interactive3DCanvas.CancelMeasurements();
			_events.Subscribe(this);

			_events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(true));
		}

		/// <summary>
		/// Reverses OnActivate: cancels measurements by message, stops receiving view selections
		/// and re-enables the toolbar buttons.
		/// </summary>
		protected override void OnDeactivate(bool close) {
			base.OnDeactivate(close);

			_events.PublishOnUIThread(new Viewer.Messages.CancelMeasurementsMessage());
			_events.Unsubscribe(this);

			_events.PublishOnUIThread(new DisableToolBarGraphicsButtonsMessage(false));
		}

		public void Handle(GraphicsViewSelectedMessage message) {
			// Switches to the newly selected view's model; Refresh makes every bound control
			// re-read from it.
			RenderingEffectsModel = _interactive3DCanvas.SelectedInteractive3DView.Graphics3DView.RenderingEffectsModel;
			Refresh();
		}

		#endregion
	}
}
