/*
 * Saves the document open in a viewer back to a cloud library part as a new version, and builds
 * the main window title. SaveCentroAsync finds the part and checks it out if needed. When the part
 * name lacks the .ACT3D extension, it asks for a file name. It then writes the viewer to a
 * temporary file, checks that file in and releases the checkout. Next it reloads the part list and
 * takes the newest version, restores the user's checkout on that version and moves the file to the
 * part's local path. Its finally block puts back the part's name and path, ends the viewer's save
 * state and removes the temporary folder. UpdateTitle combines an unsaved marker, a read-only tag
 * and the file name with the default title.
 */
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Core.Diagnostics;
using SpinFire.Home.Interfaces;
using SpinFire.Home.Messages;
using SpinFire.IO.Centro.Results;
using SpinFire.Library.ViewModels.Centro;
using SpinFire.Messages;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics.Messages;
using SpinFire.Workspace.Messages;
using SpinFire.Workspace.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ZetaLongPaths;
namespace SpinFire.ViewModels
{
	public partial class MainViewModel : Screen, IMainWindow, IDisposable, IHandle<LicenseStatusChangedMessage>, IHandle, IHandle<QuickAccessToolBarPanelMessage>, IHandle<OpenedFileMessage>, IHandle<WorkspaceMessage>, IHandle<LibraryMessage>, IHandle<ClosedActiveDocumentMessage>, IHandle<SettingsPageMessage>, IHandle<FrequencyUpdateChangedMessage>, IHandle<RefreshSettingsMessage>, IHandle<SelectedDocumentMessage>, IHandle<UpdateLanguageMessage>, IHandle<UpdateThemeMessage>, IHandle<KeyboardMessage>, IHandle<ActivatedDocumentMessage>, IHandle<RecentFileUpdatedMessage>, IHandle<ProcessExitedMessage>, IHandle<AddDocumentsMessage>, IHandle<UpdateShatteredMessage>, IHandle<ToggleOnlyGraphicsToolBarMessage>, IHandle<ShowFileExistsDialogMessage>, IHandle<ExitMessage>, IHandle<CheckConnectionMessage>, IHandle<ActivateMainWindowMessage>, IHandle<SetPanelVisibilityMessage>, IHandle<UpdatePanelVisibilityMessage>, IHandle<IdleDetectionMessage>, IHandle<ViewerActivatedMessage>, IHandle<RecentCentroFileOptionsMessage>, IHandle<OpenLoginMessage>, IHandle<HomeScriptRunMessage>, IHandle<ScriptAddedMessage>, IHandle<ScriptRemovedMessage>, IHandle<ClearScriptsMessage>, IHandle<LoadWithPresetMessage>, IHandle<ReloadSettingsAfterLoadMessage>
	{
		/// <summary>
		/// Every failure path shows an error dialog and returns false with default error data.
		/// disableSaveToDisk is only passed on to the viewer's EndSaveToCloudAsync on success.
		/// </summary>
		private async Task<OperationResult<bool>> SaveCentroAsync(ViewerViewModel viewer, string resourceId, string partName, bool disableSaveToDisk)
		{
			ResourceListViewModel connector = LibraryViewModel.ResourceListViewModel;
			ResourceItemViewModel part = await connector.FindResourceAsync(resourceId, partName, viewer.FileFolder);
			if (part == null)
			{
				dialogService.Show(Application.Current.TryFindResource("FailedFindCentroPart").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
				return new OperationResult<bool>(false, default(ErrorData));
			}
			if (part.IsCheckInBlocked)
			{
				dialogService.Show(Application.Current.TryFindResource("CannotSaveToCloudCheckInBlocked").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
				return new OperationResult<bool>(false, default(ErrorData));
			}
			// Records the starting checkout state so the method can leave it as found: on failure
			// it undoes only its own checkout, and on success it checks out the new version only
			// if the user already held the part.
			bool checkedOut = part.IsCheckedOut;
			if (!checkedOut)
			{
				await connector.CheckOutAsync(resourceId, new List<ResourceItemViewModel> { part });
			}
			// This folder is created if missing before the save and deleted with its contents in
			// the finally block.
			string tempFolderPath = global::k.b("Centro", true);
			string fileName = part.Name;
			string originalPartName = part.Name;
			// Equals here is case-sensitive, so a name ending in ".act3d" does not match and gets
			// ".ACT3D" appended; "Bracket" becomes "Bracket.ACT3D".
			bool endsWithExtension = ZlpPathHelper.GetExtension(fileName).Equals(".ACT3D");
			if (!endsWithExtension)
			{
				fileName += ".ACT3D";
				CheckInFileInfoViewModel inputViewModel = new CheckInFileInfoViewModel(fileName);
				// Starts as true and is replaced by the dialog's answer on the UI thread;
				// GetValueOrDefault treats both false and null as a cancel.
				bool? result = true;
				await Execute.OnUIThreadAsync(delegate
				{
					inputViewModel.Title = Application.Current.TryFindResource("SaveToCloud").ToString();
					inputViewModel.Promt = Application.Current.TryFindResource("SelectFilenameToSaveToCloud").ToString();
					result = _windowManager.ShowDialog(inputViewModel);
				});
				if (!result.GetValueOrDefault())
				{
					dialogService.Show(Application.Current.TryFindResource("FileNameNotSelected").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
					if (!checkedOut)
					{
						await connector.CancelCheckOutAsync(resourceId, new List<ResourceItemViewModel> { part });
					}
					return new OperationResult<bool>(false, default(ErrorData));
				}
				fileName = inputViewModel.FileName;
				// Rejects the entered name if any resource already has it, ignoring case, before
				// anything is written to disk.
				if (await connector.FindResourceAsync(resourceId, (ResourceItemViewModel r) => r.Name.Equals(fileName, StringComparison.OrdinalIgnoreCase)) != null)
				{
					dialogService.Show(Application.Current.TryFindResource("CannotSaveToCloudResourceWithFileNameExists").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
					if (!checkedOut)
					{
						await connector.CancelCheckOutAsync(resourceId, new List<ResourceItemViewModel> { part });
					}
					return new OperationResult<bool>(false, default(ErrorData));
				}
				// The renamed part is what check-in uploads under the new name; the finally block
				// restores the original name.
				part.Name = fileName;
			}
			string tempFilePath = ZlpPathHelper.Combine(tempFolderPath, fileName);
			string resourceFilePath = part.LocalPath;
			// Only the extension is added to the existing local path, so the final file path does
			// not follow the name typed in the dialog.
			if (!endsWithExtension)
			{
				resourceFilePath += ".ACT3D";
			}
			try
			{
				if (!ZlpIOHelper.DirectoryExists(tempFolderPath))
				{
					ZlpIOHelper.CreateDirectory(tempFolderPath);
				}
				// Paired with EndSaveToCloudAsync(false, ...) in finally; on success the viewer
				// gets EndSaveToCloudAsync(true, ...) first and then the false call.
				viewer.StartSaveToCloud();
				await viewer.SaveFileAsync(SaveFileMessage.SaveType.None, tempFilePath, export: false, saveFileInfo: false, ignoreProgress: true);
				// Points the part at the temporary file so check-in uploads the freshly saved
				// content.
				part.LocalPath = tempFilePath;
				eventAggregator.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource("SavingToCloud")}..."));
				if (!(await connector.CheckInAsync(resourceId, new List<ResourceItemViewModel> { part })))
				{
					// A check-in the user canceled fails silently, without the error dialog.
					if (!connector.IsLastOperationCanceled)
					{
						dialogService.Show(Application.Current.TryFindResource("FailedToSaveToCloud").ToString(), Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
					}
					if (!checkedOut)
					{
						await connector.CancelCheckOutAsync(resourceId, new List<ResourceItemViewModel> { part });
					}
					eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
					return new OperationResult<bool>(false, default(ErrorData));
				}
				eventAggregator.PublishOnUIThread(new ProcessingValueMessage(0.7));
				// The checkout is released even if the user held it before; it is taken again on
				// the new version further down.
				await connector.CancelCheckOutAsync(resourceId, new List<ResourceItemViewModel> { part });
				eventAggregator.PublishOnUIThread(new ProcessingValueMessage(0.8));
				await connector.UpdateCentroIdInfoAsync(part.ResourceVersionKey, resourceFilePath, new CancellationTokenSource());
				string directoryPathNameFromFilePath = ZlpPathHelper.GetDirectoryPathNameFromFilePath(resourceFilePath);
				await connector.GetPartResourcesAsync(resourceId, new CancellationTokenSource(), true, directoryPathNameFromFilePath);
				// Picks the newest version by VersionNumber length first, then by ordinal order,
				// so "10" beats "9" (length 2 over 1) and "12" beats "11"; a null number counts as
				// length 0.
				ResourceItemViewModel newVersionPart = connector.FindResources(resourceId, part.ResourceKey).OrderByDescending((ResourceItemViewModel p) => p.VersionNumber?.Length ?? 0).ThenByDescending((ResourceItemViewModel p) => p.VersionNumber, StringComparer.Ordinal).FirstOrDefault();
				string resourceVersionKey = newVersionPart.ResourceVersionKey;
				string versionNumber = newVersionPart.VersionNumber;
				viewer.UpdateResourceVersionKey(resourceVersionKey, SpinFire.Library.ViewModels.LibraryViewModel.TenantId);
				eventAggregator.PublishOnUIThread(new ProcessingValueMessage(0.9));
				if (checkedOut)
				{
					await connector.CheckOutAsync(resourceId, new List<ResourceItemViewModel> { newVersionPart });
				}
				// Any existing file at the target is removed first so the move does not collide
				// with it.
				if (ZlpIOHelper.FileExists(resourceFilePath))
				{
					ZlpIOHelper.DeleteFile(resourceFilePath);
				}
				ZlpIOHelper.MoveFile(tempFilePath, resourceFilePath);
				part.LocalPath = resourceFilePath;
				await viewer.SetSavedStatusAsync();
				await viewer.EndSaveToCloudAsync(true, resourceFilePath, resourceVersionKey, versionNumber, disableSaveToDisk, PublishSavedFileMessageAsync);
				eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
				return new OperationResult<bool>(true, default(ErrorData));
			}
			finally
			{
				// Runs on every exit from the try block, including its failure returns; the early
				// returns before the try block do not reach it.
				part.LocalPath = resourceFilePath;
				part.Name = originalPartName;
				await viewer.EndSaveToCloudAsync(false, null, null, null, false, null);
				// Removes the temporary folder and anything left in it, such as the temp file
				// after a failed check-in.
				if (ZlpIOHelper.DirectoryExists(tempFolderPath))
				{
					ZlpIOHelper.DeleteDirectory(tempFolderPath, true);
				}
			}
		}

		/// <summary>Updates the window title.</summary>
		private async void UpdateTitle()
		{
			// With an active viewer the title reads marker + tag + file name + " - " + default
			// title, for example "*" + "[read-only text] " + "Bracket.ACT3D"; without one it is
			// just the default title.
			string arg = string.Empty;
			string arg2 = string.Empty;
			ViewerViewModel viewerVm = WorkspaceViewModel?.ActiveItem as ViewerViewModel;
			if (viewerVm != null)
			{
				arg = (await viewerVm.HasUnsavedChanges()) ? "*" : string.Empty;
				arg2 = ((viewerVm != null && viewerVm.IsReadOnlyModeEnabled) ? string.Format(CultureInfo.CurrentCulture, "[{0}] ", Application.Current.TryFindResource("ReadOnlyMode")) : string.Empty);
				// Only updated when a viewer is active; otherwise IsCoordinate keeps its previous
				// value.
				IsCoordinate = viewerVm?.IsCoordinate ?? false;
			}
			Title = ((viewerVm == null) ? _defaultTitle : (arg + arg2 + viewerVm.FileName + " - " + _defaultTitle));
		}
	}
}
