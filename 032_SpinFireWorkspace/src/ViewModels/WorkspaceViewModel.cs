using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls.BusyIndicator;
using SpinFire.UI.Options.ViewModels;
using SpinFire.Workspace.Messages;
using static SpinFire.Common.Messages.OpenFileMessage;

namespace SpinFire.Workspace.ViewModels
{
    /// <summary>
    /// The document tabs of the main window: one <see cref="ViewerViewModel"/> (one viewer
    /// process) per open document, the active one receiving the main window's commands.
    /// </summary>
    public partial class WorkspaceViewModel : Conductor<Screen>.Collection.OneActive, IHandle<OpenFileMessage>, IHandleWithTask<CloseAllDocumentsMessage>, IHandle<CoveredFrameworkElementMessage>, IDisposable,
        IHandle<RefreshSettingsMessage>, IHandle<UpdateThemeMessage>, IHandle<UpdateLanguageMessage>
    {
        private readonly IWindowManager _windowManager;
        private readonly IEventAggregator _events;
        private readonly SettingsViewModel _settingsViewModel;
        private readonly Func<BusyIndicatorManager> _getBusyIndicatorManager;
        private bool _disposed;

        public WorkspaceViewModel(IWindowManager windowManager, IEventAggregator events, SettingsViewModel settingsViewModel, List<string> filePathPaths = null, Func<BusyIndicatorManager> getBusyIndicatorManager = null, bool loadDefaultSceneAtStart = false, PerformanceMode? startupPreset = null)
        {
            _windowManager = windowManager;
            _events = events;
            _settingsViewModel = settingsViewModel;
            _getBusyIndicatorManager = getBusyIndicatorManager;
            WorkspaceInfoViewModel = new WorkspaceInfoViewModel(events, this);
            _events.Subscribe(this);

            // The files named on the command line open at start, with its preset switch.
            foreach (string file in CreateStartupFileList(filePathPaths))
            {
                Handle(IsShareLink(file) ? new OpenFileMessage(file, fileShareLink: file, presetMode: startupPreset) : new OpenFileMessage(file, presetMode: startupPreset));
            }
        }

        public WorkspaceInfoViewModel WorkspaceInfoViewModel { get; }

        /// <summary>
        /// A share link is a web address (http or https) rather than a file path.
        /// </summary>
        public static bool IsShareLink(string path)
        {
            return Uri.TryCreate(path, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// The command line's files to open: share links as given, existing files with their full
        /// path; anything else is dropped. No list gives an empty one.
        /// </summary>
        public static List<string> CreateStartupFileList(List<string> filePaths)
        {
            return (filePaths ?? new List<string>())
                .Where(path => !string.IsNullOrWhiteSpace(path))
                .Select(path => IsShareLink(path) ? path : File.Exists(path) ? Path.GetFullPath(path) : null)
                .Where(path => path != null)
                .ToList();
        }

        /// <summary>
        /// The main window's busy indicator then covers only that element (a document's area).
        /// </summary>
        public void Handle(CoveredFrameworkElementMessage message)
        {
            _getBusyIndicatorManager?.Invoke()?.AddCoveredFrameworkElement(message.CoveredFrameWorkElement);
        }

        public void Handle(OpenFileMessage message)
        {
            _ = HandleAsync(message, true);
        }

        /// <summary>
        /// Opens the document in a new viewer tab, or brings its tab forward when it is already
        /// open; the main window then shows the workspace.
        /// </summary>
        public Task<ViewerViewModel> HandleAsync(OpenFileMessage message, bool activate)
        {
            var viewer = Items.OfType<ViewerViewModel>().FirstOrDefault(item => string.Equals(item.FilePath, message.FilePath, StringComparison.OrdinalIgnoreCase));
            if (viewer == null)
            {
                viewer = new ViewerViewModel(_events, message);
                Items.Add(viewer);
            }

            if (activate)
            {
                ActivateItem(viewer);
                _events.PublishOnUIThread(new WorkspaceMessage());
            }

            return Task.FromResult(viewer);
        }

        /// <summary>
        /// The files named on the command line opened with the workspace: once the main window is
        /// up, it shows them.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (ActiveItem != null)
            {
                _events.PublishOnUIThread(new WorkspaceMessage());
                PublishSelectedDocument();
            }
        }

        /// <summary>
        /// A document made active (opened or its tab selected) is the main window's document.
        /// </summary>
        protected override void ChangeActiveItem(Screen newItem, bool closePrevious)
        {
            base.ChangeActiveItem(newItem, closePrevious);
            if (!closePrevious)
            {
                PublishSelectedDocument();
            }
        }

        /// <summary>
        /// Closing the active document tells the main window, then the next document (if any)
        /// becomes its document.
        /// </summary>
        public override void DeactivateItem(Screen item, bool close)
        {
            bool closesActive = close && item != null && item == ActiveItem;
            base.DeactivateItem(item, close);
            if (closesActive && !Items.Contains(item))
            {
                _events.PublishOnUIThread(new ClosedActiveDocumentMessage());
                PublishSelectedDocument();
            }
        }

        private void PublishSelectedDocument()
        {
            if (ActiveItem is ViewerViewModel viewer)
            {
                _events.PublishOnUIThread(new SelectedDocumentMessage(viewer.FilePath, viewer.IsLoaded, viewer.IsImportEnabled));
            }
        }

        /// <summary>
        /// Closes one document: one with unsaved changes is listed alone in the unsaved-changes
        /// dialog, whose Save saves and closes it, Discard closes it without saving and Cancel
        /// keeps it open.
        /// </summary>
        public async Task CloseDocumentAsync(ViewerViewModel viewer)
        {
            using (var unsavedFiles = new UnsavedFilesListViewModel(_events, this, false))
            {
                await unsavedFiles.UpdateUnsavedFilesListAsync(viewer);
                if (unsavedFiles.ViewerViewModels.Count != 0)
                {
                    _windowManager.ShowDialog(unsavedFiles);
                }
            }
        }

        /// <summary>
        /// Saves the viewer's document and closes its tab (close false), or closes the tab
        /// (close true). True when the viewer did what was asked.
        /// </summary>
        public async Task<bool> DeactivateItemSafe(ViewerViewModel viewer, bool close, CloseAllDocumentsMessage message)
        {
            if (close)
            {
                DeactivateItem(viewer, true);
                return true;
            }

            return await viewer.SaveFileAsync(SaveFileMessage.SaveType.Save, closeTab: true, awaitTask: message?.WaitSaving ?? false);
        }

        public Task CloseAllDocuments()
        {
            return Handle(new CloseAllDocumentsMessage());
        }

        /// <summary>
        /// Closing all documents first lists the ones with unsaved changes and asks the user to
        /// save or discard them; AllClosed tells the sender whether every document closed.
        /// </summary>
        public async Task Handle(CloseAllDocumentsMessage message)
        {
            using (var unsavedFiles = new UnsavedFilesListViewModel(_events, this, message.LicenseTimedOut))
            {
                await unsavedFiles.UpdateUnsavedFilesListAsync();
                if (unsavedFiles.ViewerViewModels.Count == 0)
                {
                    message.AllClosed = true;
                }
                else
                {
                    _windowManager.ShowDialog(unsavedFiles);
                    message.AllClosed = unsavedFiles.AllFilesClosed;
                }
            }

            if (message.AllClosed)
            {
                foreach (var item in Items.ToList())
                {
                    DeactivateItem(item, true);
                }
            }
        }

        private ViewerViewModel ActiveViewer => ActiveItem as ViewerViewModel;

        public void Undo() => _ = ActiveViewer?.Undo(1);

        public void Redo() => _ = ActiveViewer?.Redo(1);

        public PerformanceMode? GetCurrentPreset() => ActiveViewer?.GetPreset();

        public void AddDocuments(string[] filePaths, AddDocumentsMessage.AddDocumentType addDocumentType) => _ = ActiveViewer?.AddDocuments(filePaths, addDocumentType);

        public void SetKeyboardFocusToViewer() => _ = ActiveViewer?.SetKeyboardFocusToViewer();

        public void SetMainApplicationActivated(bool isActivated)
        {
            foreach (var viewer in Items.OfType<ViewerViewModel>())
            {
                _ = viewer.SetMainApplicationActivated(isActivated);
            }
        }

        /// <summary>
        /// Settings, theme and language changed in the main program reach every open viewer.
        /// </summary>
        public void Handle(RefreshSettingsMessage message)
        {
            foreach (var viewer in Items.OfType<ViewerViewModel>())
            {
                _ = viewer.RefreshSettings(message.Settings?.GetType().Name);
            }
        }

        public void Handle(UpdateThemeMessage message)
        {
            foreach (var viewer in Items.OfType<ViewerViewModel>())
            {
                _ = viewer.UpdateTheme();
            }
        }

        public void Handle(UpdateLanguageMessage message)
        {
            foreach (var viewer in Items.OfType<ViewerViewModel>())
            {
                _ = viewer.UpdateLanguage();
            }
        }

        public void OnSpinFireBusyStateChanged(bool isBusy)
        {
            foreach (var viewer in Items.OfType<ViewerViewModel>())
            {
                _ = viewer.OnBusyStatusChanged(isBusy);
            }
        }

        /// <summary>
        /// Only the active tab's viewer is shown.
        /// </summary>
        public void UpdateActiveViewerVisibility()
        {
            foreach (var viewer in Items.OfType<ViewerViewModel>())
            {
                _ = viewer.ViewIsVisibleChanged(viewer == ActiveItem);
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _events.Unsubscribe(this);
            foreach (var viewer in Items.OfType<ViewerViewModel>())
            {
                viewer.Dispose();
            }
        }
    }
}
