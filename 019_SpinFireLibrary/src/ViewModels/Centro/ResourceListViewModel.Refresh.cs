using Caliburn.Micro;
using MahApps.Metro.Behaviours;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using SpinFire.Centro;
using SpinFire.Centro.Behaviours;
using SpinFire.Centro.Extensions;
using SpinFire.Centro.Managers;
using SpinFire.Centro.Models;
using SpinFire.Centro.UI.Controls;
using SpinFire.Centro.UI.Extensions;
using SpinFire.Centro.ViewModels;
using SpinFire.Common;
using SpinFire.Common.Extensions;
using SpinFire.Common.Helpers;
using SpinFire.Common.IO;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Centro;
using SpinFire.Common.UI.Controls;
using SpinFire.Common.UI.ViewModels;
using SpinFire.Common.Utilities;
using SpinFire.Core;
using SpinFire.Core.Diagnostics;
using SpinFire.Core.Extensions;
using SpinFire.Core.Logging;
using SpinFire.Core.Utilities;
using SpinFire.IO;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Results;
using SpinFire.IO.Managers;
using SpinFire.IO.Options;
using SpinFire.IO.Resources;
using SpinFire.IO.Utilities;
using SpinFire.Library.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// The <see cref="ResourceListViewModel"/> provides a view model for displaying
    /// a list of available Centro resources.
    /// </summary>
    public partial class ResourceListViewModel : PropertyChangedBase, 
        IHandle<ClosedActiveDocumentMessage>,
        IHandleWithTask<CentroPartUpdatedMessage>,
        IHandle<GetCentroLatestVersionMessage>,
        IHandleWithTask<CentroVersionNumberUpdatedMessage>,
        IHandle<UpdateThemeMessage>,
        IDisposable
    {
        #region Methods

        /// <summary>
        /// Tries to update the Centro ID file for the active part.
        /// </summary>
        /// <param name="message">The message identifying the part and its file.</param>
        private async Task TryUpdateCentroIDAsync(GetCentroLatestVersionMessage message)
        {
            bool updated = await this.TryExportResourceFileAsync(message.ResourceVersionKey, message.PartKey, message.FilePath);
            // The checked-out data is set only if the part is still the active one. The user may
            // have switched parts while the export was awaited.
            if (updated && this.ActivePartKey == message.PartKey)
            {
                // Check the file path to the source data
                string fileName = ZlpPathHelper.GetFileNameFromFilePath(message.FilePath);
                string directoryPath = ZlpPathHelper.GetDirectoryPathNameFromFilePath(message.FilePath);
                await this.SetCheckedOutDataAsync(message.PartKey, fileName, directoryPath);
            }
        }

        /// <summary>
        /// Handles the PreviewMouseDown event for a part in the list.
        /// </summary>
        public async void HandlePreviewMouseDownEvent(ResourceItemViewModel partViewModel, MouseEventArgs eventArgs)
        {
            // Ctrl and Shift clicks are left to the list's normal multi-selection. A plain click
            // is handled here so that it always selects exactly one item.
            if (eventArgs != null &&
                !(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
            {
                // Marking the event handled stops the list's own selection handling. The mouse-up
                // is then raised by hand so elements waiting for it still receive it.
                eventArgs.Handled = true;

                // Raise a "MouseUp" event built from the mouse event arguments.
                if (eventArgs.OriginalSource is UIElement uiElement)
                {
                    var mouseUpEventArgs = new MouseButtonEventArgs(eventArgs.MouseDevice, eventArgs.Timestamp, MouseButton.Left, eventArgs.StylusDevice)
                    {
                        RoutedEvent = Mouse.MouseUpEvent,
                        Source = eventArgs.Source
                    };
                    uiElement.RaiseEvent(mouseUpEventArgs);
                }

                // Clear the selected items
                this.lb_List.SelectedItems.Clear();

                // Select the item that was just clicked
                this.lb_List.SelectedItems.Add(partViewModel);

                // If the resource data is already downloaded, show it
                if (partViewModel.IsDownloaded)
                {
                    // Make sure the resource file exists and is up to date and if not then update it
                    var key = partViewModel.ResourceKey;
                    var resourceIDFilePath = CentroManager.GetCentroIdFilePath(key, partViewModel.LocalPath, false);
                    // The ID file is rewritten only when the check fails. An error is shown only
                    // when the save also fails and returns non-empty error data.
                    if (!partViewModel.CheckResourceFileInfo(resourceIDFilePath, out var errorData) &&
                        !partViewModel.SaveResourceInformation(resourceIDFilePath, out errorData) &&
                        !errorData.IsEmpty)
                    {
                        // Show the error to the user
                        LibraryViewModel.ShowCentroError(
                        new CentroErrorModel(CentroOperationError.UpdateResourceFileInformation, errorData));
                    }

                    // Show the resource data in the details panel
                    this._eventAggregator.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.ResourceDetails, null));
                }
                else
                {
                    // Download the resource data
                    await this.DownloadResourceAsync(false, true, null, null);
                }
            }
        }

        /// <summary>
        /// Refreshes the resources of the active part.
        /// </summary>
        public async Task RefreshFilterAsync()
        {
            // With no active part there is nothing to filter, so the list stays as it is.
            if (string.IsNullOrWhiteSpace(this.ActivePartKey))
            {
                return;
            }

            // Cancels any refresh still running, so results from an older refresh cannot overwrite
            // the list for the current part.
            this.currentTokenSource?.Cancel();
            this.currentTokenSource = new CancellationTokenSource();

            // The call is awaited before the item sources are reassigned, so the controls bind to
            // the refreshed AllItems.
            await TaskUtilities.ExecuteDelayedAsynchronousActionWithBusyIndicatorAsync(this.EventAggregator,
                this.Refresh, Application.Current.TryFindResource("RetrievingCentroResources").ToString(), true, this.currentTokenSource, false, 0, true);

            // Update the item source for this list view control
            if (this.ListBoxView != null)
            {
                // Both the view and lb_List may be null when the view is not loaded, so each is
                // checked on its own.
                this.ListBoxView.ItemsSource = this.AllItems;
            }

            if (this.lb_List != null)
            {
                this.lb_List.ItemsSource = this.AllItems;
            }
        }

        /// <summary>
        /// Updates the remote timestamp(s).
        /// </summary>
        /// <param name="fileKeys">The file keys.</param>
        /// <param name="cancellationTokenSource">A token that allows processing to be cancelled.</param>
        private async Task UpdateRemoteTimeStampsAsync(string fileKeys, CancellationTokenSource cancellationTokenSource)
        {
            // Returns before the remote call if the refresh has already been cancelled.
            cancellationTokenSource.Token.ThrowIfCancellationRequested();
            OperationResult<List<DataDocAnchorModel>> result = await _centroService.GetResourceAnchorsAsync(fileKeys, cancellationTokenSource);
            // An empty anchor list is not taken as every resource having been removed remotely,
            // so the list is left untouched.
            if (result.IsSuccess && result.ReturnValue.Count > 0)
            {
                var resourceMap = result.IsSuccess ?
                    result.ReturnValue.ToDictionary(x => x.Key, x => x) :
                    new Dictionary<string, DataDocAnchorModel>();

                List<ResourceItemViewModel> removeItems = new List<ResourceItemViewModel>();
                ErrorData errorData = default;

                // Walks backwards so RemoveAt(i) does not shift entries that are still to be
                // visited. Every listed item whose key did not come back in the anchor result is dropped
                // from the list and from _legacyDataDictionary; only downloaded ones are kept
                // aside for the local-copy prompt.
                for (int i = AllItems.Count - 1; i >= 0; i--)
                {
                    ResourceItemViewModel item = AllItems[i];
                    if (!resourceMap.ContainsKey(item.ResourceKey))
                    {
                        if (item.IsDownloaded)
                        {
                            removeItems.Add(item);
                        }
                        AllItems.RemoveAt(i);
                        _legacyDataDictionary.Remove(item);
                    }
                }

                if (removeItems.Count > 0)
                {
                    // The override cursor (for example a busy cursor) is cleared while the dialog
                    // is shown and put back afterwards, so the prompt gets a normal pointer.
                    Cursor cursor = Mouse.OverrideCursor;
                    Mouse.OverrideCursor = null;
                    string message = string.Format(Application.Current.TryFindResource("ResourcesRemoved").ToString(),
                        Environment.NewLine, String.Join(Environment.NewLine, removeItems.Select(x => x.Name)));
                    MessageBoxResult messageBoxResult = this._dialogCoordinator.Show(message,
                        Application.Current.TryFindResource("Error").ToString(),
                        MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    
                    Mouse.OverrideCursor = cursor;

                    // On No, the local copies of the removed resources are deleted. Items whose
                    // deletion succeeds leave removeItems, so only the failures remain to be
                    // reported.
                    if(messageBoxResult == MessageBoxResult.No)
                    {
                        // Iterates backwards because items are removed from removeItems inside the
                        // loop.
                        for (int i = removeItems.Count - 1; i >= 0; i--)
                        {
                            ResourceItemViewModel item = removeItems[i];
                            if (TryRemoveLocalData(item.ResourceKey, item.LocalPath, out errorData))
                            {
                                removeItems.RemoveAt(i);
                            }
                        }

                        if (removeItems.Any())
                        {
                            // errorData holds the error of the last failed deletion only. Earlier
                            // failures are named in the list but their error details are
                            // overwritten.
                            LibraryViewModel.ShowCentroError(string.Format("{0}{1}{2}", Application.Current.TryFindResource("ResourcesRemoveFailed"), Environment.NewLine, string.Join(Environment.NewLine, removeItems.Select(x => x.Name)))
                                , errorData);
                        }
                    }
                }
                // The list is refreshed once, after all removals, rather than once per removed
                // item.
                this.AllItems.Refresh();
            }
        }

        /// <summary>
        /// Updates the remote timestamps of the active part.
        /// </summary>
        /// <param name="cancellationTokenSource">A token that allows processing to be cancelled.</param>
        private async Task UpdateActivePartTimeStampsAsync(CancellationTokenSource cancellationTokenSource)
        {
            await this.UpdateRemoteTimeStampsAsync(this.ActivePartKey, cancellationTokenSource);
        }

        /// <summary>
        /// Sets the checked out data and saves the local ID information.
        /// </summary>
        /// <param name="resourceKey">The resource key.</param>
        /// <param name="fileName">The name of the file with the checked out data.</param>
        /// <param name="directoryName">The directory containing the file with the checked out data.</param>
        private async Task UpdateCheckedOutDataAsync(string resourceKey, string fileName, string directoryName)
        {
            this.SetCheckedOutData(resourceKey, fileName, directoryName);
            // The in-memory checked-out data is set before the local ID information is saved, so
            // the save writes the new values.
            await this.SaveLocalIdInfoAsync();
        }
        #endregion

    }
}
