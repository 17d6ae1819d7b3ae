/*
 * Async command handlers on the main view model for the Centro connection, emailing the active
 * document, importing and exporting settings, and deciding whether the application may close.
 * Results reach the user through event aggregator messages, message boxes and bound properties,
 * and all user-facing text is looked up as application resources. Settings import and export run
 * on long-running tasks between processing-started and processing-finished messages. Closing asks
 * about running conversions, closes all documents and saves the window bounds before it lets
 * shutdown go ahead.
 */
namespace SpinFire.ViewModels;

using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Common.Managers;
using Common.Messages;
using Common.Messages.Centro;
using Common.Properties;
using Common.Utilities;
using Controls.FileFolderPicker;
using Controls.Utilities;
using Core.Diagnostics;
using IO.Centro.Net.Http;
using IO.Centro.Results;
using IO.Utilities;
using Library.Messages;
using Library.Models;
using Workspace.Messages;
using Workspace.ViewModels;
using ZetaLongPaths;

public partial class MainViewModel
{
    /// <summary>
    /// Succeeds only when location and path are non-blank, an item with that name is found, and its
    /// check-in is not blocked; any other case returns false with a localized error.
    /// </summary>
    private async Task<OperationResult<bool>> CheckValidForCentroSave(string toStoreLocation, string toStorePath, string toStoreName)
    {
        if (String.IsNullOrWhiteSpace(toStoreLocation) || String.IsNullOrWhiteSpace(toStorePath))
            return new OperationResult<bool>(false, new ErrorData(Application.Current.TryFindResource("FailedFindCentroPart").ToString()));

        var item = await LibraryViewModel.ResourceListViewModel.GetResourceItemByName(toStoreLocation, toStorePath, toStoreName);

        var errorData = new ErrorData();
        if (item is null)
            errorData = new ErrorData(Application.Current.TryFindResource("FailedFindCentroPart").ToString());
        else if (item.IsCheckInBlocked)
            errorData = new ErrorData(Application.Current.TryFindResource("CannotSaveToCloudCheckInBlocked").ToString());
        // The value is computed from the same two conditions that chose the error, so a true
        // result always carries the empty ErrorData.
        return new OperationResult<bool>(item is not null && !item.IsCheckInBlocked, errorData);
    }

    /// <summary>
    /// Because this is async void, callers cannot await it and its exceptions do not reach them;
    /// IsCheckingConnection stays true for the whole check.
    /// </summary>
    public async void CheckConnection()
    {
        IsCheckingConnection = true;
        using var centroManager = new global::SpinFire.Centro.Managers.CentroManager();
        var cancellationTokenSource = new CancellationTokenSource();
        isConnected = centroManager.Authenticate(out var error, out var connectionResult, cancellationTokenSource);
        // The connection state is published as soon as authentication finishes, before the tenant
        // and user lookups, and it is published again at the end.
        _eventAggregator.PublishOnUIThread(new IsConnectedSetMessage(isConnected == true));

        if (isConnected.Value)
        {
            var tenantResult = await centroManager.GetTenantInfo(cancellationTokenSource);
            // IsVisualize changes only on a successful tenant lookup; otherwise it keeps its
            // earlier value.
            if (tenantResult?.IsSuccess == true)
                IsVisualize = tenantResult.ReturnValue.LicenseLevelModel.Visualize;
            OnIsVisualizePublishMessage(IsConnected);
            var userProps = await centroManager.GetCurrentUserProperties(cancellationTokenSource);
            if (userProps.IsSuccess && userProps.ReturnValue.IsAuthenticated)
            {
                // The display name is preferred, and the username is used when the display name is
                // null.
                LoggedUserName = userProps.ReturnValue.DisplayName ?? userProps.ReturnValue.Username;
                ServerErrorMessage = null;
                TelemetryManager.TrackEvent(TelemetryManager.CentroLogin, string.Empty);
            }
            else
            {
                // The account did not authenticate or its properties could not be read, so the
                // manager's username is shown together with the error text.
                LoggedUserName = centroManager.Username;
                ServerErrorMessage = userProps.ErrorData.ToString();
            }
        }
        else
        {
            LoggedUserName = null;
            // Connection results not listed here leave ServerErrorMessage unchanged.
            switch (connectionResult)
            {
                case CentroHttpClient.ConnectionResult.Error:
                    ServerErrorMessage = Application.Current.TryFindResource("CentroConnectionError").ToString();
                    break;
                case CentroHttpClient.ConnectionResult.CouldNotAuthenticate:
                    ServerErrorMessage = Application.Current.TryFindResource("CentroConnectionCouldNotAuthenticate").ToString();
                    break;
                case CentroHttpClient.ConnectionResult.Canceled:
                    ServerErrorMessage = Application.Current.TryFindResource("CentroConnectionCanceled").ToString();
                    break;
            }
        }

        IsCheckingConnection = false;
        OnIsConnectedPublishMessage(IsConnected);
        NotifyOfPropertyChange(() => IsConnected);
        _eventAggregator.PublishOnUIThread(new IsConnectedSetMessage(isConnected == true));
    }

