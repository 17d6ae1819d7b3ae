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
    public partial class WorkspaceViewModel : Conductor<Screen>.Collection.OneActive, IHandle<OpenFileMessage>, IHandleWithTask<CloseAllDocumentsMessage>, IHandle<CoveredFrameworkElementMessage>, IDisposable
    {
        private readonly IWindowManager _windowManager;
        private readonly IEventAggregator _events;
        private readonly SettingsViewModel _settingsViewModel;
        private readonly Func<BusyIndicatorManager> _getBusyIndicatorManager;
        private bool _disposed;

        public WorkspaceViewModel(IWindowManager windowManager, IEventAggregator events, SettingsViewModel settingsViewModel, List<string> filePathPaths = null, Func<BusyIndicatorManager> getBusyIndicatorManager = null, bool loadDefaultSceneAtStart = false)
        {
            _windowManager = windowManager;
            _events = events;
            _settingsViewModel = settingsViewModel;
            _getBusyIndicatorManager = getBusyIndicatorManager;
            WorkspaceInfoViewModel = new WorkspaceInfoViewModel(events, this);
            _events.Subscribe(this);

            // The files named on the command line open at start.
            foreach (string file in CreateStartupFileList(filePathPaths))
            {
                Handle(IsShareLink(file) ? new OpenFileMessage(file, fileShareLink: file) : new OpenFileMessage(file));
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
        /// open.
        /// </summary>
        public Task<ViewerViewModel> HandleAsync(OpenFileMessage message, bool activate)
        {
            var viewer = Items.OfType<ViewerViewModel>().FirstOrDefault(item => string.Equals(item.FilePath, message.FilePath, StringComparison.OrdinalIgnoreCase));
            if (viewer == null)
            {
                viewer = new ViewerViewModel(_events, message.FilePath, message.FileShareLink);
                Items.Add(viewer);
            }

            if (activate)
            {
                ActivateItem(viewer);
            }

            return Task.FromResult(viewer);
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
