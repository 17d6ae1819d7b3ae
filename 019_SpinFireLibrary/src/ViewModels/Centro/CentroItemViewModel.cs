/*
 * A navigation-tree node for a Centro connection. It loads its children from
 * LibraryViewModel.CentroManager, picking the query from its ConnectionType and Key, and wraps the
 * returned parts as PartItemViewModel children sorted by name. Failed calls are reported by
 * setting Error rather than by return values; a non-empty Error changes ErrorMessage and stops the
 * node from being dragged. ReadChildren and ForceRefresh both end in GetChildrenAsync, and
 * ForceRefresh also re-reads a part's name and rebuilds LocalPath. Uploads, deletion, properties
 * and URL launch are not done here; they are published as LibraryActionMessage on the event
 * aggregator for a subscriber to handle.
 */
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using SpinFire.Library.Models;
using Caliburn.Micro;
using SpinFire.Common.Messages;
using SpinFire.Controls;
using TreeListView = SpinFire.Controls.TreeListView;
using SpinFire.Controls.DragDropFramework;
using SpinFire.Controls.MessageBox;
using System.Threading.Tasks;
using SpinFire.Library.Interfaces;
using SpinFire.Library.Converters;
using System.Reflection;
using System;
using SpinFire.Library.Utilities;
using System.Windows.Media.Imaging;
using System.Threading;
using SpinFire.Centro.Models.Search;
using ZetaLongPaths;
using SpinFire.IO.Centro.Results;
using SpinFire.IO.Centro.Models.Catalog;
using SpinFire.Centro.Models.Catalog;
using MessageBox = SpinFire.Controls.MessageBox.MessageBox;

