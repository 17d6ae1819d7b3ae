using System;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.Threading.Tasks;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Core.Diagnostics;
using SpinFire.Graphics.Messages;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics.Interfaces;

namespace SpinFire.Viewer.ViewModels
{
    /// <summary>
    /// Represents behavior associated with the application's main screen.
    /// </summary>
    [Export(typeof(MainViewModel))]
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Single)]
    public partial class MainViewModel :
        Conductor<IScreen>.Collection.OneActive,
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

        #region Methods

        #region Private

        /// <summary>
        /// Requests the printing of the given type.
        /// </summary>
        /// <param name="printType">The type of the printing.</param>
        /// <returns>The task awaiter.</returns>
        private async Task PrintAsync(PrintMessage.PrintType printType)
        {
            // Publishing on the UI thread lets the print handlers open dialogs and touch visuals
            // without cross-thread errors.
            await this._eventAggregator.PublishOnUIThreadAsync(new PrintMessage(printType));
        }

        /// <summary>
        /// Notifies that the processing has finished.
        /// </summary>
        /// <returns>The task awaiter.</returns>
        private async Task NotifyOfProcessingFinishedAsync()
        {
            // The message is published on the UI thread so status-display handlers can update
            // bound WPF properties safely. This class also implements
            // IHandle<ProcessingFinishedMessage>, so if it is subscribed, its own handler receives
            // this message too.
            await this._eventAggregator.PublishOnUIThreadAsync(
                new ProcessingFinishedMessage(null, default(ErrorData), false, false));
        }

        /// <summary>
        /// Runs the background operation.
        /// </summary>
        /// <returns>The task awaiter.</returns>
        private async Task RunInBackgroundAsync()
        {
            // Task.Run moves the work off the UI thread so the main screen stays responsive.
            // ExecuteBackgroundOperation runs on a thread-pool thread, so it must not touch WPF
            // objects directly. Any exception it throws surfaces here when the task is awaited.
            await Task.Run(this.OnLoaded);
        }

        #endregion

        #endregion
    }
}
