/*
 * Hosts the settings, importers and activation child view models and tracks which options tab is
 * selected through four flags that raise change notifications. The constructor subscribes to the
 * event aggregator, so an OptionsPageMessage published elsewhere reaches Handle, which selects the
 * matching tab. Settings-related pages are also forwarded to SettingsViewModel so it can pick its
 * own sub-page.
 */
using System;
using Caliburn.Micro;
using SpinFire.Common.Messages;

namespace SpinFire.UI.Options.ViewModels
{
	public sealed class OptionsViewModel : PropertyChangedBase, IHandle<OptionsPageMessage>
	{
		#region Properties

		private SettingsViewModel _settingsViewModel;
		private ImportersViewModel _importersViewModel;
		private ActivationViewModel _activationViewModel;
		/// <summary>
		/// Each flag is independent; Handle only sets the matching flag to true and does not clear
		/// the others.
		/// </summary>
		private bool _isSettingsSelected;
		private bool _isImportersSelected;
		private bool _isActivationSelected;
		private bool _isRegistrationSelected;

		public SettingsViewModel SettingsViewModel
		{
			get => _settingsViewModel;
			set
			{
				_settingsViewModel = value;
				NotifyOfPropertyChange(() => SettingsViewModel);
			}
		}

		public ImportersViewModel ImportersViewModel
		{
			get => _importersViewModel;
			set
			{
				_importersViewModel = value;
				NotifyOfPropertyChange(() => ImportersViewModel);
			}
		}

		public ActivationViewModel ActivationViewModel
		{
			get => _activationViewModel;
			set
			{
				_activationViewModel = value;
				NotifyOfPropertyChange(() => ActivationViewModel);
			}
		}

		public bool SettingsSelected
		{
			get => _isSettingsSelected;
			set
			{
				_isSettingsSelected = value; 
				NotifyOfPropertyChange(()=> SettingsSelected);
			}
		}

		public bool ImportersSelected
		{
			get => _isImportersSelected;
			set
			{
				_isImportersSelected = value;
				NotifyOfPropertyChange(() => ImportersSelected);
			}
		}

		public bool ActivationSelected
		{
			get => _isActivationSelected;
			set
			{
				_isActivationSelected = value;
				NotifyOfPropertyChange(() => ActivationSelected);
			}
		}

		public bool RegistrationSelected
		{
			get => _isRegistrationSelected;
			set
			{
				_isRegistrationSelected = value;
				NotifyOfPropertyChange(() => RegistrationSelected);
			}
		}

		#endregion

		#region Handle Messages

		public void Handle(OptionsPageMessage message)
		{
			// Page is nullable; a null page matches no case and falls through to default, changing
			// nothing.
			switch (message.Page)
			{
				// Application, 3D viewer and 2D viewer pages all share the settings tab.
				case OptionsPageMessage.OptionsPage.ApplicationSettings:
				case OptionsPageMessage.OptionsPage.Viewer3DSettings:
				case OptionsPageMessage.OptionsPage.Viewer2DSettings:
					SettingsSelected = true;
					// Page.Value cannot be null here because a case label matched.
					SettingsViewModel.SelectPage(message.Page.Value);
					break;
				case OptionsPageMessage.OptionsPage.Importers:
					ImportersSelected = true;
					break;
				case OptionsPageMessage.OptionsPage.Activation:
					ActivationSelected = true;
					break;
				default:
					break;
			}
		}

		#endregion

		#region Constructors and Destructors

		public OptionsViewModel(IWindowManager windowManager, IEventAggregator events)
		{
			// Subscribing is what routes published OptionsPageMessage instances into Handle.
			events.Subscribe(this);
			SettingsViewModel = new SettingsViewModel(windowManager, events);
			ImportersViewModel = new ImportersViewModel(windowManager, events);
			ActivationViewModel = new ActivationViewModel(windowManager, events);
			// The settings tab is the default selection when the options view opens.
			SettingsSelected = true;
		}

		#endregion
	}
}