namespace SpinFire.Library.ViewModels.Centro
{
    /// <summary>
    /// Acts as a drag source only while Error is empty, never accepts drops (CanBeDropped is
    /// false), and supplies per-property sort values through ITreeSort.
    /// </summary>
    public class CentroItemViewModel : NavTreeItemViewModel, 
        TreeListView.IDragDroppable, 
        IFileDroppable,
        TreeListView.ITreeSort
    {
        private bool _busy;
        private string _key;
        private string _path;

        /// <summary>
        /// Starts as an empty CentroErrorModel in the constructor, so Error.IsEmpty can be read
        /// before any load has run.
        /// </summary>
        protected CentroErrorModel _centroErrorModel;

        protected override BitmapSource CustomIcon => null;
        public bool CanBeDropped => false;
        public bool CanBeDragged => Error.IsEmpty;
        public Type DataType { get { return typeof(INavTreeItemModel); } }

        /// <summary>
        /// The selection kind the library's toolbar reads as a Centro part.
        /// </summary>
        public const int PartTypeId = 32;

        /// <summary>
        /// Parts are of the Centro part kind; connections keep their connection type.
        /// </summary>
        public override int TypeId => ConnectionType == ConnectionType.Part ? PartTypeId : base.TypeId;

        /// <summary>
        /// Setting the current value does nothing. A real change raises ErrorMessage as well as
        /// IsBusy, so bindings re-read the error text each time a load starts or ends.
        /// </summary>
        public bool IsBusy
        { 
            get { return _busy; } 
            set
            {
                if (value == _busy)
                    return;
                _busy = value;
                NotifyOfPropertyChange(() => IsBusy);
                NotifyOfPropertyChange(() => ErrorMessage);
            } 
        }

        public string CatalogId
        {
            get;
            protected set;
        }

        /// <summary>
        /// Unlike IsBusy and Error, this setter raises its notification even when the value is
        /// unchanged.
        /// </summary>
        public string Key
        { 
            get { return _key; } 
            set
            {
                _key = value;
                NotifyOfPropertyChange(() => Key);
            }
        }

        /// <summary>
        /// An equal value is ignored. A change notifies only ErrorMessage, which is the text
        /// derived from this model; no notification is raised for Error itself.
        /// </summary>
        public CentroErrorModel Error
        {
            get { return _centroErrorModel; }
            set
            {
                if (value.Equals(_centroErrorModel))
                    return;
                _centroErrorModel = value;
                NotifyOfPropertyChange(() => ErrorMessage);
            }
        }

        public string ErrorMessage
        {
            get
            {
                // Null while there is no error, so views can treat a null message as the healthy
                // state.
                return !Error.IsEmpty ? Error.Message : null;
            }
        }

        public string LocalPath
        {
            get { return _path; }
            protected set { _path = value; }
        }

        /// <summary>
        /// Checks the disk on every read, and accepts either a folder or a file at LocalPath.
        /// </summary>
        public bool IsLocal => ZlpIOHelper.DirectoryExists(LocalPath) || ZlpIOHelper.FileExists(LocalPath);

        /// <summary>
        /// Path is the folder handed down by the parent. LocalPath adds the sanitized Name to it,
        /// and each child receives this LocalPath as its own path argument, so local paths follow
        /// the tree's nesting.
        /// </summary>
        public CentroItemViewModel(CentroItemViewModel parent, string name, string key, string catalogId, string path, 
            List<ConnectionFilterModel> filters, int id, IEventAggregator events, 
            ConnectionType connectionType = ConnectionType.Project) 
            : base(events, connectionType) 
        {
            // Set before the other properties so that Error is never null while the node is being
            // built.
            _centroErrorModel = new CentroErrorModel();

            Parent = parent;
            Name = name;
            CatalogId = catalogId;
            Key = key;
            Path = path;
            Filters = filters;
            Id = id;

            LocalPath = ZlpPathHelper.Combine(Path, FileUtilities.SanitizeFilePath(Name));
        }

        /// <summary>
        /// Top-level parts of the connection whose key is Key. On failure it records
        /// GetTopLevelParts in Error and returns null, which GetChildrenAsync treats as "no
        /// children".
        /// </summary>
        private async Task<IEnumerable<CentroItemViewModel>> GetProjectsAsync()
        {
            var topLevelParts = await LibraryViewModel.CentroManager.GetTopLevelPartsAsync(Key, new CancellationTokenSource());

            if (!topLevelParts.IsSuccess)
            {
                Error = new CentroErrorModel(
                    CentroOperationError.GetTopLevelParts,
                    topLevelParts.ErrorData);
                return null;
            }

            // Project and search results carry the part data in CatPart, whereas favourite and
            // child part lists give Name, Key and CatalogId directly.
            return topLevelParts.ReturnValue.Select(part => new PartItemViewModel(this, part.CatPart.Name, part.CatPart.Key, part.CatPart.CatalogId, LocalPath, Events));
        }

        /// <summary>
        /// Chooses the built-in list by matching Name against three resource keys: recently added
        /// or updated, viewed by the user, or most popular.
        /// </summary>
        private async Task<IEnumerable<CentroItemViewModel>> GetDefaultSearchesAsync()
        {
            var items = default(OperationResult<List<PartModel>>);
            var cts = new CancellationTokenSource();
            var label = Name;
            switch (label)
            {
                case "Catalog_MainCtrl_RecentAdded":
                    items = await LibraryViewModel.CentroManager.GetRecentlyAddedUpdatedPartListAsync(cts);
                    break;
                case "Catalog_MainCtrl_RecentViewed":
                    items = await LibraryViewModel.CentroManager.GetUserViewedPartListAsync(cts);
                    break;
                case "Catalog_MainCtrl_MostViewed":
                    items = await LibraryViewModel.CentroManager.GetPopularPartListAsync(cts);
                    break;
            }
            // On failure it records GetDefaultSearches and returns null, in the same way as
            // GetProjectsAsync.
            if (!items.IsSuccess)
            {
                Error = new CentroErrorModel(
                    CentroOperationError.GetDefaultSearches,
                    items.ErrorData);
                return null;
            }
            return items.ReturnValue.Select(part => new PartItemViewModel(this, part.CatPart.Name, part.CatPart.Key, part.CatPart.CatalogId, LocalPath, Events));
        }

        /// <summary>
        /// Clears any earlier error first, so a past failure does not stay visible after a
        /// successful reload. IsBusy is raised for the whole fetch. Children is replaced even when
        /// the fetch fails; it then becomes an empty collection.
        /// </summary>
        private async Task LoadAsync()
        {
            Error = new CentroErrorModel();
            IsBusy = true;

            Children = await GetChildrenAsync();

            IsBusy = false;
        }

        /// <summary>
        /// Children are chosen as follows. A Favorite whose Key parses as a SearchType, ignoring
        /// case, runs a saved advanced search or a default list. A Favorite whose Key contains "/"
        /// runs an advanced search by id. A Favorite whose Key equals "Part", ignoring case, lists
        /// favourite parts. Any other Favorite, and every Project, lists top-level parts. Every
        /// other connection type lists the child parts of Key.
        /// </summary>
        protected virtual async Task<BindableCollection<INavTreeItemModel>> GetChildrenAsync()
        {
            var children = new List<INavTreeItemModel>();

            IEnumerable<CentroItemViewModel> items = null;

            switch (ConnectionType)
            {
                case ConnectionType.Favorite:
                    if (Enum.TryParse(Key, true, out SearchType type))
                    {
                        switch(type)
                        {
                            case SearchType.Advanced:
                                // Runs the quick search only if the favourite search list holds an
                                // Advanced search whose Name matches this node's Name exactly
                                // (ordinal, case-sensitive). Otherwise it records GetQuickSearches
                                // with an empty ErrorData.
                                var searches = await LibraryViewModel.CentroManager.GetFavoriteSearchListAsync(new CancellationTokenSource());

                                if (!searches.IsSuccess)
                                {
                                    Error = new CentroErrorModel(
                                        CentroOperationError.GetFavoriteSearches,
                                        searches.ErrorData);
                                }
                                else if (searches.ReturnValue.Any(a => a.SearchType == SearchType.Advanced && string.Equals(a.Name, Name)))
                                {
                                    var assemblies = await LibraryViewModel.CentroManager.GetQuickSearchListAsync(Name, new CancellationTokenSource());

                                    if (assemblies.IsSuccess)
                                        items = assemblies.ReturnValue.Select(part => new PartItemViewModel(this, part.CatPart.Name, part.CatPart.Key, part.CatPart.CatalogId, LocalPath, Events));
                                    else
                                        Error = new CentroErrorModel(
                                            CentroOperationError.GetQuickSearches,
                                            assemblies.ErrorData);
                                }
                                else
                                    Error = new CentroErrorModel(
                                        CentroOperationError.GetQuickSearches,
                                        new Core.Diagnostics.ErrorData());

                                break;
                            case SearchType.Default:
                                items = await GetDefaultSearchesAsync();
                                break;
                        }
                    }
                    else if (Key.Contains("/"))
                    {
                        var favoriteSearch = await LibraryViewModel.CentroManager.GetFavoriteSearchListAsync(new CancellationTokenSource());

                        if (!favoriteSearch.IsSuccess)
                        {
                            Error = new CentroErrorModel(
                                CentroOperationError.GetFavoriteSearches,
                                favoriteSearch.ErrorData);
                            break;
                        }

                        // Looks the search up by its full Key. When a visible match is found, its
                        // display name replaces Name; ForceRefresh later rebuilds LocalPath from
                        // that new Name. A missing or hidden search sets an error and breaks out,
                        // so the node gets no children.
                        var search = favoriteSearch.ReturnValue.FirstOrDefault(s => s.SearchId.Equals(Key));
                        if (search != null && !search.Hidden)
                            Name = search.Name;
                        else
                        {
                            Error = new CentroErrorModel(
                                CentroOperationError.GetAdvancedSearch,
                                new Core.Diagnostics.ErrorData());
                            break;
                        }

                        // Only the second slash-separated segment is sent as the search id; for
                        // example "abc/42" sends "42", and any segments after a second slash are
                        // ignored.
                        var parts = await LibraryViewModel.CentroManager.GetSearchResultsAsync(
                            Key.Split('/')[1],
                            new CancellationTokenSource());

                        if (parts.IsSuccess)
                            items = parts.ReturnValue.Select(part => new PartItemViewModel(this, part.CatPart.Name, part.CatPart.Key, part.CatPart.CatalogId, LocalPath, Events));
                        else
                            Error = new CentroErrorModel(
                                CentroOperationError.GetAdvancedSearch,
                                parts.ErrorData);
                    }
                    else if (string.Equals(Key, ConnectionType.Part.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        var parts = await LibraryViewModel.CentroManager.GetFavoritePartListAsync(new CancellationTokenSource());

                        if (parts.IsSuccess)
                            items = parts.ReturnValue.Select(part => new PartItemViewModel(this, part.Name, part.Key, part.CatalogId, LocalPath, Events));
                        else
                            Error = new CentroErrorModel(
                                CentroOperationError.GetFavoriteParts,
                                parts.ErrorData);
                    }
                    else
                    {
                        items = await GetProjectsAsync();
                    }

                    break;
                case ConnectionType.Project:
                    items = await GetProjectsAsync();
                    break;
                default:
                    {
                        var parts = await LibraryViewModel.CentroManager.GetChildPartsAsync(Key, new CancellationTokenSource());

                        if (parts.IsSuccess)
                            items = parts.ReturnValue.Select(part => new PartItemViewModel(this, part.Name, part.Key, part.CatalogId, LocalPath, Events));
                        else
                            Error = new CentroErrorModel(
                                CentroOperationError.GetParts,
                                parts.ErrorData);
                        break;
                    }
            }

            // Any failure leaves items null, which gives an empty but still sorted collection.
            if (items != null)
                children.AddRange(items);

            return NavTreeViewModel.GetSortedCollection(children, "Name");
        }

        /// <summary>
        /// Runs LoadAsync without awaiting the caller; the result shows up through Children, IsBusy
        /// and Error.
        /// </summary>
        protected override async void ReadChildren()
        {
            await LoadAsync();
        }

        public override void FileDrop(object data)
        {
            // The node and the dropped data travel together in the message, so the subscriber
            // knows both the target and the payload of the upload.
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.UploadResource, new Tuple<CentroItemViewModel, object>(this, data)));
        }

