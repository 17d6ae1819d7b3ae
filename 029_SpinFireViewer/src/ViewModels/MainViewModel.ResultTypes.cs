/*
 * Declares two private value types nested in MainViewModel that bundle an operation outcome, one
 * with elapsed time and one with title, message and details text.
 */
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Graphics.Messages;
using SpinFire.Scripting.Messages;
using SpinFire.UI.Graphics.Interfaces;
using System;

namespace SpinFire.Viewer.ViewModels
{

    public partial class MainViewModel : Conductor<IScreen>.Collection.OneActive, IMasterToSlaveCommunication, IMainViewModel, IDisposable,
        IHandle<ProcessingStartedMessage>, IHandle<ProcessingFinishedMessage>, IHandle<ProcessingValueMessage>,
        IHandle<ProcessingMessageMessage>, IHandle<ActivatedDocumentMessage>, IHandle<SelectedDocumentVersionMessage>,
        IHandle<UpdateLanguageMessage>, IHandle<CancelButtonEnabledMessage>, IHandle<SaveFileMessage>, IHandle<SectionAdd2DDocumentMessage>,
        IHandle<AddGraphicsModelsAsNewDocumentsMessage>, IHandle<UpdateShatteredMessage>, IHandle<NotifyOfUndoRedoChangedMessage>,
        IHandle<RefreshSettingsMessage>, IHandle<ScriptRemovedMessage>, IHandle<ScriptAddedMessage>
    {

        /// <summary>
        /// As a struct, it is copied on assignment, and a default instance has Success false, a
        /// null Message and a zero Elapsed.
        /// </summary>
        private struct TimedResult
        {
            public bool Success;
            public string Message;
            public TimeSpan Elapsed;
        }

        /// <summary>
        /// A default instance has Success false and all three strings null.
        /// </summary>
        private struct StatusResult
        {
            public bool Success;
            public string Title;
            public string Message;
            public string Details;
        }

    }

}
