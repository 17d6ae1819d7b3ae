using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using SpinFire.Centro.Models.Search;
using SpinFire.Common.Interfaces;
using SpinFire.Common.Messages;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Library.Messages;
using SpinFire.Library.Models;
using SpinFire.Library.Utilities;
using SpinFire.Library.ViewModels.Centro;
using SpinFire.Workspace.ViewModels;
using ZetaLongPaths;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Library.ViewModels
{
    /// <summary>
    /// The library's panels and the local folder actions: a selected folder or connection is
    /// listed, new folders are made and files renamed in the folder the user browses. The
    /// connections are kept in the user settings; a selected Centro part lists its resources.
    /// </summary>
    public partial class LibraryViewModel : IHandle<SelectedFolderMessage>, IHandle<SelectedConnectionMessage>,
        IHandle<SelectedFileMessage>, IHandle<LibraryActionMessage>, IHandle<NewFolderMessage>, IHandle<RenameFileMessage>,
        IHandle<ConnectionMessage>, IHandle<SelectedCentroMessage>, IHandle<UpdateLoginSettingsMessage>, IDisposable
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
        private readonly List<ConnectionModel> _connections;
        private string _centroPartKey;
        private bool _isCentroPartShown;

        public LibraryToolBarPanelViewModel LibraryToolBarPanelViewModel { get; }

        public NavTreeViewModel NavTreeViewModel { get; }

        public NavListViewModel NavListViewModel { get; }

        public ResourceListViewModel ResourceListViewModel { get; }

        public ConversionsViewModel ConversionsViewModel { get; }

        /// <summary>
        /// The folder whose files are listed (the last selected folder or connection).
        /// </summary>
        public string CurrentFolder => _currentFolder;

        /// <summary>
        /// Whether the resources of the selected Centro part are shown instead of the folder's files.
        /// </summary>
        public bool IsCentroPartShown
        {
            get => _isCentroPartShown;
            private set
            {
                _isCentroPartShown = value;
                NotifyOfPropertyChange(() => IsCentroPartShown);
            }
        }

        public LibraryViewModel(IWindowManager windowManager, IEventAggregator events, Func<WorkspaceViewModel> GetWorkspaceVm)
        {
            _windowManager = windowManager;
            _events = events;
            _getWorkspaceVm = GetWorkspaceVm;

            double thumbnailSize = DefaultThumbnailSize;
            LibraryToolBarPanelViewModel = new LibraryToolBarPanelViewModel(events, thumbnailSize);
            _connections = ConnectionModel.Load(null, out var error);
            if (!error.IsEmpty)
                MessageBox.Show(error);
            NavTreeViewModel = new NavTreeViewModel(_connections, events);
            NavListViewModel = new NavListViewModel(events, thumbnailSize);
            ResourceListViewModel = new ResourceListViewModel(events, windowManager as ICustomMainWindowManager, GetWorkspaceVm, thumbnailSize);
            ConversionsViewModel = new ConversionsViewModel(events, windowManager);
            // The toolbar read its display mode before the lists existed.
            NavListViewModel.ShowTiles = ResourceListViewModel.ShowTiles = LibraryToolBarPanelViewModel.FileDisplayMode == FileDisplayMode.Tiles;

            events.Subscribe(this);
            _ = UpdateTenantIdAsync();
        }

        public void Handle(SelectedFolderMessage message)
        {
            IsCentroPartShown = false;
            if (message.HasError)
                return;

            ListFolder(message.Path, message.Filters);
        }

        public void Handle(SelectedConnectionMessage message)
        {
            IsCentroPartShown = false;
            ListFolder(message.Path, message.Filters);
        }

        /// <summary>
        /// A Centro part selected in the tree lists its resources (read from the client when the
        /// selection changed); a Centro connection shows the folder's files again. The empty message
        /// of a resource selected in the list changes nothing here.
        /// </summary>
        public void Handle(SelectedCentroMessage message)
        {
            if (message.SelectedItemsType == 0)
                return;

            IsCentroPartShown = message.SelectedItemsType == CentroItemViewModel.PartTypeId;
            if (!IsCentroPartShown || !message.IsSelectedItemChanged)
                return;

            _centroPartKey = message.Key;
            ResourceListViewModel.RefreshList(message.Key, null, message.Path);
            _ = ReadPartResourcesAsync();
        }

        /// <summary>
        /// After a login the Centro client works with the new settings, and the Centro connections
        /// are read again through it.
        /// </summary>
        public void Handle(UpdateLoginSettingsMessage message)
        {
            CentroManager.ReleaseHttpClient();
            CentroManager.InitCentroConnection(message.Url, message.UserName, message.SecurePassword);
            _ = UpdateTenantIdAsync();
            NavTreeViewModel.RebuildTree(_connections);
        }

        /// <summary>
        /// A connection confirmed in a connection dialog: a new one (Id -1) is added, an existing
        /// one replaced; the connections are kept in the user settings and the tree shows them.
        /// </summary>
        public void Handle(ConnectionMessage message)
        {
            var connection = new ConnectionModel(message.Name, message.Key, message.CatalogPath, message.ConnectionFolder,
                message.Id, message.Filters, message.ConnectionType);
            if (message.Id >= 0 && message.Id < _connections.Count)
                _connections[message.Id] = connection;
            else
                _connections.Add(connection);

            SaveConnections();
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
                case LibraryActionMessage.MessageType.Refresh:
                    foreach (var item in NavTreeViewModel.SelectionModel.SelectedItems.ToList())
                        ReadChildren(item);
                    break;
                case LibraryActionMessage.MessageType.AddConnection:
                    var connectionViewModel = new ConnectionViewModel(_events, message.Data);
                    if (!connectionViewModel.IsCanceled)
                        _windowManager.ShowDialog(connectionViewModel);
                    break;
                case LibraryActionMessage.MessageType.AddCentroConnection:
                    ShowCentroConnection(new Centro.ConnectionViewModel());
                    break;
                case LibraryActionMessage.MessageType.DeleteCentroConnection:
                    RemoveConnections(new[] { (int)message.Data });
                    break;
                case LibraryActionMessage.MessageType.Delete:
                    Delete();
                    break;
                case LibraryActionMessage.MessageType.GetProperties:
                    GetProperties();
                    break;
                case LibraryActionMessage.MessageType.SearchFiles:
                    var searchText = message.Data as string ?? string.Empty;
                    if (IsCentroPartShown)
                    {
                        ResourceListViewModel.SearchText = searchText;
                        LibraryToolBarPanelViewModel.NoMatchesFound = ResourceListViewModel.NoMatchesFound;
                    }
                    else
                    {
                        NavListViewModel.SearchText = searchText;
                        LibraryToolBarPanelViewModel.NoMatchesFound = NavListViewModel.NoMatchesFound;
                    }
                    break;
                case LibraryActionMessage.MessageType.ShowTiles:
                case LibraryActionMessage.MessageType.ShowDetails:
                    NavListViewModel.ShowTiles = ResourceListViewModel.ShowTiles = message.Type == LibraryActionMessage.MessageType.ShowTiles;
                    break;
                case LibraryActionMessage.MessageType.ConvertDocument:
                    if (_selectedFiles.Count == 1)
                        _events.PublishOnUIThread(new ConvertFileMessage(_selectedFiles[0]));
                    break;
                case LibraryActionMessage.MessageType.ConvertDocuments:
                    if (_selectedFiles.Count > 0)
                        _events.PublishOnUIThread(new ConvertFilesMessage(_selectedFiles.ToArray()));
                    break;
                case LibraryActionMessage.MessageType.UploadResource:
                    // Library files dragged there, or files dropped from Windows Explorer.
                    var upload = (Tuple<CentroItemViewModel, object>)message.Data;
                    var filePaths = upload.Item2 is List<IFileDraggable> files
                        ? files.Select(file => file.Path).ToArray()
                        : (upload.Item2 as IDataObject)?.GetData(DataFormats.FileDrop) as string[];
                    if (filePaths != null)
                        _ = ResourceListViewModel.UploadAsync(upload.Item1, filePaths);
                    break;
                case LibraryActionMessage.MessageType.DownloadResource:
                    _ = DownloadResourcesAsync((string)message.Data);
                    break;
                case LibraryActionMessage.MessageType.LaunchPartURL:
                    if (NavTreeViewModel.SelectedItem is CentroItemViewModel centroItem)
                        LaunchPartUrl(centroItem.Key);
                    break;
                case LibraryActionMessage.MessageType.ResourceDetails:
                    _ = ResourceListViewModel.ShowVersionHistoryAsync();
                    break;
                case LibraryActionMessage.MessageType.RebuildList:
                    _ = ReadPartResourcesAsync();
                    break;
            }
        }

        /// <summary>
        /// The Centro connection dialog, for a new connection or to change one; the project or
        /// favourite chosen there becomes the connection's key: a project's key, a search's id
        /// (a kept project search) or type (the default and advanced searches, found by name), or
        /// Part for the favourite parts.
        /// </summary>
        private void ShowCentroConnection(Centro.ConnectionViewModel viewModel)
        {
            if (_windowManager.ShowDialog(viewModel) != true)
                return;

            string name;
            string key;
            var type = ConnectionType.Project;
            if (viewModel.ProjectsViewModel.SelectedItem is ProjectItemViewModel project)
            {
                name = project.Name;
                key = project.ProjectModel.Key;
            }
            else
            {
                var favorite = viewModel.FavoritesViewModel.SelectedItem;
                name = favorite.Name;
                type = ConnectionType.Favorite;
                key = (favorite as FavoriteItemViewModel)?.FavoriteModel is SearchModel search
                    ? (search.SearchType == SearchType.IndividualProject ? search.SearchId : search.SearchType.ToString())
                    : (favorite as FavoriteItemViewModel)?.FavoriteModel.Key ?? ConnectionType.Part.ToString();
            }

            _events.PublishOnUIThread(new ConnectionMessage(name, key, viewModel.CatalogPath, viewModel.ConnectionFolder, null,
                viewModel.Id, type));
        }

        /// <summary>
        /// Removes the connections of these ids (their positions) from the user settings.
        /// </summary>
        private void RemoveConnections(IEnumerable<int> ids)
        {
            foreach (var id in ids.Where(id => id >= 0 && id < _connections.Count).Distinct().OrderByDescending(id => id))
                _connections.RemoveAt(id);

            SaveConnections();
        }

        private void SaveConnections()
        {
            for (var i = 0; i < _connections.Count; i++)
                _connections[i].Id = i;

            if (!ConnectionModel.Save(_connections, null, out var error))
                MessageBox.Show(error);
            NavTreeViewModel.RebuildTree(_connections);
        }

        /// <summary>
        /// Deletes what the toolbar's selection names: the selected files or folder (after asking),
        /// or the selected connections (their folders stay).
        /// </summary>
        private void Delete()
        {
            switch (LibraryToolBarPanelViewModel.LastSelection)
            {
                case LibraryToolBarPanelViewModel.SelectionType.File:
                    if (_selectedFiles.Count == 0 || !Confirm(string.Format(Application.Current.TryFindResource("ConfirmDeleteFiles").ToString(), _selectedFiles.Count)))
                        return;
                    try
                    {
                        _selectedFiles.ForEach(ZlpIOHelper.DeleteFile);
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception);
                    }
                    ListFolder(_currentFolder, _currentFilters);
                    break;
                case LibraryToolBarPanelViewModel.SelectionType.Folder:
                    var folder = NavTreeViewModel.SelectedItem;
                    if (folder == null || !Confirm(string.Format(Application.Current.TryFindResource("ConfirmDeleteFolder").ToString(), folder.Path)))
                        return;
                    try
                    {
                        DirectoryUtilities.Delete(folder.Path);
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception);
                    }
                    if (folder.Parent != null)
                        ReadChildren(folder.Parent);
                    break;
                case LibraryToolBarPanelViewModel.SelectionType.Connection:
                case LibraryToolBarPanelViewModel.SelectionType.Connections:
                    RemoveConnections(NavTreeViewModel.SelectionModel.SelectedItems.Where(item => item.Parent == null).Select(item => item.Id).ToList());
                    break;
            }
        }

        private static bool Confirm(string message)
        {
            return MessageBox.Show(message, Application.Current.TryFindResource("DeleteItems").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// A connection's properties are its dialog, to change it; a file's or folder's are the
        /// Windows properties sheet.
        /// </summary>
        private void GetProperties()
        {
            var item = NavTreeViewModel.SelectedItem;
            switch (LibraryToolBarPanelViewModel.LastSelection)
            {
                case LibraryToolBarPanelViewModel.SelectionType.File:
                    if (_selectedFiles.Count == 1)
                        FileUtilities.ShowProperties(_selectedFiles[0]);
                    break;
                case LibraryToolBarPanelViewModel.SelectionType.Folder:
                    if (item != null)
                        FileUtilities.ShowProperties(item.Path);
                    break;
                case LibraryToolBarPanelViewModel.SelectionType.Connection:
                    if (item is CentroConnectionItemViewModel centroConnection)
                        ShowCentroConnection(new Centro.ConnectionViewModel(centroConnection));
                    else if (item is ConnectionItemViewModel connection)
                        _windowManager.ShowDialog(new ConnectionViewModel(_events, connection));
                    break;
            }
        }

        /// <summary>
        /// Reads a tree item's children again: a Centro item from the client, a folder from disk.
        /// </summary>
        private static void ReadChildren(NavTreeItemViewModel item)
        {
            if (item is CentroItemViewModel centroItem)
                centroItem.ForceRefresh();
            else
                item.Children = null;
        }

        /// <summary>
        /// Reads the shown Centro part's resources from the client; its errors are shown.
        /// </summary>
        private async Task ReadPartResourcesAsync()
        {
            if (string.IsNullOrEmpty(_centroPartKey))
                return;

            try
            {
                await ResourceListViewModel.GetPartResourcesAsync(_centroPartKey, new CancellationTokenSource());
            }
            catch (Exception exception)
            {
                ShowCentroError(new CentroErrorModel(CentroOperationError.GetResources, exception));
            }
        }

        /// <summary>
        /// Downloads Centro resources dropped on a local folder into it, then lists the folder again.
        /// </summary>
        private async Task DownloadResourcesAsync(string folder)
        {
            await ResourceListViewModel.DownloadToFolderAsync(folder);
            ListFolder(_currentFolder, _currentFilters);
        }

        /// <summary>
        /// Opens the part's page on the Centro server in the browser.
        /// </summary>
        private static void LaunchPartUrl(string partKey)
        {
            if (!CentroManager.HasHttpClient)
            {
                ShowCentroError(CentroManager.InitializationErrorData.Message, CentroManager.InitializationErrorData);
                return;
            }

            try
            {
                Process.Start(CentroManager.GetPartCentroLink(partKey));
            }
            catch (Exception exception)
            {
                ShowCentroError(exception.Message, exception);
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