        /// <summary>
        /// Only a List&lt;IFileDraggable&gt; produces a prompt. Any other target leaves result at
        /// None and returns false. For several items the text shows the count; for one item it
        /// shows its Name when it is a ResourceItemViewModel, and its Path otherwise.
        /// </summary>
        public override bool GetConfirmation(object target)
        {
            var result = MessageBoxResult.None;
            if (target is List<IFileDraggable> list)
            {
                var caption = Application.Current.TryFindResource("Upload").ToString();
                string message;
                if (list.Count > 1)
                    message = string.Format(Application.Current.TryFindResource("ConfirmUploadResources").ToString(), list.Count, Name);
                else
                {
                    var resourceText = Application.Current.TryFindResource("ConfirmUploadResource").ToString();
                    var item = list.FirstOrDefault() as ResourceItemViewModel;
                    message = string.Format(resourceText, item != null ? item.Name : list[0].Path, Name);
                }
                result = MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            }
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Favorite and Project nodes reload their children and, if selected and the reload failed,
        /// offer to remove the connection. Other nodes re-fetch the part by Key to refresh Name and
        /// LocalPath before reloading children. On failure they only show the error, and only when
        /// the node is selected, the token was not cancelled and the manager has an HTTP client.
        /// </summary>
        public async void ForceRefresh()
        {
            Error = new CentroErrorModel();
            IsBusy = true;

            if (ConnectionType == ConnectionType.Favorite || 
                ConnectionType == ConnectionType.Project)
            {
                await LoadAsync();

                if (IsSelected)
                {
                    if (!Error.IsEmpty)
                        DeleteWithConfirmation();
                }
            }
            else
            {
                var ct = new CancellationTokenSource();

                var result = await LibraryViewModel.CentroManager.GetPartAsync(Key, ct);
                if (result.IsSuccess)
                {
                    var assembly = result.ReturnValue;
                    Name = assembly.Name;
                    LocalPath = ZlpPathHelper.Combine(Path, FileUtilities.SanitizeFilePath(Name));

                    Children = await GetChildrenAsync();
                }
                else
                {
                    Error = new CentroErrorModel(CentroOperationError.GetPart, result.ErrorData);

                    if (IsSelected && !Error.IsEmpty)
                    {
                        if (!ct.IsCancellationRequested &&
                            LibraryViewModel.CentroManager.HasHttpClient)
                            LibraryViewModel.ShowCentroError(Error);
                    }
                }
            }

            // Rebuilt here as well because the Favorite path can change Name during
            // GetChildrenAsync.
            LocalPath = ZlpPathHelper.Combine(Path, FileUtilities.SanitizeFilePath(Name));
            IsBusy = false;
        }

        /// <summary>
        /// Reads the named public property of CentroItemViewModel by reflection; an unknown name
        /// returns null. For a Favorite, Name is replaced by the text CentroFavoriteNameConverter
        /// builds from Name and Key, rather than the raw Name.
        /// </summary>
        object TreeListView.ITreeSort.GetSortingValue(string propName)
        {
            var property = typeof(CentroItemViewModel).GetProperty(propName);
            if (property == null)
                return null;

            if (ConnectionType == ConnectionType.Favorite && property.Name.Equals("Name"))
            {
                var converter = new CentroFavoriteNameConverter();
                return converter.Convert(new object[] { property.GetValue(this, null), Key }, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture);
            }

            return property.GetValue(this, null);
        }

        public void LaunchPartURL()
        {
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.LaunchPartURL, null));
        }

        public void Delete()
        {
            // Sends only Id; removing the connection is left to whoever handles
            // DeleteCentroConnection.
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.DeleteCentroConnection, Id));
        }

        /// <summary>
        /// Shows the current ErrorMessage followed by a removal question naming the connection,
        /// with Favorite names passed through the same converter used for sorting, and attaches
        /// Error.Details to the box. Only a Yes answer calls Delete.
        /// </summary>
        public void DeleteWithConfirmation()
        {
            var result = MessageBox.Show($"{ErrorMessage}{Environment.NewLine}" +
                $"{string.Format(Application.Current.TryFindResource("ConfirmRemoveInvalidConnection").ToString(), ConnectionType == ConnectionType.Favorite ? new CentroFavoriteNameConverter().Convert(new object[] { Name, Key }, typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) : Name)}",
                Application.Current.TryFindResource("Error").ToString(),
                MessageBoxButton.YesNo,
                MessageBoxImage.Error,
                Error.Details);

            if (result == MessageBoxResult.Yes)
                Delete();
        }

        public void GetProperties()
        {
            Events.PublishOnUIThread(new LibraryActionMessage(LibraryActionMessage.MessageType.GetProperties, null));
        }

        /// <summary>
        /// Raises Name and ErrorMessage so bound text is re-read, then recurses into the children.
        /// The cast holds for the children GetChildrenAsync builds, because PartItemViewModel is a
        /// CentroItemViewModel.
        /// </summary>
        public void UpdateTranslations()
        {
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => ErrorMessage);

            Children?.Apply(a => ((CentroItemViewModel)a).UpdateTranslations());
        }
    }
}
