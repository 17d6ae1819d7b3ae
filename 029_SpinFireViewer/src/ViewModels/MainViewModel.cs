/*
 * Implements the main window's outward operations and its message handlers: exporting, printing,
 * saving with version-history upload, importing files, closing, undo/redo access, and refreshing
 * language, theme and settings. Most public entry points first call UserManager.Login and check a
 * license capability, and then act on ActiveDocumentViewModel or the active CADFileViewModel. When
 * a CAD document is saved, its visible-set changes, active layer, a version-history entry and its
 * applied transactions are uploaded, and the returned key is stored on both this model and the CAD
 * view model. The IsImporting, IsSaving and IsExporting flags are shared state that CloseAsync
 * waits on, and AppProperties.DisplayingSaveDialog keeps close prompts from stacking.
 * ProcessingInProgressCount is a numeric string that the ProcessingStarted and ProcessingFinished
 * handlers raise and lower.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xaml;
using Caliburn.Micro;
using Microsoft.Web.WebView2.Core;
using Microsoft.Win32;
using SpinFire.Common.Constants;
using SpinFire.Common.Extensions;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Models;
using SpinFire.Common.Security;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Controls.Extensions;
using SpinFire.Core.FileIO.Paths;
using SpinFire.Core.Memory.Cleaner;
using SpinFire.Graphics;
using SpinFire.Graphics.Messages;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Centro.Models.Grid;
using SpinFire.IO.Centro.Models.PartsList;
using SpinFire.IO.ExchangeManager;
using SpinFire.IO.ExchangeManager.OutputWriters;
using SpinFire.IO.ExchangeManager.SummaryVisuals;
using SpinFire.IO.Serialization.Script;
using SpinFire.IO.Serialization.Tools;
using SpinFire.License;
using SpinFire.License.System;
using SpinFire.Scripting;
using SpinFire.Scripting.Interfaces;
using SpinFire.Scripting.Messages;
using SpinFire.Scripting.Models;
using SpinFire.Scripting.Tokens;
using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Enums;
using SpinFire.UI.Graphics.Events;
using SpinFire.UI.Graphics.Extensions;
using SpinFire.UI.Graphics.Graphics2D;
using SpinFire.UI.Graphics.Graphics3D;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Graphics.Models.Layers;
using SpinFire.UI.Graphics.Utilities;
using SpinFire.UI.Graphics.Views;
using SpinFire.UI.Options;
using SpinFire.UI.Options.EventArgs;

namespace SpinFire.Viewer.ViewModels;

public partial class MainViewModel : Conductor<IScreen>.Collection.OneActive, IMasterToSlaveCommunication, IMainViewModel,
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
    #region Methods

    /// <summary>
    /// Passes through whatever UpdateVersionHistoryAsync produces and adds nothing of its own.
    /// </summary>
    public async Task<List<DataDocVersionSummaryModel>> GetVersionHistoryAsync()
    {
        return await UpdateVersionHistoryAsync();
    }

    public void UpdateResourcePath(string filePath, string resourceVersionKey, string resourceVersionNumber)
    {
        // Only the document whose key matches ResourceVersionKey is updated. A null argument makes
        // the ?. chain yield null, which is not true, so the call returns without doing anything.
        if (resourceVersionKey?.Equals(ResourceVersionKey) != true)
        {
            return;
        }

        // Both email paths are pointed at the same file, so SaveFileForEmail later returns this
        // path as the download link.
        _email_AttachmentFilePath = _email_DownloadLinkFilePath = filePath;
        
        // Only a CAD document is told about the new path. Other active items keep the path they
        // had.
        if (ActiveItem is CADFileViewModel cadFileViewModel)
        {
            cadFileViewModel.UpdateFilePath(_email_DownloadLinkFilePath);
        }
    }

    public async Task ExportFile(string exchangeExportModelName, string saveFilePath)
    {
        // Every export is gated twice: the logged-in user needs the SaveFile capability, and
        // IsExportSaveEnabled must also allow it.
        var user = await UserManager.Login();
        if (!user.IsCapable(LicenseCapabilities.SaveFile) || !IsExportSaveEnabled())
        {
            return;
        }

        // A target equal to the localized SaveAttachment text, either raw or formatted with the
        // current file name, is a marker rather than a real path. It is routed to ExportAttachment
        // instead of a file writer.
        if (saveFilePath.Equals(AppProperties.Localization[Localization.SaveAttachment]) ||
            saveFilePath.Equals(
                string.Format(AppProperties.Localization[Localization.SaveAttachment], AppProperties.CurrentFileName)))
        {
            await ExportAttachment(exchangeExportModelName);
            return;
        }

        // The writer is found by its display name, and the name of its first wrapper's formatter
        // labels the start and finish messages. First throws if the descriptor has no wrappers.
        var outputModelDescriptor = AvailableOutputWritersCatalog.DescriptorByName(exchangeExportModelName);
        var outputFormat = outputModelDescriptor.Wrappers.First().OutputFormatter.Name;

        // With no active document nothing is exported, and neither the start nor the finish
        // message is published.
        if (ActiveDocumentViewModel != null)
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ExchangeExportStarted(outputFormat));
            var isSavedSuccessfully = false;
            // A null model name skips the write, but the finished message is still published,
            // reporting false.
            if (exchangeExportModelName != null)
            {
                isSavedSuccessfully = await ExchangeExportManager.SaveFile(ActiveDocumentViewModel.Document,
                    exchangeExportModelName, saveFilePath,
                    VisualizationUtilities.Visualization2DOptions, VisualizationUtilities.Visualization3DOptions);
            }

            await _eventAggregator.PublishOnUIThreadAsync(
                new ExchangeExportFinished(outputFormat, isSavedSuccessfully));
        }
    }

    public async Task ExportImage()
    {
        // The null check comes before the login here, so no login happens when there is no
        // document.
        if (ActiveDocumentViewModel == null)
        {
            return;
        }

        var user = await UserManager.Login();
        if (!user.IsCapable(LicenseCapabilities.SaveFile) || !IsExportSaveEnabled())
        {
            return;
        }

        _ = await ExportUtilities.ExportImage(ActiveDocumentViewModel.ActiveView, _eventAggregator);
    }

    public async Task ExportHardcopy()
    {
        if (ActiveDocumentViewModel == null)
        {
            return;
        }

        // Renders the active view to a 96 DPI Pbgra32 bitmap. The size comes from the hardcopy
        // resolution and the view's actual width and height, fitted to a target computed from the
        // page's pixel size, the export DPI and the page buffer.
        _ = await ExportUtilities.ExportImage(ActiveDocumentViewModel.ActiveView, _eventAggregator,
            new RenderTargetBitmapExArgs(
                ExportUtilities.GetResolutionSize(AppProperties.Hardcopy.Resolution,
                    ActiveDocumentViewModel.ActiveView.ActualWidth, ActiveDocumentViewModel.ActiveView.ActualHeight), 0,
                96, 96, System.Windows.Media.PixelFormats.Pbgra32, ExportUtilities.TargetSize(AppProperties.Hardcopy.PageSize.PixelWidth,
                    AppProperties.Hardcopy.PageSize.PixelHeight, ExportUtilities.ExportImageDpi,
                    AppProperties.Hardcopy.PageBuffer)));
    }

    public async Task ExportPartsList()
    {
        if (ActiveDocumentViewModel == null)
        {
            return;
        }

        var user = await UserManager.Login();
        if (!user.IsCapable(LicenseCapabilities.SaveFile) || !IsExportSaveEnabled())
        {
            return;
        }

        // Writes the active document's parts list as HTML and labels it with the document's grade
        // family name.
        _ = await ExportUtilities.ExportPartsListHTML(ActiveDocumentViewModel.PartsList,
            ActiveDocumentViewModel.Document.GetGradeFamilyName(), _eventAggregator);
    }

    public async Task Export3DPDF(string saveFilePath)
    {
        var user = await UserManager.Login();
        // The four 3D exports share this gate, which uses IsExport3DSaveEnabled instead of the 2D
        // check. They differ only in which ExportUtilities writer receives the WebView2 control
        // and the transparency setting.
        if (!user.IsCapable(LicenseCapabilities.SaveFile) || !IsExport3DSaveEnabled())
        {
            return;
        }

        _ = await ExportUtilities.Export3DPDF(ActiveDocumentViewModel.WebView2Control, _eventAggregator, saveFilePath,
            ActiveDocumentViewModel.IsTransparencyDisabled);
    }

    public async Task ExportAutoCAD(string saveFilePath)
    {
        // Same gate as Export3DPDF. The AutoCAD writer is fed from the document's WebView2
        // control.
        var user = await UserManager.Login();
        if (!user.IsCapable(LicenseCapabilities.SaveFile) || !IsExport3DSaveEnabled())
        {
            return;
        }

        _ = await ExportUtilities.Export3DAutoCAD(ActiveDocumentViewModel.WebView2Control, _eventAggregator,
            saveFilePath,
            ActiveDocumentViewModel.IsTransparencyDisabled);
    }

    public async Task ExportHSF(string saveFilePath)
    {
        // Same gate as the other 3D exports, routed to the HSF writer.
        var user = await UserManager.Login();
        if (!user.IsCapable(LicenseCapabilities.SaveFile) || !IsExport3DSaveEnabled())
        {
            return;
        }

        _ = await ExportUtilities.Export3DHoops(ActiveDocumentViewModel.WebView2Control, _eventAggregator, saveFilePath,
            ActiveDocumentViewModel.IsTransparencyDisabled);
    }

    public async Task ExportPRC(string saveFilePath)
    {
        // Same gate as the other 3D exports, routed to the PRC writer.
        var user = await UserManager.Login();
        if (!user.IsCapable(LicenseCapabilities.SaveFile) || !IsExport3DSaveEnabled())
        {
            return;
        }

        _ = await ExportUtilities.Export3DPRC(ActiveDocumentViewModel.WebView2Control, _eventAggregator, saveFilePath,
            ActiveDocumentViewModel.IsTransparencyDisabled);
    }

    public async Task Print(PrintMessage.PrintType printType)
    {
        if (ActiveDocumentViewModel == null)
        {
            return;
        }

        await _eventAggregator.PublishOnUIThreadAsync(new PrintStartedMessage());
        // The View print type prints the active view. Every other print type prints the WebView2
        // content using the print settings it reports.
        if (printType == PrintMessage.PrintType.View)
        {
            _ = await ActiveDocumentViewModel.ActiveView.Print(_eventAggregator);
        }
        else
        {
            _ = await ActiveDocumentViewModel.WebView2Control.Print(
                ActiveDocumentViewModel.WebView2Control.GetPrintSettings(_eventAggregator));
        }

        // The finished message is published without awaiting it, so Print can complete before its
        // subscribers have run.
        _ = _eventAggregator.PublishOnUIThreadAsync(new PrintFinishedMessage());
    }

    public async Task SetSavedStatus()
    {
        // When no version key exists yet, AppProperties.DefaultId is used instead, so an unsaved
        // document still gets a save-status notification.
        var key = ResourceVersionKey ?? AppProperties.DefaultId;
        await ScriptParser.NotifySaveStatusChanged(key);
    }

    public async Task UpdateVersionHistory(string centroResourceVersionNumber)
    {
        // The whole upload runs on the thread pool. Only a CAD document does anything here.
        await Task.Run(async () =>
        {
            if (ActiveDocumentViewModel is CADFileViewModel cadFileViewModel)
            {
                var versionHistory = await UpdateVersionHistoryAsync();
                // The visible-set changes are sent from inside the callback given to
                // ExecuteSafeAsync on the history that was just fetched.
                await versionHistory.ExecuteSafeAsync(async versionTask =>
                {
                    if (cadFileViewModel.HistoryManager.AddedToVisibleSet?.Count > 0)
                    {
                        // The set is copied with ToList before the loop, so the loop reads a
                        // snapshot while each upload is awaited.
                        foreach (var result in cadFileViewModel.HistoryManager.AddedToVisibleSet.ToList())
                        {
                            // long.Parse throws a FormatException when the CAD document's key is
                            // not numeric.
                            _ = await UserManager.AddToVisibleSetAsync(
                                long.Parse(cadFileViewModel.ResourceVersionKey), result);
                        }
                    }

                    if (cadFileViewModel.HistoryManager.RemovedFromVisibleSet?.Count > 0)
                    {
                        foreach (var result in cadFileViewModel.HistoryManager.RemovedFromVisibleSet.ToList())
                        {
                            _ = await UserManager.RemoveFromVisibleSetAsync(
                                long.Parse(cadFileViewModel.ResourceVersionKey), result);
                        }
                    }
                });

                // An empty or whitespace active layer name is not saved.
                if (string.IsNullOrWhiteSpace(cadFileViewModel.LayerManager.ActiveLayerName) == false)
                {
                    _ = await UserManager.SaveActiveLayerAsync(ResourceVersionKey,
                        cadFileViewModel.LayerManager.ActiveLayerName);
                }

                // The existing key and the given version number go into a new history entry. The
                // key that comes back replaces both this model's key and the CAD model's key, and
                // the uploads below are filed under it.
                ResourceVersionKey = cadFileViewModel.ResourceVersionKey = await UserManager.UpdateVersionHistory
                (
                    ResourceVersionKey, centroResourceVersionNumber,
                    MemoryCleaner.GetTotalMemoryGb().ToString(CultureInfo.InvariantCulture),
                    CoreUtilities.IsWebClient, cadFileViewModel.GetTransactionList()
                );
                if (cadFileViewModel.HistoryManager.AppliedTransactions is { Count: > 0 })
                {
                    // Each applied transaction is recorded under the new key, together with the
                    // version history fetched above.
                    await cadFileViewModel.HistoryManager.AppliedTransactions.ForEachAsync(async transaction =>
                        await UserManager.AddVersionHistoryTransaction(ResourceVersionKey, transaction, versionHistory));
                }

                // Script actions are uploaded only when the parser holds at least one.
                if (ScriptParser.ScriptActions?.Any() == true)
                {
                    await ScriptParser.ScriptActions.ForEachAsync(async action =>
                        await UserManager.AddScriptAction(ResourceVersionKey, action));
                }

                await ScriptParser.NotifySaveStatusChanged(ResourceVersionKey);
            }
        });
    }

    public async Task SaveFile(SaveFileMessage.SaveType saveType, string saveFilePath = null, bool closeTab = false,
        bool setSavedStatus = true, bool awaitTask = false)
    {
        var user = await UserManager.Login();
        // A null user ends the save here, before any capability check.
        if (user == null || !user.IsCapable(LicenseCapabilities.SaveFile) || !IsExportSaveEnabled())
        {
            return;
        }

        switch (saveType)
        {
            case SaveFileMessage.SaveType.Save:
            case SaveFileMessage.SaveType.SaveAs:
                // A Save or SaveAs without an explicit path falls back to the current file path.
                // That path is null right after a SaveAs message, which clears it.
                if (saveFilePath == null)
                {
                    saveFilePath = AppProperties.CurrentFilePath;
                }

                if (ActiveDocumentViewModel != null)
                {
                    try
                    {
                        // While IsSaving is set, CloseAsync waits and ProcessingStarted leaves the
                        // notification text alone.
                        IsSaving = true;
                        await _eventAggregator.PublishOnUIThreadAsync(
                            new SaveStartedMessage(saveType == SaveFileMessage.SaveType.SaveAs));
                        // Only a CAD document uploads data. Any other document just receives the
                        // start and finish messages.
                        if (ActiveDocumentViewModel is CADFileViewModel cadFileViewModel)
                        {
                            if (cadFileViewModel.HistoryManager.AddedToVisibleSet?.Count > 0)
                            {
                                // The set holds tasks. ToListAsync awaits each one to get its
                                // result, and the copy is then iterated.
                                foreach (var result in (await cadFileViewModel.HistoryManager.AddedToVisibleSet
                                             .ToListAsync(async task => await task)).ToList())
                                {
                                    _ = await UserManager.AddToVisibleSetAsync(
                                        long.Parse(cadFileViewModel.ResourceVersionKey), result);
                                }
                            }

                            if (cadFileViewModel.HistoryManager.RemovedFromVisibleSet?.Count > 0)
                            {
                                foreach (var result in (await cadFileViewModel.HistoryManager.RemovedFromVisibleSet
                                             .ToListAsync(async task => await task)).ToList())
                                {
                                    _ = await UserManager.RemoveFromVisibleSetAsync(
                                        long.Parse(cadFileViewModel.ResourceVersionKey), result);
                                }
                            }

                            if (string.IsNullOrWhiteSpace(cadFileViewModel.LayerManager.ActiveLayerName) == false)
                            {
                                _ = await UserManager.SaveActiveLayerAsync(ResourceVersionKey,
                                    cadFileViewModel.LayerManager.ActiveLayerName);
                            }

                            // SaveAs passes null instead of the current key, while Save passes the
                            // current key. Whichever key is returned becomes the new key for both
                            // this model and the CAD model.
                            ResourceVersionKey = cadFileViewModel.ResourceVersionKey = await UserManager.UpdateVersionHistory
                            (
                                saveType == SaveFileMessage.SaveType.SaveAs ? null : ResourceVersionKey,
                                null,
                                MemoryCleaner.GetTotalMemoryGb().ToString(CultureInfo.InvariantCulture),
                                CoreUtilities.IsWebClient, cadFileViewModel.GetTransactionList()
                            );

                            // Transactions are filed under the key just returned. Unlike
                            // UpdateVersionHistory, no version history is passed along.
                            if (cadFileViewModel.HistoryManager.AppliedTransactions is { Count: > 0 })
                            {
                                await cadFileViewModel.HistoryManager.AppliedTransactions.ForEachAsync(
                                    async transaction =>
                                        await UserManager.AddVersionHistoryTransaction(ResourceVersionKey, transaction));
                            }

                            /**
                             * Ensure the latest script actions are saved to database
                             */
                            if (saveType == SaveFileMessage.SaveType.SaveAs &&
                                ScriptParser.ScriptActions?.Any() == true)
                            {
                                await ScriptParser.ScriptActions.ForEachAsync(async action =>
                                    await UserManager.AddScriptAction(ResourceVersionKey, action));
                            }

                            await ScriptParser.NotifySaveStatusChanged(ResourceVersionKey);
                            // The applied list is emptied after the upload, so the next save
                            // starts from an empty list.
                            cadFileViewModel.HistoryManager.ResetAppliedTransactions();

                            // SetSavedStatus is started without awaiting it. It uses DefaultId if
                            // the key is still null.
                            if (setSavedStatus)
                            {
                                SetSavedStatus();
                            }
                        }

                        await _eventAggregator.PublishOnUIThreadAsync(new SaveFinishedMessage(true));
                        IsSaving = false;
                    }
                    catch (Exception exception)
                    {
                        // A failed save is logged, and a SaveFinishedMessage carrying the
                        // exception is published instead. The exception is not rethrown.
                        ErrorLog.Instance.HandleError(exception, true, this.ActiveDocumentIdentifier());
                        await _eventAggregator.PublishOnUIThreadAsync(new SaveFinishedMessage(false, exception));
                    }
                    finally
                    {
                        // The finally block clears IsSaving and closes the tab when closeTab is
                        // set. Both happen after a failure as well.
                        IsSaving = false;
                        if (closeTab)
                        {
                            await CloseTabAsync(false);
                        }
                    }
                }

                break;
            case SaveFileMessage.SaveType.Close:
                string projectPath;

                // The prompt joins two window resources with a blank line between them. If
                // MainWindow is null, both parts become null and the text is just the two line
                // breaks.
                var quitMessage = App.MainWindow?.FindResource("ConfirmQuitFile") + "\n\n" +
                                  App.MainWindow?.FindResource("CancelKeyWarning");

                // The dialog shows the file path, or the file name when there is no path yet.
                if (AppProperties.CurrentFilePath == null)
                {
                    projectPath = AppProperties.CurrentFileName;
                }
                else
                {
                    projectPath = AppProperties.CurrentFilePath;
                }

                // promptShown records whether this call set the dialog flag, so the finally block
                // only clears a flag that this call raised.
                var promptShown = false;
                try
                {
                    // This flag keeps a second close prompt from opening while one is already
                    // shown. The finally block below clears it again once this prompt and the
                    // close are done, and re-enables the windows, even if the dialog throws.
                    if (AppProperties.DisplayingSaveDialog == false)
                    {
                        AppProperties.DisplayingSaveDialog = promptShown = true;
                        // The windows are disabled while the prompt is open. This call is not
                        // awaited, so the dialog can appear before the UI-thread work finishes.
                        DisableOpenedWindowsByDialog(true);

                        // The dialog is told whether the main window was enabled when it opened,
                        // and the main window is brought to the front first.
                        var args = new DialogMessage(null, null, App.MainWindow!.IsEnabled);
                        Application.Current.MainWindow!.BringToFront();
                        var response = await _mainWindowManager.ShowDialog(
                            quitMessage.ToString(CultureInfo.InvariantCulture),
                            projectPath, _eventAggregator, args);
                        await DisableOpenedWindowsByDialog(false);
                        RestoreFocusedElementOnDialogClosed();

                        /**
                     * In case of SaveFile command, we don't need to handle cancel,
                     * since if esc is pressed, the dialog is automatically closed
                     * without calling any methods.
                     */
                        if (response != true)
                        {
                            // Returning from inside the try still runs the finally block, so the
                            // flag is cleared and the windows are re-enabled.
                            return;
                        }

                        // An unsaved document is closed and the content library is dropped. A
                        // saved one keeps its file, and the last-opened-files list is reloaded on
                        // the UI thread.
                        if (AppProperties.CurrentFilePath == null)
                        {
                            CloseActiveItems();
                        }
                        else
                        {
                            CloseActiveItems(true);
                            Caliburn.Micro.Execute.OnUIThread(() => AppProperties.Load<LastOpenedFilesManager>());
                        }
                    }
                }
                finally
                {
                    if (promptShown)
                    {
                        AppProperties.DisplayingSaveDialog = false;
                    }

                    // Windows are re-enabled on every path, even when this call found another
                    // prompt already open.
                    DisableOpenedWindowsByDialog(false);
                }

                return;
            default:
                // Any save type other than the three handled above is rejected.
                throw new ArgumentOutOfRangeException(nameof(saveType), saveType, null);
        }
    }

    /// <summary>
    /// Saves to a path by exporting and attaching the file. It returns the attach result, or false
    /// when the gate fails, there is no document, there is no path, or an exception occurs.
    /// </summary>
    public async Task<bool> SaveFile(string saveFilePath, bool replaceExistingFile = false)
    {
        var user = await UserManager.Login();
        if (user == null || !user.IsCapable(LicenseCapabilities.SaveFile) || !IsExportSaveEnabled())
        {
            return false;
        }

        if (ActiveDocumentViewModel != null)
        {
            try
            {
                IsSaving = true;
                if (ActiveDocumentViewModel is CADFileViewModel cadFileViewModel)
                {
                    // The document's active-layer state is reset before anything is uploaded.
                    cadFileViewModel.Document.ResetActiveLayerState();

                    if (cadFileViewModel.HistoryManager.AddedToVisibleSet?.Count > 0)
                    {
                        foreach (var result in (await cadFileViewModel.HistoryManager.AddedToVisibleSet
                                     .ToListAsync(async task => await task)).ToList())
                        {
                            _ = await UserManager.AddToVisibleSetAsync(
                                long.Parse(cadFileViewModel.ResourceVersionKey), result);
                        }
                    }

                    if (cadFileViewModel.HistoryManager.RemovedFromVisibleSet?.Count > 0)
                    {
                        foreach (var result in (await cadFileViewModel.HistoryManager.RemovedFromVisibleSet
                                     .ToListAsync(async task => await task)).ToList())
                        {
                            _ = await UserManager.RemoveFromVisibleSetAsync(
                                long.Parse(cadFileViewModel.ResourceVersionKey), result);
                        }
                    }

                    if (string.IsNullOrWhiteSpace(cadFileViewModel.LayerManager.ActiveLayerName) == false)
                    {
                        _ = await UserManager.SaveActiveLayerAsync(ResourceVersionKey,
                            cadFileViewModel.LayerManager.ActiveLayerName);
                    }

                    // replaceExistingFile keeps the current key. Otherwise null is passed, and the
                    // returned key replaces both stored keys.
                    ResourceVersionKey = cadFileViewModel.ResourceVersionKey = await UserManager.UpdateVersionHistory
                    (
                        replaceExistingFile ? ResourceVersionKey : null, null,
                        MemoryCleaner.GetTotalMemoryGb().ToString(CultureInfo.InvariantCulture),
                        CoreUtilities.IsWebClient, cadFileViewModel.GetTransactionList()
                    );

                    // A CAD document with a path returns here. It gets a unique file name, is
                    // exported with the SpinFireDisplay2020 writer and is then attached. The inner
                    // block below is used only when the CAD document has no path.
                    if (string.IsNullOrWhiteSpace(saveFilePath) == false)
                    {
                        saveFilePath = PathExtensions.AssignUniqueName(saveFilePath);

                        await ExportFile(AvailableOutputWritersCatalog.SpinFireDisplay2020.DisplayName, saveFilePath);
                        return await AttachFile(saveFilePath);
                    }
                }

                // For non-CAD documents the file is written here between a start and a finish
                // message. The start message is always flagged as SaveAs.
                try
                {
                    if (string.IsNullOrWhiteSpace(saveFilePath) == false)
                    {
                        await _eventAggregator.PublishOnUIThreadAsync(new SaveStartedMessage(true));
                        saveFilePath = PathExtensions.AssignUniqueName(saveFilePath);
                        await ExportFile(AvailableOutputWritersCatalog.SpinFireDisplay2020.DisplayName, saveFilePath);
                        return await AttachFile(saveFilePath);
                    }
                }
                finally
                {
                    // The finish message reports success even when the export or attach throws.
                    // The exception then reaches the outer catch.
                    await _eventAggregator.PublishOnUIThreadAsync(new SaveFinishedMessage(true));
                }
            }
            catch (Exception exception)
            {
                // Exceptions go to ScriptFinished, and the method falls through to return false.
                ScriptFinished(exception);
            }
            finally
            {
                IsSaving = false;
            }
        }

        return false;
    }

    public async Task<string> SaveFileForEmail()
    {
        // The localized SaveAttachment text is passed as the path. On success, the download-link
        // path stored by UpdateResourcePath is returned, otherwise null. Because of
        // ConfigureAwait(false), the continuation can run off the UI thread.
        return await SaveFile(AppProperties.Localization[Localization.SaveAttachment]).ConfigureAwait(false)
            ? _email_DownloadLinkFilePath
            : null;
    }

    public Dictionary<string, GraphicsModel> GetGraphicsModelsByName()
    {
        // Maps each tab's DocumentName to its canvas's GraphicsModel. ToDictionary throws on
        // duplicate names, and the cast throws if an item is not a DocumentViewModel. It returns
        // null when the active item is not a CAD document.
        return (ActiveItem is CADFileViewModel cadFileViewModel)
            ? cadFileViewModel.Items.Cast<DocumentViewModel>()
                .ToDictionary(documentViewModel => documentViewModel.DocumentName,
                    documentViewModel => documentViewModel.InteractiveCanvas.GraphicsModel)
            : null;
    }

    #endregion

    #region Communication

    public async Task SubscribeOnParentProcessExited(int parentProcessId)
    {
        // GetProcessById is outside the try, so an id with no running process throws to the
        // caller.
        var processByMatchingId = Process.GetProcessById(parentProcessId);
        try
        {
            processByMatchingId.EnableRaisingEvents = true;
            await processByMatchingId.WaitForExitAsync();
            // Once the parent exits, a ParentDisconnectedMessage is published without awaiting it.
            // Every exception after the lookup is swallowed.
            _ = _eventAggregator.PublishOnUIThreadAsync(new ParentDisconnectedMessage());
        }
        catch (Exception)
        {
            // ignored
        }
    }

    public void ImportFiles(string[] filePaths)
    {
        // The import runs as a fire-and-forget task, and the target is the active document's
        // graphics model, read inside that task.
        Task.Run(() =>
        {
            return ImportFilesTask(filePaths, ActiveDocumentViewModel.InteractiveCanvas.GraphicsModel);
        });
    }

    public async Task<bool> ImportFile(string filePath, GraphicsModel graphicsModel = null)
    {
        // The import runs synchronously on the caller's thread. Task.FromResult only wraps the
        // finished bool.
        return await Task.FromResult(ImportFilesTask(new[] { filePath }, graphicsModel));
    }

    /// <summary>
    /// Returns true only if every file imported. A null graphicsModel means the active document's
    /// model.
    /// </summary>
    public bool ImportFilesTask(string[] filePaths, GraphicsModel graphicsModel = null)
    {
        var cancellationSource = new CancellationTokenSource();

        // This callback is handed to the processing UI as its cancel action. It does nothing
        // unless an import is running. In a link-file mode it ends processing and closes the main
        // window instead of cancelling the token.
        void OnCancelRequested()
        {
            if (!IsImporting)
            {
                return;
            }

            if (CentroFileMode != SpinFireExchangeLinkFileMode.False)
            {
                ProcessingFinished();
                App.MainWindow?.Close();
            }
            else
            {
                cancellationSource.Cancel();
            }
        }

        if (graphicsModel == null)
        {
            graphicsModel = ActiveDocumentViewModel?.InteractiveCanvas.GraphicsModel;
        }

        // When the active document forbids imports, an error box is shown and false is returned
        // before any import flag or message is set.
        if (ActiveDocumentViewModel != null && !ActiveDocumentViewModel.IsImportEnabled)
        {
            _mainWindowManager.Show(Application.Current.TryFindResource("ImportIsNotAllowed").ToString(),
                Application.Current.TryFindResource("Error").ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        // A null or empty path array returns false.
        if (filePaths is not { Length: > 0 })
        {
            return false;
        }

        // The progress caption chooses between the plural and singular resource.
        var multipleFiles = filePaths.Length != 1;
        IsImporting = true;
        _eventAggregator.PublishOnUIThread(new ProcessingStartedMessage(
            Application.Current.TryFindResource(multipleFiles ? "ImportFiles" : "ImportFile").ToString(), false,
            OnCancelRequested));

        var result = true;

        try
        {
            if (graphicsModel.Type == DocumentType.Graphics2D)
            {
                var graphics2DModel = graphicsModel as Graphics2DModel;

                // Progress is split into equal shares of 1/n per file. With 4 files each step is
                // 0.25, and each file gets its own notifier that starts at the current progress
                // and spans one step.
                var progress = new ProgressNotifierModel(_eventAggregator, 0, 1d / filePaths.Length);

                foreach (var filePath in filePaths)
                {
                    var prValue = graphics2DModel.ImportFile(filePath, _eventAggregator,
                        new ProgressNotifierModel(_eventAggregator, progress.CurrentProgress,
                            progress.ProgressStep),
                        VisualizationUtilities.Visualization2DOptions, VisualizationUtilities.Visualization3DOptions,
                        ImportUtilities.GetImportModels(), cancellationSource.Token);

                    // Results are ANDed, so one failed file makes the overall result false while
                    // the loop goes on with the remaining files.
                    result &= prValue;

                    // The loop stops early only when this file failed and a cancel had been
                    // requested.
                    if (!prValue && cancellationSource.IsCancellationRequested)
                    {
                        break;
                    }

                    progress.StepCompleted(1);
                }
            }
            else if (graphicsModel.Type == DocumentType.Graphics3D)
            {
                // 3D files go through Import3DFilesToNewDocument. For any other document type
                // nothing is imported and the result stays true.
                result = Import3DFilesToNewDocument(filePaths, (Graphics3DModel)graphicsModel, cancellationSource.Token);
            }

            // The cancel notice is shown once, after the loop, when a cancel was requested.
            if (cancellationSource.IsCancellationRequested)
            {
                _mainWindowManager.Show(
                    $"{Application.Current.TryFindResource("ImportCancelled")}",
                    Application.Current.TryFindResource("ImportModel").ToString(), MessageBoxButton.OK,
                    MessageBoxImage.Information);
            }
        }
        finally
        {
            // The finished message and the IsImporting reset also run when an import throws.
            _eventAggregator.PublishOnUIThread(new ProcessingFinishedMessage());
            IsImporting = false;
        }

        return result;
    }

    public void Close()
    {
        // Starts CloseAsync on the thread pool without waiting for it.
        Task.Run(CloseAsync);
    }

    public async Task CloseAsync()
    {
        // Windows are re-enabled first. The call is not awaited.
        DisableOpenedWindowsByDialog(false);

        // Polls about every millisecond and stays in the loop while any import, save or export
        // flag is set.
        while (IsImporting || IsSaving || IsExporting)
        {
            await Task.Delay(1);
        }

        // Same close rule as the close prompt: an unsaved document drops the content library,
        // while a saved one keeps it and reloads the last-opened-files list.
        if (AppProperties.CurrentFilePath == null)
        {
            CloseActiveItems();
        }
        else
        {
            CloseActiveItems(true);
            _ = Caliburn.Micro.Execute.OnUIThreadAsync(() => AppProperties.Load<LastOpenedFilesManager>());
        }
    }

    public void UpdateResourceVersionKey(string resourceVersionKey, string tenantId)
    {
        ResourceVersionKey = resourceVersionKey;
        // The share link is built from the new key and the tenant id.
        CentroDocumentShareLink = ResourceLinkUtilities.GetFileShareLink(resourceVersionKey, tenantId);
    }

    public Task AddDocuments(string[] filePaths, AddDocumentsMessage.AddDocumentType addDocumentType)
    {
        // StartNew with an async lambda yields a Task of Task. Unwrap returns a task that
        // completes only when the lambda's awaited work ends.
        return Task.Factory.StartNew(async () =>
        {
            switch (addDocumentType)
            {
                // The import runs inside the case guard itself. Both File cases end the work
                // whether or not it succeeded.
                case AddDocumentsMessage.AddDocumentType.File when !ImportFilesTask(filePaths):
                    return;
                case AddDocumentsMessage.AddDocumentType.File:
                    break;
                case AddDocumentsMessage.AddDocumentType.SectionView2D:
                    // A 2D section view needs at least one path, and only the first path is used.
                    // Its file name without extension serves as both name arguments.
                    if (filePaths.Length <= 0)
                    {
                        return;
                    }

                    var name = Path.GetFileNameWithoutExtension(filePaths[0]);
                    await AddTab(new CutSectionView2D(name, name, App.MainWindow?.FindResource("SectionPlot"),
                        LayerHelperUtilities.Get2DSectionView(), filePaths[0]));

                    break;
                // The 3D section type is accepted but does nothing.
                case AddDocumentsMessage.AddDocumentType.SectionView3D:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(addDocumentType), addDocumentType, null);
            }
        }).Unwrap();
    }

    /// <summary>
    /// Ignore means that redo/undo shouldn't be taken into the account.
    /// </summary>
    public async Task<bool> IsUndoRedoDisabled()
    {
        // The handlers are expected to fill in State during the publish. After the await, State is
        // compared with IgnoreState.
        var undoRedoStateMessage = new UndoRedoStateMessage();
        await _eventAggregator.PublishOnUIThreadAsync(undoRedoStateMessage);
        return undoRedoStateMessage.State == UndoRedoStateMessage.IgnoreState;
    }

    public async Task Undo(int count)
    {
        // Undo, Redo and the two list queries all require the CorrectFile capability and an
        // enabled active document. Otherwise they do nothing.
        var user = await UserManager.Login();
        if (user.IsCapable(LicenseCapabilities.CorrectFile) && ActiveDocumentViewModel?.IsEnabled == true)
        {
            await ActiveDocumentViewModel.HistoryManager.Undo(count);
        }
    }

    public async Task Redo(int count)
    {
        var user = await UserManager.Login();
        if (user.IsCapable(LicenseCapabilities.CorrectFile) && ActiveDocumentViewModel?.IsEnabled == true)
        {
            await ActiveDocumentViewModel.HistoryManager.Redo(count);
        }
    }

    public async Task<List<TransactionType>> GetUndoList()
    {
        var user = await UserManager.Login();
        if (user.IsCapable(LicenseCapabilities.CorrectFile) && ActiveDocumentViewModel?.IsEnabled == true)
        {
            return (await ActiveDocumentViewModel.HistoryManager.GetUndoTransactions()).ToList();
        }

        // Null, rather than an empty list, means the undo list is not available to this user or
        // document.
        return null;
    }

    public async Task<List<TransactionType>> GetRedoList()
    {
        var user = await UserManager.Login();
        if (user.IsCapable(LicenseCapabilities.CorrectFile) && ActiveDocumentViewModel?.IsEnabled == true)
        {
            return (await ActiveDocumentViewModel.HistoryManager.GetRedoTransactions()).ToList();
        }

        // Null, rather than an empty list, means the redo list is not available to this user or
        // document.
        return null;
    }

    public void CloseActiveItems(bool keepSavedFile = false)
    {
        if (ActiveItem is CADFileViewModel cadFileViewModel)
        {
            // The items are copied first because closing a screen changes Items. Inactive children
            // close first, then the active child, then the CAD view model itself.
            var list = cadFileViewModel.Items.ToList();
            foreach (var screen in list.Where(screen => !screen.IsActive))
            {
                screen.TryClose();
            }

            cadFileViewModel.ActiveItem?.TryClose();
            cadFileViewModel.TryClose();
        }

        // The export manager and the script file parser are reset whatever kind of item was
        // active.
        ExchangeExportManager.ResetInstance();
        ScriptParser.CloseFileParser();

        // Unless the saved file is kept, the user is removed from the content library and
        // App.ContentLibrary is cleared.
        if (!keepSavedFile)
        {
            App.ContentLibrary?.ContentLibrary?.RemoveUser();
            App.ContentLibrary = null;
        }
    }

    public void Dispose()
    {
        // Calls Dispose(true), then suppresses finalization.
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public async Task UpdateIsShattered()
    {
        // IsShattered is true exactly when the parser's ShatteredMode is On.
        await Task.Run(() => IsShattered = ScriptParser.ShatteredMode == ShatteredMode.On);
    }

    public void RestoreFocusedElementOnDialogClosed()
    {
        ActiveDocumentViewModel?.RestoreFocus();
    }

    /// <summary>
    /// Restores settings defined in application.conf and user.conf files.
    /// 
    /// It will cause most of the user's customization to be lost.
    /// </summary>
    /// <param name="settingsSectionName">Section/property name that needs to be restored</param>
    public async Task RefreshSettings(string settingsSectionName)
    {
        await Task.Run(() =>
        {
            // Only "Localization" and "Styles" are handled. Any other section name does nothing.
            switch (settingsSectionName)
            {
                case "Localization":
                {
                    DisposeLocalizations();
                    App.InitializeLocalization();
                    // UpdateLanguage here, and UpdateTheme below, are started without awaiting
                    // them, so RefreshSettings can complete before they finish.
                    UpdateLanguage();
                    break;
                }
                case "Styles":
                    DisposeStyles();
                    App.InitializeThemes();
                    _ = UpdateTheme();
                    break;
            }

            return Task.CompletedTask;
        });
    }

    public Task ResetViewerLayout()
    {
        return _eventAggregator.PublishOnUIThreadAsync(new ResetViewerLayoutMessage());
    }

    public async Task UpdateLanguage()
    {
        // Collects the parts-list items from the spreadsheet, the center view and every 2D and 3D
        // section view. The culture is then switched and all of these items are sent with
        // LanguageChangedMessage.
        var list = new List<PartsListItemModel>();
        if (ActiveItem is CADFileViewModel cadFileViewModel)
        {
            list.AddRange(cadFileViewModel.Spreadsheet.PartsList);
            list.AddRange(cadFileViewModel.Center.PartsList);
            // OnUnloaded runs only when at least one section view exists, before their parts lists
            // are gathered.
            if (cadFileViewModel.CurrentSectionViews2D.Count + cadFileViewModel.CurrentSectionViews3D.Count > 0)
            {
                OnUnloaded();
            }

            list.AddRange(cadFileViewModel.CurrentSectionViews2D.SelectMany(ResourceUtilities.GetPartsList));
            list.AddRange(cadFileViewModel.CurrentSectionViews3D.SelectMany(ResourceUtilities.GetPartsList));
        }

        var listItemModels = list.ToArray();
        App.ChangeCulture(Localization);

        await _eventAggregator.PublishOnUIThreadAsync(new LanguageChangedMessage(listItemModels));
    }

    public async Task UpdateTheme()
    {
        if (ActiveDocumentViewModel is CADFileViewModel cadFileViewModel)
        {
            foreach (var entity in cadFileViewModel.Items)
            {
                // Layers is a nested collection. SelectMany flattens it so that every layer's
                // color picker is reset.
                foreach (var layer in entity.Layers.SelectMany(layer => layer))
                {
                    layer.ResetColorPicker();
                }
            }

            // ThemeChangedMessage is published only when the CAD document has at least one item.
            if (cadFileViewModel.Items.Count > 0)
            {
                await _eventAggregator.PublishOnUIThreadAsync(new ThemeChangedMessage());
            }
        }
    }

    public async Task UpdateLogin(bool isVisualize)
    {
        // Passes false as the second argument of the two-argument overload.
        await UpdateLogin(isVisualize, false);
    }

    public async Task UpdateScreenMode(ApplicationProperties.ScreenMode screenMode)
    {
        // Only Desktop mode triggers the offline login. Other modes do nothing.
        if (screenMode == ApplicationProperties.ScreenMode.Desktop)
        {
            await LoginViewModel.Instance.LoginOfflineCommand.ExecuteAsync();
        }
    }

    public async Task ViewIsVisibleChanged(bool isViewerVisible)
    {
        // Logs in as the Viewer app and forwards the visibility change only when the user has the
        // RunViewer capability.
        var user = await UserManager.Login(app: DesktopAppNames.Viewer);
        if (user.IsCapable(LicenseCapabilities.RunViewer))
        {
            await _eventAggregator.PublishOnUIThreadAsync(new ViewIsVisibleChangedMessage(isViewerVisible));
        }
    }

    public async Task OnBusyStatusChanged(bool isBusy)
    {
        var user = await UserManager.Login();
        // A user without CorrectFile always ends up with IsBusy false, whatever was requested.
        if (user.IsCapable(LicenseCapabilities.CorrectFile))
        {
            IsBusy = isBusy;
        }
        else
        {
            IsBusy = false;
        }
    }

    public async Task SetKeyboardFocusToViewer()
    {
        var user = await UserManager.Login();
        if (user.IsCapable(LicenseCapabilities.CorrectFile))
        {
            // Without CorrectFile the focus flag is left as it is.
            IsKeyboardFocusOnViewer = true;
        }
    }

    public async Task CancelProcessing()
    {
        var processingFinishedMessage = new ProcessingFinishedMessage();
        // Publishes the finished message first, then a cancel-button message that carries the
        // web-client flag and a null view name.
        var cancelButtonEnabled = new CancelButtonEnabledMessage(_isWebClient, null);
        await _eventAggregator.PublishOnUIThreadAsync(processingFinishedMessage);
        await _eventAggregator.PublishOnUIThreadAsync(cancelButtonEnabled);
    }

    public async Task ProcessingFinished()
    {
        var processingFinishedMessage = new ProcessingFinishedMessage();
        await _eventAggregator.PublishOnUIThreadAsync(processingFinishedMessage);
        // Also tells the script parser that the running script has finished.
        await ScriptParser.ScriptFinished();
    }

    public async Task DisableOpenedWindowsByDialog(bool isDisabled)
    {
        // Starts on the thread pool, but the window changes themselves are marshalled onto the UI
        // thread.
        await Task.Run(() => Caliburn.Micro.Execute.OnUIThread(() =>
        {
            if (isDisabled)
            {
                // The active window is captured only when disabling, before every window loses
                // IsEnabled, so that it can be refocused later.
                previouslyActivatedWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(w => w.IsActive);
            }

            foreach (Window window in Application.Current.Windows)
            {
                // While the dialog is shown, every window is disabled. Afterwards, every window is
                // re-enabled and the window that was active before the dialog is focused.
                window.IsEnabled = !isDisabled;
            }

            // Focus is restored only on re-enable, and only if a window was active when the
            // windows were disabled.
            if (!isDisabled && previouslyActivatedWindow != null)
            {
                previouslyActivatedWindow.RestoreFocus();
            }
        }));
    }

    #endregion

    #region IHandle<T>

    public void Handle(AddGraphicsModelsAsNewDocumentsMessage message)
    {
        // Creates one tab per graphics model on the UI thread. The file name is built from a fresh
        // GUID in "N" format, which is 32 hex digits without hyphens. The upload callback runs
        // after the tabs exist.
        _ = Caliburn.Micro.Execute.OnUIThreadAsync(async () =>
        {
            await CreateTabForEachGraphicsModel(message.GraphicsModels, null, null,
                string.Format(ViewModelConstants.ExportedDrawingsFileName, Guid.NewGuid().ToString("N")),
                message.UpdateAccordingToVersion);

            message.PerformActionAfterFileIsUploaded?.Invoke();
        });
    }

    public async void Handle(ProcessingStartedMessage message)
    {
        // The popup is shown only when a file is open.
        if (message.ShowPopup && AppProperties.CurrentFileName != null)
        {
            IsShowNotification = message.ShowPopup;
        }

        // An explicit indeterminate flag chooses the resource text. With no flag, the default text
        // is set only when no import, export or save is running.
        if (message.IsIndeterminate != null)
        {
            NotificationMessage = (bool)message.IsIndeterminate
                ? Application.Current.MainWindow?.TryFindResource("IndeterminateProgressBarText").ToString()
                : Application.Current.MainWindow?.TryFindResource("ProgressBarText").ToString();
        }
        else if (!IsImporting && !IsExporting && !IsSaving)
        {
            NotificationMessage = Application.Current.MainWindow?.TryFindResource("ProgressBarText").ToString();
        }

        // The count update happens while holding the script parser's semaphore.
        await ScriptParser.AcquireSemaphore();
        if (message.IncreaseProcessingCount)
        {
            // The count is kept as a string. Unparsable text counts as 0, because TryParse outputs
            // 0. Adding 1L before clamping avoids overflow: "3" becomes "4", and "2147483647"
            // stays at int.MaxValue.
            _ = int.TryParse(ProcessingInProgressCount, out var count);
            ProcessingInProgressCount =
                Math.Min(int.MaxValue, count + 1L).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            // When the count is not raised, the notification text is cleared instead.
            SpinFireNotification = string.Empty;
        }

        await ScriptParser.ReleaseSemaphore();
        ShowNotification(0, true);
    }

    public async void Handle(ProcessingFinishedMessage message)
    {
        if (message.DecreaseProcessingCount)
        {
            // If the count text does not parse, it is left unchanged. Otherwise it drops by one
            // but not below zero, so "0" stays "0".
            if (Int32.TryParse(ProcessingInProgressCount, out var i))
            {
                ProcessingInProgressCount = Math.Max(0, --i).ToString(CultureInfo.InvariantCulture);
            }
        }
        else
        {
            // Without a decrement, the notification is shown for the configured timeout.
            ShowNotification(AppProperties.NotificationTimerTimeoutMilliseconds);
        }

        if (message.Error.Exception != null)
        {
            // Errors and warnings go to the script parser, the warning passing false. Info shows a
            // message box. Any other error type throws.
            switch (message.Error.ErrorType)
            {
                case ErrorType.Error:
                    ScriptParser.ScriptExceptionOccurred(message.Exception);
                    break;
                case ErrorType.Warning:
                    ScriptParser.ScriptExceptionOccurred(message.Exception, false);
                    break;
                case ErrorType.Info:
                    _mainWindowManager.Show(message.Exception.Message, message.Exception.InfoParameter);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public async void Handle(SelectedDocumentVersionMessage message)
    {
        if (ActiveDocumentViewModel is CADFileViewModel cadFileViewModel)
        {
            // Because of ConfigureAwait(false), the key update and notification below can run on a
            // thread-pool thread.
            await ReloadDocumentAsync(message).ConfigureAwait(false);
            ResourceVersionKey = message.ResourceVersionKey;
            ShowNotification(0, false, message.SourceViewName);
        }
    }

    public async Task ReloadDocumentAsync(SelectedDocumentVersionMessage message)
    {
        if (ActiveDocumentViewModel is CADFileViewModel cadFileViewModel)
        {
            // Section views are removed and the viewer is reset before the selected version is
            // loaded.
            cadFileViewModel.DeleteSectionViews();

            await ActiveDocumentViewModel.ResetViewer().ConfigureAwait(true);
            // A temporary CAD view model loads the selected version. Its document and results are
            // taken over below.
            var tempDocumentViewModel =
                new CADFileViewModel(message.ResourceVersionKey, false, _eventAggregator, Navigator);
            var selectedResultIndex =
                tempDocumentViewModel.CurrentResults.IndexOf(message.IndexedResult.IndexedResult);

            // When the message's result is not among the loaded results, the first result is used.
            if (selectedResultIndex == -1)
            {
                selectedResultIndex = 0;
            }

            await _eventAggregator.PublishOnUIThreadAsync(
                new SelectedResultChangedMessage(tempDocumentViewModel.CurrentResults[selectedResultIndex]));
            // The old document's cached content library is removed before the document is
            // replaced.
            WebView2Loader.RemoveCachedContentLibrary(cadFileViewModel.Document);
            cadFileViewModel.Document = tempDocumentViewModel.Document;

            //clear undo stack
            cadFileViewModel.HistoryManager =
                new HistoryManager(CoreUtilities.HistoryManagerLimit, cadFileViewModel.ResourceVersionKey) { Document = cadFileViewModel.Document };

            // 2D documents rebuild the canvas from the new result's underlying canvas and the
            // message's checked layers. 3D documents rebuild from the existing graphics model.
            if (cadFileViewModel.InteractiveCanvas.GraphicsModel.Type == DocumentType.Graphics2D)
            {
                //create new canvas object
                cadFileViewModel.InteractiveCanvas.CreateCanvas(
                    ((Graphics2DModel)cadFileViewModel.Document.CurrentResult.GraphicsModel).UnderlineCanvas,
                    message.IndexedResult.CheckedLayers, true);
            }
            else if (cadFileViewModel.InteractiveCanvas.GraphicsModel.Type == DocumentType.Graphics3D)
            {
                //recreated 3D model
                cadFileViewModel.InteractiveCanvas.Create3DCanvasFromGraphicsModel(
                    (Graphics3DModel)cadFileViewModel.InteractiveCanvas.GraphicsModel, true,
                    cadFileViewModel.CutSectionSelectionModeFilter is CutSectionAge ||
                    (cadFileViewModel.ResultChanged && AppProperties.AssignCutViewToViews),
                    true, false);
            }

            //this is initialized and assigned after retrieving result from database
            long.TryParse(cadFileViewModel.ResourceVersionKey, out var resourceVersionKeyValue);
            cadFileViewModel.HistoryManager.ResourceVersionKey = resourceVersionKeyValue;

            await _eventAggregator.PublishOnUIThreadAsync(new UpdateLayerMessage());
        }
    }

    public async void Handle(ActivatedDocumentMessage message)
    {
        if (message == null)
        {
            return;
        }

        // While loading, the document-type script variable and the key copy are skipped. Any
        // DocumentViewModel still gets the current-results script run and the parts-list
        // notification below.
        if (!IsLoading && message.ActivatedDocument is CADFileViewModel cadFileViewModel)
        {
            await ScriptParser.ExecuteItem(message.ActivatedDocument,
                ScriptToken.LocalScopeDocumentTypeVariableName.ToScriptIdentifierKey((payload) =>
                    payload.Value = message.ActivatedDocument?.GetType(), false));

            ResourceVersionKey = cadFileViewModel.ResourceVersionKey;
        }

        if (message.ActivatedDocument is DocumentViewModel documentViewModel)
        {
            await ScriptParser.ExecuteItem(message.ActivatedDocument, ScriptToken.CurrentResultsToken);
            // Sends a copy of the parts list, or null, together with the canvas's graphics model.
            ScriptParser.RuleIntersectionChanged(
                new RuleIntersectionChangedMessage(documentViewModel.PartsList?.ToList(),
                    documentViewModel.InteractiveCanvas.GraphicsModel));
        }
    }

    public void Handle(CancelButtonEnabledMessage message)
    {
        // The cancel-button state is forwarded to the parent only while importing.
        if (IsImporting)
        {
            // The property is read once into a local, so the null check and the call use the same
            // object.
            var slaveCommunication = SlaveCommunication;
            if (slaveCommunication == null)
            {
                return;
            }

            // Reports the view name, the visibility and the channel's own Id through the pipe
            // helper.
            PipeChannelUtilities.ExecuteSafeAsync(slaveCommunication, communication =>
                communication.ReportCancelStatus(message.SourceViewName, message.Visible, communication.Id));
        }
    }

    public async void Handle(ProcessingValueMessage message)
    {
        ProgressValue = message.Value;
    }

    public async void Handle(ProcessingMessageMessage message)
    {
        NotificationMessage = message.Message;
        if (message.ValidFor > 0)
        {
            // When ValidFor is positive, WaitTillProcessingCompletedAsync is given that value and
            // a callback that does nothing.
            await WaitTillProcessingCompletedAsync(message.ValidFor, async () => await Task.Run(() => { }).ConfigureAwait(false)).ConfigureAwait(true);
        }
    }

    public async void Handle(UpdateShatteredMessage message)
    {
        await UpdateIsShattered();
    }

    public async void Handle(SaveFileMessage message)
    {
        // While the save dialog is open, every save type except Close is ignored.
        if (AppProperties.DisplayingSaveDialog && message.SaveType != SaveFileMessage.SaveType.Close)
        {
            return;
        }

        // Closing with no current file path shows an information box and disposes this model
        // instead of prompting.
        if (AppProperties.CurrentFilePath == null && message.SaveType == SaveFileMessage.SaveType.Close)
        {
            _mainWindowManager.Show(
                Localization[Localization.CloseAllWarningText],
                Localization[Localization.CloseAllWarningCaption], MessageBoxButton.OK,
                MessageBoxImage.Information, null);
            Dispose();
            return;
        }

        // SaveAs clears the current name and path, so the save that follows uses the path from the
        // message or none at all.
        if (message.SaveType == SaveFileMessage.SaveType.SaveAs)
        {
            AppProperties.CurrentFileName = null;
            AppProperties.CurrentFilePath = null;
        }

        // For example, a Save with no current file name on the desktop is turned into SaveAs. The
        // web client keeps Save.
        if (message.SaveType == SaveFileMessage.SaveType.Save)
        {
            /**
             * Saving prompt can be displayed if empty save is initiated. For example, drag/drop new material from content library
             * pie menu will try to save to file.spf, thus a displayed window. Contrary, the web viewer should not display the prompt.
             */
            message.SaveType = string.IsNullOrWhiteSpace(AppProperties.CurrentFileName) && !_isWebClient
                ? SaveFileMessage.SaveType.SaveAs
                : SaveFileMessage.SaveType.Save;
        }

        // setSavedStatus keeps its default of true, so a successful CAD save also runs
        // SetSavedStatus.
        await SaveFile(message.SaveType, message.SaveFilePath, message.CloseTab);
    }

    #endregion
}
