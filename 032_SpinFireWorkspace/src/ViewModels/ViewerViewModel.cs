/*
 * Finishes a pending save and forwards export, print and snapshot requests over a pipe channel.
 * CompleteSaveAsync consumes the `_pendingSavedFile` prepared elsewhere. On success it updates
 * that file's path and version data, runs the callback, optionally refreshes on the UI thread, and
 * then clears the file. Snapshot chooses on the UI thread which viewer handles a hot key, then
 * either relays the request through that viewer's open-system channel or builds a browser link.
 * Each Handle method passes its message fields to a single channel call on `_currentChannel`
 * through `PipeChannelUtilities.ExecuteSafe`.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Messages.Export;
using SpinFire.Common.Utilities;
using SpinFire.Core;

namespace SpinFire.Workspace.ViewModels
{
    public partial class ViewerViewModel : Screen, ISlaveToMasterCommunication
    {
        private async Task CompleteSaveAsync(bool success, string savedPath, string resourceVersionKey, string versionNumber, Func<SavedFileMessage, Task> onSaved, bool refreshAfterSave)
        {
            // The saving flag is reset before the null check, so it clears even when no pending
            // file exists.
            _isSaving = false;
            if (_pendingSavedFile == null)
                return;

            if (success)
            {
                if (!string.IsNullOrWhiteSpace(savedPath))
                {
                    _pendingSavedFile.Path = savedPath;
                    _pendingSavedFile.CentroResourceVersionKey = resourceVersionKey;
                    _pendingSavedFile.CentroVersionNumber = versionNumber;
                }

                // The callback runs before the resource path is updated, so it sees the file with
                // its new values but the view model's old ones.
                if (onSaved != null)
                    await onSaved(_pendingSavedFile);

                if (refreshAfterSave)
                    await Execute.OnUIThreadAsync(RefreshAfterSave);

                this.ResourceVersionNumber = versionNumber;
                this.UpdateResourcePath(_pendingSavedFile.Path, _pendingSavedFile.CentroResourceVersionKey, _pendingSavedFile.CentroVersionNumber);
            }

            // Version history is refreshed on failure as well. The pending file is cleared only at
            // the end because the steps above read it.
            await this.UpdateVersionHistoryAsync(versionNumber);
            _pendingSavedFile = null;
        }

        #region ISlaveToMasterCommunication

        public async Task Snapshot(Key hotKey, bool forceSnapshot)
        {
            await Execute.OnUIThreadAsync(() =>
            {
                IWindow window = IoC.Get<IWindowContainer>().ActiveWindow;
                ViewerViewModel vvm = window as ViewerViewModel;
                // If the snapshot is not forced and the active viewer is not the active window
                // inside a `WindowContainer`, a sibling window is used instead: `VIEWER_KEY` when
                // this viewer is collapsed, otherwise `MODELSTRUCTURE_KEY`.
                if (!forceSnapshot && vvm != null && !vvm.IsActiveWindow && vvm.Parent is WindowContainer container)
                    vvm = container.Windows[vvm.IsViewerCollapsed ? VIEWER_KEY : MODELSTRUCTURE_KEY] as ViewerViewModel;

                // The request is relayed only for an export window or an active viewer whose
                // `OpenSystem` is open. Comparing with `== true` makes a null `OpenSystem` count
                // as not open.
                bool hasOpenSystem = ((vvm is ExportWindowViewModel) || (vvm is ViewerViewModel vvm3 && vvm3.IsActiveWindow)) && vvm.OpenSystem?.IsOpen == true;

                // Both branches run without being awaited, so Snapshot returns once the UI-thread
                // lambda ends, not when the snapshot finishes.
                if (hasOpenSystem)
                    _ = Task.Run(async () => await PipeChannelUtilities.ExecuteSafe(vvm.OpenSystem.Channel, communication => communication.Snapshot(hotKey, forceSnapshot)));
                else
                    _ = Task.Run(async () =>
                    {
                        // The link is built on an MTA thread, and the hyperlink is shown only
                        // after that build completes.
                        await ProcessUtilities.ExecuteOnMTAThreadAsync(BuildSnapshotBrowserLink);
                        this.ShowCallbackHyperlink();
                    });
            });
        }

        #endregion

        /// <summary>
        /// These handlers are `async void`, so the publisher cannot await the channel call or
        /// observe its completion.
        /// </summary>
        public async void Handle(ExportCADMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.Export(message.SavePath, message.PartNames, message.ExportOptions));
        }

        public async void Handle(ExportImageMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.ExportJpg());
        }

        public async void Handle(ExportHardcopyMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.ExportHardcopy());
        }

        public async void Handle(ExportPartsListMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.ExportPartsList());
        }

        public async void Handle(Export3DPDFMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.Export3DPDF(message.SavePath, message.ExportColors, message.ExportRange, message.IncludedParts, message.ExcludedParts, message.AnimationTimes));
        }

        public async void Handle(ExportAutoCADMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.ExportAutoCAD(message.InputPath, message.OutputPath));
        }

        public async void Handle(ExportHSFMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.ExportHSF(message.InputPath, message.OutputPath));
        }

        public async void Handle(ExportPRCMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.ExportPRC(message.InputPath, message.OutputPath));
        }

        public async void Handle(PrintMessage message)
        {
            await PipeChannelUtilities.ExecuteSafe(_currentChannel, communication => communication.Print(message.PageRange, message.ShowColor, message.VectorPrint));
        }

        public async void Handle(SaveFileMessage message)
        {
            // Saving goes through `SaveFileAsync` with the message's type, path and close flag
            // plus two fixed flags.
            await this.SaveFileAsync(message.Type, message.SavePath, message.Close, true, false);
        }
    }
}
