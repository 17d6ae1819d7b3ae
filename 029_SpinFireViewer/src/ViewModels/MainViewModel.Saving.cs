/*
 * Saves the active document, using the _isSaving flag so that a second save never overlaps one
 * already running. ExecuteSaveAsync handles the read-only lock case first. It may ask whether to
 * overwrite, or it may switch the save to SaveAs. It then starts SaveAsync on a background task,
 * and a continuation on that task reports faults and clears the flag. SaveAsync picks an export
 * routine by save type. On success it resets the change counter, updates file paths and lock
 * state, reports the result to the master process over the pipe channel, and refreshes drawing
 * views. AttemptSave and SaveEmailCopyAsync export to a given path or to the email output folder,
 * and the remaining methods push other operations onto Task.Run or the pipe channel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Printing;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Web.WebView2.Core;
using SpinFire.Common;
using SpinFire.Common.Casting;
using SpinFire.Common.Diagnostics;
using SpinFire.Common.Diagnostics.Formatters;
using SpinFire.Common.Diagnostics.Loggers;
using SpinFire.Common.Enums;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Licensing;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Properties;
using SpinFire.Common.Services;
using SpinFire.Common.Supports;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Collections;
using SpinFire.Controls.Helpers;
using SpinFire.Controls.Models;
using SpinFire.Controls.Utilities;
using SpinFire.Core.Collections;
using SpinFire.Core.Diagnostics;
using SpinFire.Core.Logging.Interfaces;
using SpinFire.Drawing;
using SpinFire.Graphics;
using SpinFire.Graphics.CrossPlatform;
using SpinFire.Graphics.Enums;
using SpinFire.Graphics.Extensions;
using SpinFire.Graphics.Input;
using SpinFire.Graphics.Layouts;
using SpinFire.Graphics.Managers;
using SpinFire.Graphics.Messages;
using SpinFire.Graphics.Models;
using SpinFire.Graphics.Models.Chain;
using SpinFire.Graphics.Models.Interfaces;
using SpinFire.Graphics.Models.Markups;
using SpinFire.Graphics.Models.Measurements;
using SpinFire.Graphics.Models.VideoRecording;
using SpinFire.Graphics.UndoRedo;
using SpinFire.Graphics.Units;
using SpinFire.Graphics.Utilities;
using SpinFire.IO;
using SpinFire.IO.Data;
using SpinFire.IO.Diagnostics;
using SpinFire.IO.Diagnostics.Constants;
using SpinFire.IO.Diagnostics.Exceptions;
using SpinFire.IO.Extensions;
using SpinFire.IO.Misc;
using SpinFire.IO.Options;
using SpinFire.IO.Options.Serialization;
using SpinFire.IO.Serialization.CAD.Models;
using SpinFire.IO.Supports;
using SpinFire.LinearAlgebra;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Models;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Options;
using SpinFire.Viewer.Enums;
using SpinFire.Viewer.Messages;
using SpinFire.Viewer.Models;
using SpinFire.Viewer.Services;
using SpinFire.Viewer.Settings;
using SpinFire.Workspace;
using UnitsNet;
using ZetaLongPaths;
using LengthUnit = SpinFire.Graphics.Enums.LengthUnit;

namespace SpinFire.Viewer.ViewModels;

public partial class MainViewModel : Conductor<IScreen>.Collection.OneActive,
    IMasterToSlaveCommunication,
    IMainViewModel,
    IDisposable,
    IHandle<ProcessingStartedMessage>,
    IHandle<ProcessingFinishedMessage>,
    IHandle<ProcessingValueMessage>,
    IHandle<ProcessingMessageMessage>,
    IHandle<ActivatedDocumentMessage>,
    IHandle<SelectedDocumentVersionMessage>,
    IHandle<UpdateLanguageMessage>,
    IHandle<CancelButtonEnabledMessage>,
    IHandle<SaveFileMessage>,
    IHandle<SectionAdd2DDocumentMessage>,
    IHandle<AddGraphicsModelsAsNewDocumentsMessage>,
    IHandle<UpdateShatteredMessage>,
    IHandle<NotifyOfUndoRedoChangedMessage>,
    IHandle<RefreshSettingsMessage>,
    IHandle<ScriptRemovedMessage>,
    IHandle<ScriptAddedMessage>
{
    private async Task ExecuteSaveAsync(SaveFileMessage.SaveType saveType, string filePath, bool extended, bool getTopLeft, bool useProcessingAnimation)
    {
        // A call made while a save is in progress returns at once without saving or queueing
        // anything.
        if (_isSaving)
            return;

        _isSaving = true;
        // filePathNow is used only for the lock check below; filePath stays null unless the user
        // answers Yes, and SaveAsync then falls back to _filePath anyway.
        var filePathNow = filePath ?? _filePath;
        // The lock prompt applies only to a plain Save while read-only mode is on; SaveAs, Export
        // and the other types skip it.
        if (ApplicationSettings.Default.LockACT3DFilesEnabled && IsReadOnlyModeEnabled && saveType == SaveFileMessage.SaveType.Save)
        {
            if (FileC.Exists(filePathNow))
            {
                // Yes keeps the overwrite, No turns the save into SaveAs, and any other result
                // (Cancel or closing the dialog) abandons the save.
                var result = m_WindowManagerService.Show(Application.Current.MainWindow, 
                    Application.Current.TryFindResource("ReadOnlyModeOverwriteMessage").ToString(), 
                    Application.Current.TryFindResource("ReadOnlyModeHeader").ToString(),
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation, null);
                if (result == MessageBoxResult.Yes)
                {
                    filePath = filePathNow;
                }
                else if (result == MessageBoxResult.No)
                    saveType = SaveFileMessage.SaveType.SaveAs;
                else
                {
                    // The flag must be cleared here because the continuation that normally clears
                    // it is never created on this path.
                    _isSaving = false;
                    return;
                }
            }
            else
            {
                // When the target file does not exist, the user is only told the document is
                // read-only, using the name from _documentPath, and the save is forced to SaveAs.
                var messageText = string.Format(Application.Current.TryFindResource("ReadOnlyModeMessage").ToString(), FileC.GetFileNameFromFilePath(_documentPath));
                m_WindowManagerService.Show(Application.Current.MainWindow, messageText,
                    Application.Current.TryFindResource("ReadOnlyModeHeader").ToString(),
                    MessageBoxButton.OK, MessageBoxImage.Exclamation, Application.Current.TryFindResource("ReadOnlyModeDescription").ToString());
                saveType = SaveFileMessage.SaveType.SaveAs;
            }
        }

        // The continuation runs whether the save succeeded or faulted; it passes only the first
        // inner exception to the handler and always clears _isSaving.
        _saveFileTask = Task.Run(() => SaveAsync(saveType, filePath, extended, getTopLeft)).ContinueWith(delegate (Task t)
        {
            if (t.Exception != null)
                ExceptionHandler.Handle<IGeneralException>(t.Exception.InnerExceptions[0], this);
            _isSaving = false;
        });

        // Without the processing animation the method returns before the save finishes, and
        // _saveFileTask is the only handle on its completion.
        if (useProcessingAnimation)
            await _saveFileTask;
    }

    private async Task SaveAsync(SaveFileMessage.SaveType saveType, string filePath, bool extended, bool getTopLeft)
    {
        // _filePath is overwritten before the export runs, so it changes even if the export then
        // fails.
        var target = new ExportTarget { FilePath = filePath ?? _filePath };
        _filePath = target.FilePath;
        byte[] data = null;
        switch (saveType)
        {
            case SaveFileMessage.SaveType.Save:
            {
                // A document that was never saved passes true as the third argument, as SaveAs
                // does, while an already saved document passes false.
                var hasBeenSaved = await HasBeenSaved();
                Export(ref target, out data, !hasBeenSaved, true);
                break;
            }

            case SaveFileMessage.SaveType.SaveAs:
                Export(ref target, out data, true, true);
                break;

            case SaveFileMessage.SaveType.Export:
                ExportCopy(ref target, out data, true, true, false, false);
                break;

            case SaveFileMessage.SaveType.SaveAndClose:
            {
                var hasBeenSaved = await HasBeenSaved();
                // SaveAndClose follows Save but passes false as the last argument.
                Export(ref target, out data, !hasBeenSaved, false);
                break;
            }

            case SaveFileMessage.SaveType.Extended:
                ExportExtended(ref target, out data);
                break;
        }

        // None of the follow-up work runs after a failed export, except the SaveAndClose shutdown
        // at the end.
        if (target.Succeeded)
        {
            // The change counter is reset only when getTopLeft is set and the type is Save, SaveAs
            // or Extended; Export and SaveAndClose leave it unchanged.
            if (getTopLeft && (saveType == SaveFileMessage.SaveType.Save || saveType == SaveFileMessage.SaveType.SaveAs || saveType == SaveFileMessage.SaveType.Extended))
                await _eventAggregator.PublishOnUIThreadAsync(new ResetChangeCounterMessage());

            if (ActiveItem is CADFileViewModel cadFileViewModel)
                cadFileViewModel.UpdateFilePath(_filePath);

            if (ApplicationSettings.Default.LockACT3DFilesEnabled)
            {
                // Read-only mode is switched on when the auto-lock service holds no value after
                // the save.
                this.IsReadOnlyModeEnabled = _autoLockService.Value == null;
            }

            if (_slaveToMasterCommunication is not null)
            {
                // isRecent is true only for a non-temporary path saved as Save, SaveAs or
                // SaveAndClose, and only then does _documentPath follow the new path.
                var isRecent = !_useTemporaryFilePath && saveType != SaveFileMessage.SaveType.Export && saveType != SaveFileMessage.SaveType.Extended;
                if (isRecent)
                    _documentPath = target.FilePath;
                // The master process receives the path, the result, the exported bytes and the
                // flags through the pipe channel.
                await PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, c =>
                    c.SaveFile(target.FilePath, target.Succeeded, data, isRecent, getTopLeft, extended));

                if (saveType == SaveFileMessage.SaveType.SaveAndClose)
                {
                    // The channel is disposed and nulled so that nothing else is sent to the
                    // master before the application shuts down.
                    ServiceClientWrapperBase<ISlaveToMasterCommunication>.DisposePipeChannel(_slaveToMasterCommunication);
                    _slaveToMasterCommunication = null;
                }
            }

            var graphicsModel = this.ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel;
            if (graphicsModel != null && graphicsModel.Type == DocumentType.OpenDrawing)
            {
                // Views are refreshed only when at least one markup group carries an
                // XmlDocumentGroup.
                if (graphicsModel.MarkupsModel.GroupModels.Any(arg => arg.XmlDocumentGroup != null))
                {
                    // Saving a drawing after a measurement update can overwrite the measurement
                    // with an outdated value, so refresh the current view after a save.
                    graphicsModel.SelectedGraphicsView.Update();
                }
            }
        }

        if (saveType == SaveFileMessage.SaveType.SaveAndClose)
        {
            // This runs even when the export failed, so a failed SaveAndClose still shuts the
            // application down.
            await Execute.OnUIThreadAsync(() => Application.Current.Shutdown());
        }
    }

    /// <summary>
    /// The dialog is shown on the UI thread because callers may run on a background thread; a
    /// cancelled or empty choice returns null, and anything else returns a full path.
    /// </summary>
    private static async Task<string> SaveFile(string initialFilename = null)
    {
        // Display the save dialog
        string filePath = null;
        var initialValues = IOUtilities.GetInitialValues(initialFilename);
        await Execute.OnUIThreadAsync(() => filePath = IOUtilities.DisplaySaveFileDialog(initialValues));
        return !string.IsNullOrEmpty(filePath) ? ZlpPathHelper.GetFullPath(filePath) : null;
    }

    private async Task<bool> AttemptSave(string filePath, bool overwrite = true)
    {
        // A blank path, or another save holding the flag, returns false without exporting.
        if (string.IsNullOrWhiteSpace(filePath))
            return false;

        if (_isSaving)
            return false;

        // A missing directory is created before any prompt, so it remains even if the user later
        // cancels.
        var directoryName = ZlpPathHelper.GetDirectoryPathNameFromFilePath(filePath);
        if (!ZlpIOHelper.DirectoryExists(directoryName))
            ZlpIOHelper.CreateDirectory(directoryName);

        // When overwriting is not allowed and the file already exists, the user picks another
        // path, and cancelling returns false.
        if (!overwrite && ZlpIOHelper.FileExists(filePath))
        {
            filePath = await SaveFile(filePath);
            if (string.IsNullOrEmpty(filePath))
                return false;
        }

        _isSaving = true;
        var target = new ExportTarget { FilePath = filePath };

        bool success;
        // The finally block clears the flag even if Export throws; the exception then propagates
        // and the ProcessingFinishedMessage below is not published.
        try
        {
            success = Export(ref target, out var data, false, true);
        }
        finally
        {
            _isSaving = false;
        }
        // The processing-finished notice goes out after both success and failure, so the progress
        // display always ends.
        _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage(null, default, false, false));
        return success;
    }

    private async Task<string> SaveEmailCopyAsync()
    {
        // The copy is written to the email output folder under the file name of _documentPath with
        // ".ACT3D" appended; _isSaving is neither checked nor set here.
        var directory = Tools.GetOutputDirectory("Email", true);
        ZlpIOHelper.CreateDirectory(directory);
        var newPath = ZlpPathHelper.Combine(directory, ZlpPathHelper.GetFileNameFromFilePath(_documentPath) + ".ACT3D");

        var target = new ExportTarget { FilePath = newPath };

        await Task.Run(() => Export(ref target, out _));

        _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage(null, default, false, false));
        // A failed export returns null instead of a path.
        return target.Succeeded ? target.FilePath : null;
    }

    private async Task UpdateConsoleVisibility(bool isVisible)
    {
        // The pipe call is skipped when the console already has the requested visibility.
        if (ActiveDocumentViewModel.IsConsoleVisible == isVisible)
            return;

        var panelType = UpdatePanelVisibilityMessage.PanelType.Console;
        await PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, c =>
            c.UpdatePanelVisibility(panelType, isVisible));
    }

    /// <summary>
    /// Like the two wrappers after it, this runs a synchronous operation on the thread pool, and
    /// any exception surfaces when the task is awaited.
    /// </summary>
    private async Task UpdateDocumentsAsync()
    {
        await Task.Run(UpdateDocuments);
    }

    private async Task OpenFileAsync(string filePath)
    {
        await Task.Run(() => OpenFile(filePath));
    }

    private async Task CloseDocumentsAsync(bool force)
    {
        await Task.Run(() => CloseDocuments(force));
    }

    private async Task ResetChangeCounterAsync()
    {
        // The reset message is published on the UI thread so that its handlers run there.
        await _eventAggregator.PublishOnUIThreadAsync(new ResetChangeCounterMessage());
    }
}