    /// <summary>
    /// Checks that the mail client's elevation matches this process, saves the active viewer's
    /// document to a file, sends it as an attachment, and then deletes the file's folder.
    /// </summary>
    private async void EmailFile()
    {
        if (!MailUtilities.IsEMailClientElevationCompatibleWithSpinFire())
        {
            _messageBoxManager.Show(Application.Current.MainWindow, Application.Current.TryFindResource("EmailClientElevationMismatch").ToString(),
                Application.Current.TryFindResource("EmailDocument").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        // This cast requires the active workspace item to be a ViewerViewModel; a null file ends
        // the method before the try, so there is nothing to clean up.
        var fileToSend = await ((ViewerViewModel) WorkspaceViewModel.ActiveItem).SaveFileForEmail();
        if (fileToSend is null)
            return;

        try
        {
            var operationResult = MailUtilities.SendMailWithAttachedFile(fileToSend, MailUtilities.GetDefaultMailText());
            // Codes 0 and 1 count as success. For any other code, a missing default client gets
            // its own warning, and every other failure is thrown so the catch block shows the
            // generic message with details.
            if (operationResult != 0 && operationResult != 1)
            {
                if (MailUtilities.GetDefaultMailClientProcessName() == null)
                {
                    _messageBoxManager.Show(Application.Current.MainWindow, Application.Current.TryFindResource("NoDefaultEmailClient").ToString(),
                        Application.Current.TryFindResource("EmailDocument").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                    // Returning here still runs the finally block, so the saved file's folder is
                    // deleted.
                    return;
                }

                throw new InvalidOperationException(MailUtilities.GetErrorMessage(operationResult));
            }
        }
        catch (Exception e)
        {
            _messageBoxManager.Show(Application.Current.MainWindow, Application.Current.TryFindResource("MailSendException").ToString(),
                Application.Current.TryFindResource("EmailDocument").ToString(), MessageBoxButton.OK, MessageBoxImage.Warning, e.ToString());
        }
        finally
        {
            // Removes the whole folder that holds the sent file, not only the file, on every path
            // that follows a successful save.
            DirectoryUtilities.Delete(ZlpPathHelper.GetDirectoryPathNameFromFilePath(fileToSend));
        }
    }

    public async void ExportSettings()
    {
        _eventAggregator.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource("ExportingSettings")}...", false));
        // The export runs on a long-running task so the UI thread stays free, and the finished
        // message is sent only after it completes.
        await Task.Factory.StartNew(ExportSettingsPrivate, TaskCreationOptions.LongRunning);
        await _eventAggregator.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
    }

    public async void ImportSettings()
    {
        // The picker opens at the file that was last imported.
        var fileInfo = IOUtilities.GetInitialValues(_importSettingsLoadedFile);
        var path = FileFolderPicker.OpenFile(fileInfo.FileName, fileInfo.Directory, FileFiltersUtilities.ConfigFilter,
            Application.Current.TryFindResource("SelectSharedSettings").ToString(), false);

        if (string.IsNullOrEmpty(path))
            return;

        // The chosen path is stored before the import task starts, so the next import opens there.
        _importSettingsLoadedFile = path;
        _eventAggregator.PublishOnUIThread(new ProcessingStartedMessage($"{Application.Current.TryFindResource("ImportingSettings")}...", true));
        await Task.Factory.StartNew(ImportSettingsPrivate, TaskCreationOptions.LongRunning);
        await _eventAggregator.PublishOnUIThreadAsync(new ProcessingFinishedMessage());
    }

    /// <summary>
    /// Returns true when the close may proceed and sets Cancel on refusal. With ForceClose already
    /// set it returns false without touching Cancel, so a repeated close request is not blocked.
    /// </summary>
    protected async Task<bool> CanCloseAsync(CancelEventArgs cancelEventArgs)
    {
        if (ForceClose) 
            return false;

        if (ConversionModel.IsAnyConversion)
        {
            // Any answer but Yes cancels the close and leaves the conversions running.
            if (_messageBoxManager.Show(Application.Current.MainWindow, Application.Current.TryFindResource("AbortConversionMessageBoxText").ToString(), 
                    Application.Current.TryFindResource("AbortConversion").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                cancelEventArgs.Cancel = true;
                return false;
            }

            _eventAggregator.PublishOnUIThread(new StopConversionProcessesMessage());
        }

        var closeResult = new CloseAllDocumentsMessage();
        // Handling the message fills in AllClosed and WaitSaving, which decide the result below.
        await WorkspaceViewModel.Handle(closeResult);
        if (Application.Current.MainWindow is not null)
        {
            // RestoreBounds gives the normal-state size and position even when the window is
            // maximized or minimized.
            var restoreRect = Application.Current.MainWindow.RestoreBounds;
            Settings.Default.Left = restoreRect.Left;
            Settings.Default.Top = restoreRect.Top;
            Settings.Default.Width = restoreRect.Width;
            Settings.Default.Height = restoreRect.Height;
        }

        // Settings are saved even when the close is then refused.
        Settings.Default.Save();

        // Closing is allowed only when every document closed and none is still waiting to be
        // saved.
        var canClose = closeResult.AllClosed && !closeResult.WaitSaving;
        if (canClose)
        {
            IdleDetectionUtilities.EndTrackingUserActivity();
            Application.Current.MainWindow?.Hide();
            WorkspaceViewModel?.Dispose();

            // Set so that the next close request skips these checks.
            ForceClose = true;
            return true;
        }

        cancelEventArgs.Cancel = true;
        return false;
    }
}
