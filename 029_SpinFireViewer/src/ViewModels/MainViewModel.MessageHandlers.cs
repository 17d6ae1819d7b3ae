/*
 * Handles event aggregator messages for the main view model and relays most of them to the master
 * side through _slaveToMasterCommunication, which is skipped whenever that channel is null.
 * Processing start and finish toggle IsExecuting, recalculate undo/redo availability and also push
 * the current IsShattered value. Progress values, progress text and the activated document's 3D
 * flag are forwarded unchanged. Other handlers reload a document for a chosen version, save files,
 * and refresh bindings when the shattered state changes. Helpers fetch undo/redo transaction types
 * on the thread pool and load version history from Centro.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Printing;
using System.Threading;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Win32;
using SpinFire.Centro.Managers;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Common.Transactions;
using SpinFire.Common.Utilities;
using SpinFire.Core;
using SpinFire.Drawing;
using SpinFire.Graphics.Messages;
using SpinFire.IO;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.IO.Managers;
using SpinFire.IO.Options;
using SpinFire.Scripting;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics;
using SpinFire.UI.Graphics.Interfaces;
using SpinFire.UI.Options;
using SpinFire.Viewer.Views;
using SpinFire.Workspace;
using SpinFire.Workspace.Messages;

namespace SpinFire.Viewer.ViewModels
{
    public partial class MainViewModel : Conductor<IScreen>.Collection.OneActive, IMasterToSlaveCommunication, IMainViewModel, IDisposable,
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
        /// <summary>
        /// Task.Run moves the synchronous lookup onto the thread pool, so the awaiting caller's
        /// thread is not blocked while the list is built.
        /// </summary>
        private async Task<List<TransactionType>> GetUndoTransactionTypesAsync()
        {
            return await Task.Run(() => GetUndoTransactionTypes());
        }

        private async Task<List<TransactionType>> GetRedoTransactionTypesAsync()
        {
            return await Task.Run(() => GetRedoTransactionTypes());
        }

        /// <summary>
        /// The manager is disposed when the method returns. On a failed result this returns null
        /// despite the null-forgiving operator, so callers must check for null.
        /// </summary>
        private async Task<List<DataDocVersionSummaryModel>?> GetVersions()
        {
            using SpinFire.Centro.Managers.CentroManager manager = new();
            var result = await manager.GetResourceVersionHistoryAsync(this.ResourceVersionKey, new CancellationTokenSource());
            if (result.IsSuccess)
            {
                return result.ReturnValue;
            }
            return null!;
        }

        public async void Handle(ProcessingStartedMessage message)
        {
            // Copying the field to a local makes the null check and the call use the same
            // reference even if the field is reassigned.
            var currentSlave = this._slaveToMasterCommunication;
            if (currentSlave is not null)
            {
                // This call is not awaited, so the shattered state is sent without waiting for it
                // to complete.
                PipeChannelUtilities.ExecuteSafeAsync<ISlaveToMasterCommunication>(currentSlave, (x) => x.UpdateIsShattered(IsShattered));
            }

            IsExecuting = true;

            // Undo/redo availability is recomputed each time IsExecuting changes, here on start
            // and again on finish.
            RecalculateCanUndoRedo();

            if (this._slaveToMasterCommunication is not null)
            {
                // The third argument is true only when the message carries a cancel action.
                await PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, (x) => x.ProcessingStarted(message.HeaderMessage, message.IsIndeterminate, message.CancelAction != null, false));
            }
        }

        public async void Handle(ProcessingFinishedMessage message)
        {
            IsExecuting = false;

            RecalculateCanUndoRedo();

            if (this._slaveToMasterCommunication is not null)
            {
                // The finished notification is awaited before the shattered state is sent, so the
                // two go out in that order.
                await PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, (x) => x.ProcessingFinished(false, message.Information, message.ShowAsNotification, message.ShowNotificationOnce));

                // The field is read again after the await because it may have changed while
                // awaiting.
                var currentSlave = this._slaveToMasterCommunication;
                if (currentSlave is not null)
                {
                    PipeChannelUtilities.ExecuteSafeAsync<ISlaveToMasterCommunication>(currentSlave, (x) => x.UpdateIsShattered(IsShattered));
                }
            }
        }

        public async void Handle(ProcessingValueMessage message)
        {
            if (this._slaveToMasterCommunication is not null)
            {
                await PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, (x) => x.ProcessingValue(message.ProcessingValue));
            }
        }

        public async void Handle(ProcessingMessageMessage message)
        {
            if (this._slaveToMasterCommunication is not null)
            {
                await PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, (x) => x.ProcessingMessage(message.ProcessingMessage));
            }
        }

        public async void Handle(ActivatedDocumentMessage message)
        {
            if (this._slaveToMasterCommunication is not null)
            {
                await PipeChannelUtilities.ExecuteSafe(_slaveToMasterCommunication, (x) => x.UpdateExportFeatures(message.Is3DDocument));
            }
        }

        public async void Handle(SelectedDocumentVersionMessage message)
        {
            await ReloadDocumentAsync(message);
        }

        public async void Handle(SaveFileMessage message)
        {
            await SaveFile(message.Type, message.SavePath);

            // PostAction runs only when a graphics view task exists; with none, it is not invoked
            // at all.
            if (this.graphicsViewTask is not null && message.PostAction != null)
            {
                // ContinueWith runs the action once the graphics task completes, whether it
                // succeeded, faulted or was cancelled.
                await this.graphicsViewTask.ContinueWith((t) =>
                {
                    message.PostAction?.Invoke();
                });
            }
        }

        public async void Handle(UpdateShatteredMessage message)
        {
            if (this._slaveToMasterCommunication is not null)
            {
                // The message's contents are not read; it only triggers a refresh, and only while
                // a channel exists.
                this.NotifyOfChanges();
            }
        }
    }
}
