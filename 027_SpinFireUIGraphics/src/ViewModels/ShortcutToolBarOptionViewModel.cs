/*
 * Option view model for a 3D or 2D shortcut toolbar; the kind is chosen at construction from the
 * type of the settings object. The toolbar comes from the shared settings directory when shared
 * settings are available and a model exists there; otherwise it is loaded from the local file, and
 * failures are reported in a message box. SetShortcutToolBar shows an editing dialog and, unless
 * cancelled, saves the result. A SharedSettingsChangedMessage reloads the toolbar.
 */
using System;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Common.Properties;
using SpinFire.Common.Utilities;
using SpinFire.Common.ViewModels.ShortcutToolBar;
using SpinFire.Core.Diagnostics;
using SpinFire.IO.Models.ShortcutToolBar;
using SpinFire.IO.Utilities;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Options;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.UI.Graphics.ViewModels
{
	public class ShortcutToolBarOptionViewModel : OptionViewModel, IHandle<SharedSettingsChangedMessage>
	{
		readonly IWindowManager _windowManager;
		ShortcutToolBarModel _toolBar;
		bool _isSharedToolBar;
		readonly ShortcutToolBarModel.ShortcutToolBarType _toolBarType;

		public override OptionType OptionViewModelType
		{
			get { return OptionType.ShortcutToolBar; }
		}

		/// <summary>
		/// Hides the base property, so only callers using this type see it: a shared toolbar is
		/// enabled only when shared settings are available and the process is elevated, while a
		/// local one follows the model.
		/// </summary>
		public new bool IsEnabled
		{
			get
			{
				if( !_isSharedToolBar )
					return OptionModel.IsEnabled;
				return ApplicationProperties.IsSharedSettingsAvailable && UACUtilities.IsProcessElevated;
			}
		}

		public ShortcutToolBarModel ToolBar
		{
			get { return _toolBar; }
			// Saves the given model, then reloads from the file name that Save set, so _toolBar
			// ends up holding the reloaded copy, not value itself.
			set
			{
				string fileName = null;
				ErrorData errorData;
				if( !ShortcutToolBarUtilities.Save( value, "Version", ApplicationProperties.StringVersion, ref fileName, out errorData ) )
				{
					errorData = new ErrorData( string.Format( Application.Current.TryFindResource( "FailedToSaveFile" ).ToString(), fileName ), "" );
					MessageBox.Show( errorData );
				}
				if( !ShortcutToolBarUtilities.Load( ToolBarType, ref fileName, out _toolBar, out errorData ) )
				{
					string message = string.Format( Application.Current.TryFindResource( "FailedToOpenFile" ).ToString(), fileName );
					// With no details, the generic "failed to open" text is replaced by the
					// loader's own message plus the wrong-format hint.
					if( string.IsNullOrEmpty( errorData.Details ) )
						message = string.Format( "{0}{1}{2}", errorData.Message, Environment.NewLine, Application.Current.TryFindResource( "WrongFileFormatOrMissingData" ) );
					errorData = new ErrorData( message, "" );
					MessageBox.Show( errorData );
				}
				NotifyOfPropertyChange( () => ToolBar );
			}
		}

		public ShortcutToolBarModel.ShortcutToolBarType ToolBarType
		{
			get { return _toolBarType; }
		}

		void LoadToolBar()
		{
			// Reset first so that a failed shared lookup falls back to the local file.
			_isSharedToolBar = false;
			if( ApplicationProperties.IsSharedSettingsAvailable && !string.IsNullOrEmpty( SharedSettings.Default.SharedSettingsDirectoryPath ) )
			{
				ShortcutToolBarModel sharedToolBar = ShortcutToolBarUtilities.FindLoadToolBarModel( SharedSettings.Default.SharedSettingsDirectoryPath, ToolBarType );
				if( sharedToolBar != null )
				{
					_isSharedToolBar = true;
					_toolBar = sharedToolBar;
					return;
				}
			}

			string fileName = null;
			ErrorData errorData;
			// fileName starts null and is passed by ref; its value after the call goes into the
			// error message.
			if( !ShortcutToolBarUtilities.Load( ToolBarType, ref fileName, out _toolBar, out errorData ) )
			{
				string message = string.Format( Application.Current.TryFindResource( "FailedToOpenFile" ).ToString(), fileName );
				if( string.IsNullOrEmpty( errorData.Details ) )
					message = string.Format( "{0}{1}{2}", errorData.Message, Environment.NewLine, Application.Current.TryFindResource( "WrongFileFormatOrMissingData" ) );
				errorData = new ErrorData( message, "" );
				MessageBox.Show( errorData );
			}
		}

		public void Handle(SharedSettingsChangedMessage message)
		{
			LoadToolBar();
		}

		public void SetShortcutToolBar()
		{
			if( _toolBar == null )
				LoadToolBar();

			// The dialog edits the current _toolBar; on IsCancel nothing is saved.
			var shortcutToolBarViewModel = new ShortcutToolBarViewModel( _toolBar );
			_windowManager.ShowDialog( shortcutToolBarViewModel, null, null );
			if( shortcutToolBarViewModel.IsCancel )
				return;

			string fileName = null;
			// A shared toolbar is saved and the edited model kept directly, with no reload. A
			// local one goes through the ToolBar setter, which saves and reloads. If the reloaded
			// toolbar has no buttons, the defaults are assigned through the setter too, so they
			// are saved as well.
			if( _isSharedToolBar )
			{
				ErrorData errorData;
				if( !ShortcutToolBarUtilities.Save( shortcutToolBarViewModel.ShortcutToolBarModel, "Version", ApplicationProperties.StringVersion, ref fileName, out errorData ) )
				{
					errorData = new ErrorData( string.Format( Application.Current.TryFindResource( "FailedToSaveFile" ).ToString(), fileName ), "" );
					MessageBox.Show( errorData );
				}
				_toolBar = shortcutToolBarViewModel.ShortcutToolBarModel;
				NotifyOfPropertyChange( () => ToolBar );
			}
			else
			{
				ToolBar = shortcutToolBarViewModel.ShortcutToolBarModel;
				if( !_toolBar.ShortcutToolBarButtons.Any() )
					ToolBar = ShortcutToolBarUtilities.GetDefaultShortcutToolBarViews( ToolBarType );
			}
		}

		public ShortcutToolBarOptionViewModel(ShortcutToolBarOptionModel shortcutToolBarOptionModel, IEventAggregator events, IWindowManager windowManager, IOptionPanelViewModel optionPanelViewModel) : base(shortcutToolBarOptionModel, events, optionPanelViewModel)
		{
			_windowManager = windowManager;
			// Viewer3DSettings selects Viewer3D; any other settings type selects Viewer2D.
			_toolBarType = shortcutToolBarOptionModel.ImportExportModel.Settings.GetApplicationSettingsBase() is Viewer3DSettings
				? ShortcutToolBarModel.ShortcutToolBarType.Viewer3D
				: ShortcutToolBarModel.ShortcutToolBarType.Viewer2D;
			// LoadToolBar reads ToolBarType, so it must run after _toolBarType is assigned.
			LoadToolBar();
		}
	}
}
