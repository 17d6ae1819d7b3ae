using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.ViewModels.Centro;
using SpinFire.Workspace.ViewModels;
using ZetaLongPaths;

namespace SpinFire.Library.ViewModels
{
    /// <summary>
    /// The library's panels and the local folder actions: a selected folder or connection is
    /// listed, new folders are made and files renamed in the folder the user browses.
    /// </summary>
    public partial class LibraryViewModel : IHandle<SelectedFolderMessage>, IHandle<SelectedConnectionMessage>,
        IHandle<SelectedFileMessage>, IHandle<LibraryActionMessage>, IHandle<NewFolderMessage>, IHandle<RenameFileMessage>, IDisposable
    {
        /// <summary>
        /// The size file previews start at, until the toolbar changes it.
        /// </summary>
        private const double DefaultThumbnailSize = 64;

        private readonly IWindowManager _windowManager;
        private readonly IEventAggregator _events;
        private readonly Func<WorkspaceViewModel> _getWorkspaceVm;
        private string _currentFolder;
        private List<ConnectionFilterModel> _currentFilters;
        private List<string> _selectedFiles = new List<string>();

        public LibraryToolBarPanelViewModel LibraryToolBarPanelViewModel { get; }

        public NavTreeViewModel NavTreeViewModel { get; }

        public NavListViewModel NavListViewModel { get; }

        public ResourceListViewModel ResourceListViewModel { get; }

        public ConversionsViewModel ConversionsViewModel { get; }

        /// <summary>
        /// The folder whose files are listed (the last selected folder or connection).
        /// </summary>
        public string CurrentFolder => _currentFolder;

        public LibraryViewModel(IWindowManager windowManager, IEventAggregator events, Func<WorkspaceViewModel> GetWorkspaceVm)
        {
            _windowManager = windowManager;
            _events = events;
            _getWorkspaceVm = GetWorkspaceVm;

            double thumbnailSize = DefaultThumbnailSize;
            LibraryToolBarPanelViewModel = new LibraryToolBarPanelViewModel(events, thumbnailSize);
            NavTreeViewModel = new NavTreeViewModel(new List<ConnectionModel>(), events);
            NavListViewModel = new NavListViewModel(events, thumbnailSize);
            ResourceListViewModel = new ResourceListViewModel(events, windowManager as ICustomMainWindowManager, GetWorkspaceVm, thumbnailSize);
            ConversionsViewModel = new ConversionsViewModel(events, windowManager);

            events.Subscribe(this);
            _ = UpdateTenantIdAsync();
        }

        public void Handle(SelectedFolderMessage message)
        {
            if (message.HasError)
                return;

            ListFolder(message.Path, message.Filters);
        }

        public void Handle(SelectedConnectionMessage message)
        {
            ListFolder(message.Path, message.Filters);
        }

        public void Handle(SelectedFileMessage message)
        {
            _selectedFiles = message.Paths ?? new List<string>();
        }

        public void Handle(LibraryActionMessage message)
        {
            switch (message.Type)
            {
                case LibraryActionMessage.MessageType.NewFolder:
                    if (!string.IsNullOrEmpty(_currentFolder))
                        _windowManager.ShowDialog(new NewFolderViewModel(_events, _currentFolder));
                    break;
                case LibraryActionMessage.MessageType.RenameFile:
                    if (_selectedFiles.Count == 1)
                        _windowManager.ShowDialog(new RenameFileViewModel(_events, _selectedFiles[0]));
                    break;
                case LibraryActionMessage.MessageType.OpenFile:
                    foreach (var file in _selectedFiles.ToList())
                        _events.PublishOnUIThread(new OpenFileMessage(file, false));
                    break;
                case LibraryActionMessage.MessageType.ResizePreview:
                    NavListViewModel.ThumbnailSize = (double)message.Data;
                    break;
                case LibraryActionMessage.MessageType.RefreshFileList:
                    ListFolder(_currentFolder, _currentFilters);
                    break;
            }
        }

        /// <summary>
        /// Makes the folder the new-folder dialog asked for and shows the folder again.
        /// </summary>
        public void Handle(NewFolderMessage message)
        {
            if (ZlpIOHelper.DirectoryExists(message.Path))
                return;

            ZlpIOHelper.CreateDirectory(message.Path);
            NavTreeViewModel.SelectedItem?.RefreshChildren();
            ListFolder(_currentFolder, _currentFilters);
        }

        /// <summary>
        /// Renames the file in its folder; a name that is taken leaves both files as they are.
        /// </summary>
        public void Handle(RenameFileMessage message)
        {
            if (!ZlpIOHelper.FileExists(message.OriginalPath) || ZlpIOHelper.FileExists(message.NewPath))
                return;

            ZlpIOHelper.MoveFile(message.OriginalPath, message.NewPath);
            ListFolder(_currentFolder, _currentFilters);
        }

        private void ListFolder(string path, List<ConnectionFilterModel> filters)
        {
            _currentFolder = path;
            _currentFilters = filters;
            _ = NavListViewModel.RefreshFileListAsync(path, filters);
        }

        public void Dispose()
        {
            _events.Unsubscribe(this);
            NavTreeViewModel.Dispose();
            NavListViewModel.Dispose();
            ResourceListViewModel.Dispose();
        }
    }
}
