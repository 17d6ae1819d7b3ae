/*
 * A folder-path option whose value may come from shared settings. Before the option is
 * initialized, a set value is only stored and announced through FolderPathChangedMessage. The
 * handler for that message pushes the stored value to the base setter after a 500 ms delay. When a
 * pending-changes message concerns this enabled option and validation fails, Error is set and an
 * error dialog is shown.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Controls.MessageBox;
using SpinFire.Controls.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Messages;
using SpinFire.UI.Graphics.Models.Options;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class SharedFolderPathOptionViewModel : FolderPathOptionViewModel, IHandle<FolderPathChangedMessage>
	{
		/// <summary>
		/// Holds the latest value set; the getter returns it even before it has reached base.Value.
		/// </summary>
		object _canonizedValue;

		async Task ValidateForSharedSettings()
		{
			// After the delay, base.Value takes whatever _canonizedValue holds at that moment, so
			// a value set during the delay wins.
			await Task.Delay( 500 );
			base.Value = _canonizedValue;
		}

		/// <summary>
		/// Exposed for testing
		/// </summary>
		internal void IsValidated( bool value = true )
		{
			// Setting the inherited flag to true makes the Value setter write straight through to
			// base.Value.
			_isInitialized = value;
		}
		
		public override object Value
		{
			get { return _canonizedValue; }
			set
			{
				_canonizedValue = value;
				if( _isInitialized )
				{
					base.Value = value;
				}
				else
				{
					_events.PublishOnUIThreadAsync( new FolderPathChangedMessage( this ) );  // This message is needed to prevent invalid path if shared model is loaded but the value is not the default value
				}
			}
		}

		public override void Handle(DependentOptionValueHasPendingChangesMessage message)
		{
			base.Handle(message);
			if( message.OptionModel != OptionModel || !IsEnabled )
				return;

			// Validates the getter's value, which is _canonizedValue and may not yet have reached
			// the base.
			string validationError = GetValidationError( Value );
			if( string.IsNullOrWhiteSpace( validationError ) == false )
			{
				string reason = string.Format( Application.Current.TryFindResource( "SharedSettingsDirectoryIsNotAvailable" ).ToString(), Value );
				string details = string.Format( "{0} ({1})", Application.Current.TryFindResource( "DirectoryNotExists" ), Value );
				details += string.Format( "{0}{1}", Environment.NewLine, Application.Current.TryFindResource( "SharedSettingsWillNotBeApplied" ) );
				Error = validationError;
				MessageBox.Show( reason, Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error, details, true );
			}
		}

		/// <summary>
		/// Check if the path from shared settings is accessible, if not do not apply it
		/// </summary>
		public void Handle(FolderPathChangedMessage message)
		{
			// Only messages published for this exact view model are acted on.
			if( message.OptionModel == this )
			{
				// Task.Run is not awaited, so NotifyOfValueChanged runs before the delayed
				// base.Value assignment.
				Task.Run( async () => await ValidateForSharedSettings() );
				NotifyOfValueChanged();
			}
		}
		public SharedFolderPathOptionViewModel(SharedFolderPathOptionModel folderPathOptionModel, IEventAggregator events, IWindowManager windowManager, IOptionPanelViewModel optionPanelViewModel) : base(folderPathOptionModel, events, windowManager, optionPanelViewModel)
		{
		}
	}
}
